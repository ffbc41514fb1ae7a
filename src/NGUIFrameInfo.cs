using UnityEngine;

/// <summary>
/// Asset that describes a frame: the prefab it is made from.
/// </summary>
public class NGUIFrameInfo : ScriptableObject
{
	public NGUIFrame prefab;
}
