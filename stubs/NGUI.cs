// Stand-in for the NGUI widgets this project uses (NGUI is a Unity asset package that no registry
// serves): a small working replacement with only the members that are called.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public float cellWidth, cellHeight;
	public int maxPerLine;
	public bool hideInactive = true, repositionNow;

	// Puts each active child in its cell at once: along the line, then to the next line below.
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z) :
				new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
		repositionNow = false;
	}
}

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition spring = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
		spring.target = pos;
		spring.strength = strength;
		return spring;
	}

	// Each frame covers a share of the way that is left, the larger the stronger.
	void Update()
	{
		Vector3 p = transform.localPosition;
		float left = (float)Math.Exp(-strength * Time.deltaTime);
		transform.localPosition = new Vector3(target.x - (target.x - p.x) * left, target.y - (target.y - p.y) * left, target.z - (target.z - p.z) * left);
	}
}

public class UISlider : MonoBehaviour
{
	private float current;

	public float sliderValue
	{
		get { return current; }
		set { current = Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : MonoBehaviour
{
	public string text;
}

public static class NGUITools
{
	public static bool GetActive(GameObject go) { return go != null && go.activeSelf; }
}
