/*
 * Builds and lays out a grid of list entries from a collection, one instance of a prefab per
 * element, each filled through its own ForceUpdate. The two fill methods first clear existing
 * children, then create the new rows and place them in rows or columns from the inherited cell
 * size, arrangement and maxPerLine. In play mode the new positions are animated with
 * SpringPosition, and in the editor they are set directly. A separate forced clear detaches and
 * destroys every child, and a selection handler passes a changed selection on to a configured
 * receiver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIList : UIGrid
{
	[SerializeField]
	public GUIListItem _prefabItem;
	
	private int itemsCount;
	public bool _sorted;
	
	[SerializeField]
	private bool itemsCanBeSelect;
	
	private GUIListItem selectedItem{ get; set; }
	
	[SerializeField]
	private MonoBehaviour ReceiverOnSelection;
	
	[SerializeField]
	private bool clearOnStart = true;
	
	[SerializeField]
	private bool useCustomArange = true;
	
	private void RepositionScrollView()
	{
	}
	
	public void ForceClear()
	{
		RepositionScrollView();
		Debug.Log("---> Clearing list " + transform.name);
		if (transform.childCount < 1) return ;
		// Each child is detached before Destroy. Destroy only takes effect later in the frame, so
		// without the detach childCount would not drop and this loop would never end.
		while (transform.childCount > 0) {
			Transform t = transform.GetChild(0);
			Debug.Log("Removing item " + t.name);
			t.parent = null;
			t.gameObject.SetActive(true);
			Destroy(t.gameObject);
			t = null;
		}
		Reposition();
		RepositionScrollView();
	}
	
	private void Clear()
	{
		// Destroys children only in play mode and does not detach them, so they remain children
		// until the end of the frame.
		foreach (Transform t in transform)
		{
			if(Application.isPlaying)
				Destroy(t.gameObject);
		}
		RepositionScrollView();
	}
	
	/// <summary>
	/// The list is walked twice, once to count it through DB.ConvertToArray and once to create the
	/// items.
	/// </summary>
	public void ForceUpdate2<T>(IEnumerable<T> _list)
	{
		RepositionScrollView();
		Clear();
		itemsCount = DB.ConvertToArray<T>(_list).Length;
		
		int columnCount = 0;
		int rowCount = 0;
		
		List<Transform> _toArrange = new List<Transform>();
		
		foreach(T obj in _list)
		{
			GUIListItem _new = GameObject.Instantiate(_prefabItem);
			_new.transform.parent = transform;
			_new.transform.localScale = Vector3.one;
			_new.transform.localPosition = Vector3.zero;
			_toArrange.Add(_new.transform);
			_new.ForceUpdate(obj);
		}
		
		if(this.useCustomArange)
		{
			for (int i = 0, imax = _toArrange.Count; i < imax; ++i)
			{
				Transform t = _toArrange[i];

				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
				
				float depth = t.localPosition.z;
				// Horizontal fills along x and wraps down. For example, with maxPerLine 3,
				// cellWidth 100 and cellHeight 50, the fifth item has columnCount 1 and rowCount
				// 1, so it goes to (100, -50). Vertical swaps the axes.
				Vector3 pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * columnCount, -cellHeight * rowCount, depth) :
					new Vector3(cellWidth * rowCount, -cellHeight * columnCount, depth);
					
				if (Application.isPlaying )
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else t.localPosition = pos;
				
				// If maxPerLine is 0, the layout never wraps and all items stay on one line.
				if (++columnCount >= maxPerLine && maxPerLine > 0)
				{
					columnCount = 0;
					rowCount++;
				}
			}
		}
		else
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform t = transform.GetChild(i);

				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
				
				float depth = t.localPosition.z;
				Vector3 pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * columnCount, -cellHeight * rowCount, depth) :
				new Vector3(cellWidth * rowCount, -cellHeight * columnCount, depth);
					
				if (Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 25f);
				}
				else t.localPosition = pos;
				
				if (++columnCount >= maxPerLine && maxPerLine > 0)
				{
					columnCount = 0;
					rowCount++;
				}
			}
		}
		
		repositionNow = true;
		Reposition();
		RepositionScrollView();
	}
	
	public void ForceUpdate(Object[] _list)
	{
		Clear();
		// Existing items are cleared before the null check, so passing null leaves the list empty.
		if (_list == null)
		{
			Debug.LogWarning("List is Empty in " + name);
			return ;
		}

		itemsCount = _list.Length;
		
		int columnCount = 0;
		int rowCount = 0;
		
		List<Transform> _toArrange = new List<Transform>();
		
		for(int i=0; i < _list.Length; i++)
		{
			Object obj = _list[i];
			GUIListItem _new = GameObject.Instantiate(_prefabItem);
			_new.transform.parent = transform;
			_new.transform.localScale = Vector3.one;
			_new.transform.localPosition = Vector3.zero;
			_toArrange.Add(_new.transform);
			_new.ForceUpdate(obj);
			repositionNow = true;
		}
		if(this.useCustomArange)
		{
			for (int i = 0, imax = _toArrange.Count; i < imax; ++i)
			{
				Transform t = _toArrange[i];

				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
				
				float depth = t.localPosition.z;
				Vector3 pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * columnCount, -cellHeight * rowCount, depth) :
					new Vector3(cellWidth * rowCount, -cellHeight * columnCount, depth);
					
				if (Application.isPlaying )
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else t.localPosition = pos;
				
				if (++columnCount >= maxPerLine && maxPerLine > 0)
				{
					columnCount = 0;
					rowCount++;
				}
			}
		}
		else
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform t = transform.GetChild(i);

				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
				
				float depth = t.localPosition.z;
				Vector3 pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * columnCount, -cellHeight * rowCount, depth) :
				new Vector3(cellWidth * rowCount, -cellHeight * columnCount, depth);
					
				if (Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else t.localPosition = pos;
				
				if (++columnCount >= maxPerLine && maxPerLine > 0)
				{
					columnCount = 0;
					rowCount++;
				}
			}
		}
		
		repositionNow = true;
		Reposition();
		RepositionScrollView();
	}
	/// <summary>
	/// Does nothing if the same item is selected again. DontRequireReceiver means no error is
	/// raised if the receiver has no OnItemSelect method.
	/// </summary>
	private void OnItemSelect(GUIListItem item)
	{
		if(selectedItem != item)
		{
			this.selectedItem = item;
			if(ReceiverOnSelection != null)
				ReceiverOnSelection.SendMessage("OnItemSelect", selectedItem, SendMessageOptions.DontRequireReceiver);
		}
	}
}
