using UnityEngine;

/// <summary>
/// One item of a GUIList: holds the data object it shows and tells its list when it is clicked.
/// </summary>
public class GUIListItem : MonoBehaviour
{
	public object data;
	
	public void ForceUpdate(object obj)
	{
		data = obj;
	}
	
	// NGUI sends OnClick to the clicked object; the list above hears which item was picked.
	void OnClick()
	{
		SendMessageUpwards("OnItemSelect", this);
	}
}
