/*
 * Handles pickups when the character touches a trigger: once the checks pass, it stops the
 * character, plays the pickup action, and then either opens an attached chest or adds this item to
 * the inventory and removes the object 0.3 seconds later.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PickableData : MonoBehaviour
{
    public int quantity = 0;
    public bool b_destroying = false;
    public bool b_herb = false;
    public string key = string.Empty;
    void OnTriggerEnter(Collider col)
    {
        // Reacts only to a collider named "Character", only while this object is not already being
        // removed, and only when the scenario has at most one marker.
        if (col.name == "Character" && !b_destroying && MainActivity.getInstance().scenario_manager.markers.Count <= 1)
        {
            // Non-herbs can always be picked up; a herb also needs the sickle selected, or the
            // no-sickle message is shown instead.
            if (!b_herb || (b_herb && MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.SICKLE))
            {
                MainActivity.getInstance().scenario_manager.stopCharacter();
                MainActivity.getInstance().character.ChangeActionTo(Character.action.PICKUP);
                // A chest is opened and kept, so nothing is added to the inventory here and the
                // object is not destroyed.
                if (GetComponent<ChestController>())
                {
                    GetComponent<ChestController>().OpenChest();

                }
                else
                {
                    ItemsActivity.getInstance().addInventoryNumObject(key, quantity, true);
                    StartCoroutine(destroy());
                }

                if (key == "FROG")
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.frog, 0f, false, 0.5f);
                }
            }
            else if (b_herb)
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("no_sickle", "Mun_dialog"), 6, 0);
            }
        }
    }
    IEnumerator destroy()
    {
        // Set before the wait so a second trigger during the 0.3 s delay fails the check above and
        // adds nothing twice.
        b_destroying = true;
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);

    }
}
