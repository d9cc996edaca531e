/*
 * Holds a key with the Text and Image shown for one slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateSlot : MonoBehaviour 
{
	public string key;
	public Text state_name;
	public Image icon;
}
