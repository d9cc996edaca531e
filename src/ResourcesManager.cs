/*
 * Finds the first skill sprite whose name matches the key by scanning the array in order, or
 * returns null if none matches.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
	public Sprite[] skill_sprites = new Sprite[0];

	public Sprite getSillIcon(string key)
	{
		for (int i = 0; i < skill_sprites.Length; i++)
		{
			if(skill_sprites[i].name == key) 
			{
				return skill_sprites[i];
			}

		}
		return null;
	}
}
