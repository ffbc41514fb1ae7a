using UnityEngine;

public class NGUIFrame : MonoBehaviour
{
	public MonoBehaviour owner;
	
	// The frame is a root object of the current scene, so it goes away when the next scene is activated.
	public static NGUIFrame CreateFrame(NGUIFrameInfo info, MonoBehaviour owner)
	{
		NGUIFrame frame = Instantiate(info.prefab);
		frame.owner = owner;
		return frame;
	}
}
