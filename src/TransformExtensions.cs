using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The direct child with that name, as the tiles' "Rocks", "Vegetation" and "Structure".
	/// </summary>
	public static Transform FindChildByName(this Transform transform, string name)
	{
		return transform.Find(name);
	}
}
