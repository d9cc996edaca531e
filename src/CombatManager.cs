/*
 * Picks and spawns an enemy for a combat encounter, and stops an action lock from staying on too
 * long. setEnemies builds a list of candidate monster types from the region, the player's LEVEL
 * status value and whether the climate says it is day. It picks one at random and may replace it
 * with a boss, then passes the result to SpawnEnemy, which instantiates the matching template and
 * sets its level. Separately, Update and maxLockedAction clear locked_action once it has stayed
 * true for more than two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombatManager : MonoBehaviour
{
    /// <summary>
    /// Spawned enemies are parented here, and monster_position is applied as localPosition, so
    /// positions are relative to this transform.
    /// </summary>
    public Transform enemies_parent;
    /// <summary>
    /// While true, Update keeps a watchdog running that forces this back to false after more than
    /// two seconds.
    /// </summary>
    public bool locked_action = false;
    /// <summary>
    /// Update starts a coroutine every frame while locked, so this flag lets only one timing loop
    /// run at a time.
    /// </summary>
    private bool b_wait_max_lockedAction;

    #region methods
    /// <summary>
    /// The level thresholds are strict: a level 5 player gets none of the "&gt; 5" additions and a
    /// level 10 player none of the "&gt; 10" ones. Each listed region adds at least one type
    /// unconditionally, so the list is never empty for these regions.
    /// </summary>
    public void setEnemies(Params.region current_region, Vector3 monster_position,int id_node)
    {
        int player_lvl = ItemsActivity.getInstance().getStatusParam("LEVEL");
        List<Monster.type> tmp_enemies = new List<Monster.type>();
        if (current_region == Params.region.GREEN_FOREST)
        {
            tmp_enemies.Add(Monster.type.BUN);
            // Day and night swap CATBAT for GIANT_BEE, so the list length is the same either way.
            if(!MainActivity.getInstance().climate.b_day)
            tmp_enemies.Add(Monster.type.CATBAT);
            else
                tmp_enemies.Add(Monster.type.GIANT_BEE);

            // Example: level 11 in daytime gives BUN, GIANT_BEE, CARNIVOROUS, WOLFIE and SCORP, so
            // each has a one in five chance.
            if (player_lvl > 3)
            {
                tmp_enemies.Add(Monster.type.CARNIVOROUS);
            }

            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.WOLFIE);
                if (!MainActivity.getInstance().climate.b_day)
                    tmp_enemies.Add(Monster.type.WOOD_SOUL);
                tmp_enemies.Add(Monster.type.SCORP);
            }
        }
        if (current_region == Params.region.YELLOW_FOREST)
        {
            tmp_enemies.Add(Monster.type.BUN);
            tmp_enemies.Add(Monster.type.BUG);
            if (!MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.CATBAT);
            else
                tmp_enemies.Add(Monster.type.GIANT_BEE);
			if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.PLANT);
                tmp_enemies.Add(Monster.type.RATON);
                tmp_enemies.Add(Monster.type.THE_EYE);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.WOLFIE);
                tmp_enemies.Add(Monster.type.EARTH_MORLA);
            }
        }
        if (current_region == Params.region.PLAINS)
        {
            tmp_enemies.Add(Monster.type.BUN);
            tmp_enemies.Add(Monster.type.BUG);
            if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.RATON);
                tmp_enemies.Add(Monster.type.ANT);
                tmp_enemies.Add(Monster.type.CARNIVOROUS);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.CHAMAL);
                tmp_enemies.Add(Monster.type.EARTH_MORLA);
            }
        }
        if (current_region == Params.region.DARK_FOREST)
        {
            tmp_enemies.Add(Monster.type.AMPH_EYE);
            tmp_enemies.Add(Monster.type.PIRANHA);
            tmp_enemies.Add(Monster.type.BUG);
			// At night CATBAT and BLACK_SOUL are added; by day only CRAB is added.
			if (!MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.CATBAT);
			 if (MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.CRAB);
		    if (!MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.BLACK_SOUL);
            tmp_enemies.Add(Monster.type.THE_EYE);
            tmp_enemies.Add(Monster.type.GOBL);
            if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.BLUE_SCORP);
                tmp_enemies.Add(Monster.type.BLUE_PIRANHA);
                tmp_enemies.Add(Monster.type.PLANT);
                tmp_enemies.Add(Monster.type.ANT);
                tmp_enemies.Add(Monster.type.SPIDER);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.CHAMAL);
            }
        }
        if (current_region == Params.region.DESERT)
        {
            tmp_enemies.Add(Monster.type.MUMMY);
            tmp_enemies.Add(Monster.type.SCORP);
            tmp_enemies.Add(Monster.type.GOBL);
            if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.EARTH_MORLA);
                // At night BONE_SOUL and GHOST are added; by day CRAB is added instead.
                if (!MainActivity.getInstance().climate.b_day)
                    tmp_enemies.Add(Monster.type.BONE_SOUL);
				if (!MainActivity.getInstance().climate.b_day)
                    tmp_enemies.Add(Monster.type.GHOST);
				if (MainActivity.getInstance().climate.b_day)
                    tmp_enemies.Add(Monster.type.CRAB);
                tmp_enemies.Add(Monster.type.RED_PIRANHA);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.RED_MORLA);
            }
        }
        if (current_region == Params.region.SNOW_MOUNTAIN)
        {
            tmp_enemies.Add(Monster.type.CARROT);
            tmp_enemies.Add(Monster.type.SNOW_CHAMAL);
            if (player_lvl > 5)
            {
				if(!MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.BONE_SOUL);
                tmp_enemies.Add(Monster.type.WHITE_SCORP);
                tmp_enemies.Add(Monster.type.SPIDER);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.SNOW_WOLFIE);
                tmp_enemies.Add(Monster.type.LIGHT_GUARDIAN);
                if (!MainActivity.getInstance().climate.b_day)
                    tmp_enemies.Add(Monster.type.DEMON);
            }
        }
        if (current_region == Params.region.ICE)
        {
            tmp_enemies.Add(Monster.type.CARROT);
            tmp_enemies.Add(Monster.type.SNOW_CHAMAL);
            if (player_lvl > 5)
            {
				if(!MainActivity.getInstance().climate.b_day)
                tmp_enemies.Add(Monster.type.BONE_SOUL);
                tmp_enemies.Add(Monster.type.WHITE_SCORP);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.SNOW_WOLFIE);
                tmp_enemies.Add(Monster.type.LIGHT_GUARDIAN);
                // Unlike SNOW_MOUNTAIN, DEMON is added here whether or not it is day.
                tmp_enemies.Add(Monster.type.DEMON);
            }
        }
        if (current_region == Params.region.OCEAN)
        {
            tmp_enemies.Add(Monster.type.PIRANHA);
			if (MainActivity.getInstance().climate.b_day)
			tmp_enemies.Add(Monster.type.CRAB);
            if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.BLUE_PIRANHA);
                tmp_enemies.Add(Monster.type.BLUE_MORLA);
            }
            // DEMON needs both a level above 10 and night.
            if (player_lvl > 10 && !MainActivity.getInstance().climate.b_day)
            {                
                tmp_enemies.Add(Monster.type.DEMON);
            }
        }
        if (current_region == Params.region.VOID)
        {
            tmp_enemies.Add(Monster.type.BLACK_SOUL);
            tmp_enemies.Add(Monster.type.THE_EYE);
            if (player_lvl > 5)
            {
                tmp_enemies.Add(Monster.type.GHOST);
                tmp_enemies.Add(Monster.type.DEMON);
                tmp_enemies.Add(Monster.type.SPIDER);
            }
            if (player_lvl > 10)
            {
                tmp_enemies.Add(Monster.type.SHADOW_GUARDIAN);
            }
        }

        // The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
        // Count - 1 and every entry is equally likely.
        Monster.type monster = tmp_enemies[UnityEngine.Random.Range(0, tmp_enemies.Count)];

        // Cells 89, 130, 37 and 53 map to BOSS1 to BOSS4. A boss replaces the random pick only
        // while its stored defeat flag parses as 0. Int32.Parse throws if the stored value is not
        // an integer string.
        if (MainActivity.getInstance().scenario_manager.current_cell == 89)
        {
            if (Int32.Parse(AppPlayerPrefs.getValue("boss1_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
            {
                monster = Monster.type.BOSS1;
                // In all four boss cases the spawn node becomes 36. The position is that node's
                // world position raised by 0.1 on the y axis.
                id_node = 36;
                monster_position = MainActivity.getInstance().scenario_manager.nodes[id_node].transform.position + new Vector3(0, 0.1f, 0);
            }
        }else if (MainActivity.getInstance().scenario_manager.current_cell == 130)
        {
            if (Int32.Parse(AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
            {
                monster = Monster.type.BOSS2;
                id_node = 36;
                monster_position = MainActivity.getInstance().scenario_manager.nodes[id_node].transform.position + new Vector3(0, 0.1f, 0);
            }
        }else if (MainActivity.getInstance().scenario_manager.current_cell == 37)
        {
            if (Int32.Parse(AppPlayerPrefs.getValue("boss3_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
            {
                monster = Monster.type.BOSS3;
                id_node = 36;
                monster_position = MainActivity.getInstance().scenario_manager.nodes[id_node].transform.position + new Vector3(0, 0.1f, 0);
            }
        }else if (MainActivity.getInstance().scenario_manager.current_cell == 53)
        {
            if (Int32.Parse(AppPlayerPrefs.getValue("boss4_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
            {
                monster = Monster.type.BOSS4;
                id_node = 36;
                monster_position = MainActivity.getInstance().scenario_manager.nodes[id_node].transform.position + new Vector3(0, 0.1f, 0);
            }
        }

        // The caller's node and position reach SpawnEnemy unchanged unless a boss override
        // replaced them.
        SpawnEnemy(monster, monster_position, id_node);
    }
    /// <summary>
    /// Places the enemy and sets its level, using the player's current LEVEL status value.
    /// </summary>
    public void SpawnEnemy(Monster.type type, Vector3 monster_position,int id_node)
    {
        // The template is looked up by the enum member's name, so each monster type needs a
        // template with exactly that name.
        GameObject my_enemy = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(type.ToString()));
        my_enemy.transform.SetParent(enemies_parent);
        my_enemy.transform.localPosition = monster_position;
        // This records which node the monster stands on.
        my_enemy.GetComponent<MonsterController>().current_block_id = id_node;
        int pl_lvl = ItemsActivity.getInstance().getStatusParam("LEVEL");

        // The random offset runs from -pl_lvl + 1 to 2 inclusive, giving a level from 1 to pl_lvl
        // + 2. Example: with pl_lvl = 10 the raw level is 1 to 12, and the clamp to 5 to 15 makes
        // it 5 to 12.
        int mylevel = pl_lvl+UnityEngine.Random.Range(-pl_lvl+1, 3);        
        mylevel = Mathf.Clamp(mylevel, pl_lvl - 5, pl_lvl + 5);
        // The clamp's lower bound pl_lvl - 5 is zero or negative for low player levels, so this
        // keeps the level at least 1.
        if (mylevel < 1)
            mylevel = 1;

        // Bosses and KANGE skip the random level: they are always three levels above the player
        // and start the fight theme.
        if (type == Monster.type.BOSS1 || type == Monster.type.BOSS2 || type == Monster.type.BOSS3 || type == Monster.type.BOSS4 || type == Monster.type.KANGE)
        {
            mylevel = pl_lvl + 3;
            SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Fight_theme, 0, false, 0.5f);
        }
        // The monster gets its final level only after the parent, position and node have been set.
        my_enemy.GetComponent<MonsterController>().defineMonster(mylevel);            
    }
    #endregion
    /// <summary>
    /// This runs every frame while locked, but maxLockedAction returns at once if a timing loop is
    /// already active.
    /// </summary>
    void Update()
    {
        if (locked_action)
        {
            StartCoroutine(maxLockedAction());
        }
    }
    /// <summary>
    /// The timer starts when the loop begins, so the two seconds count from the first frame Update
    /// saw the lock.
    /// </summary>
    IEnumerator maxLockedAction()
    {
        if (!b_wait_max_lockedAction)
        {
            b_wait_max_lockedAction = true;

            float ini_time = UnityEngine.Time.time;
            while (locked_action)
            {
                // Time.time is scaled game time, so the limit stretches or shrinks with
                // Time.timeScale. The test is strictly more than 2 seconds.
                if(UnityEngine.Time.time-ini_time>2)
                {
                    locked_action = false;
                }
                // The loop checks once per frame and also ends early if other code clears
                // locked_action first.
                yield return new WaitForEndOfFrame();
            }

            // Resetting the flag lets a later lock start a fresh two-second timer.
            b_wait_max_lockedAction = false;
        }
    }
}
