// Stand-in for NGUI's UIGrid (fixed-size cells) and UITable (cells sized by each child's widget): they list their
// active children in child order (a grid sorted horizontally: by local x) and Reposition sets the children's
// local positions, top-left first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Horizontal,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Horizontal: the children are listed (and laid out) in the order of their local x, so moving
	/// one changes its place; None keeps the child order.</summary>
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per line before the next line starts; 0 is one line.</summary>
	public int maxPerLine = 0;

	protected virtual void Start()
	{
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = UITable.ActiveChildren(transform);
		return sorting == Sorting.Horizontal ? list.OrderBy(t => t.localPosition.x).ToList() : list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = list[i];
			Vector3 pos = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -line * cellHeight, t.localPosition.z)
				: new Vector3(line * cellWidth, -along * cellHeight, t.localPosition.z);
			t.localPosition = pos;
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Cells per row before the next row starts; 0 is one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	bool mReposition;

	/// <summary>Set to lay the table out again on its next update.</summary>
	public bool repositionNow
	{
		get { return mReposition; }
		set { if (value) { mReposition = true; enabled = true; } }
	}

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	internal static List<Transform> ActiveChildren(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public List<Transform> GetChildList()
	{
		return ActiveChildren(transform);
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		Vector2[] size = new Vector2[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			UIWidget w = list[i].GetComponent<UIWidget>();
			size[i] = w != null ? w.localSize : Vector2.zero;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size[i].y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			int c = i % cols, r = i / cols;
			float x = padding.x * (2 * c + 1), y = padding.y * (2 * r + 1);
			for (int k = 0; k < c; k++) x += colWidth[k];
			for (int k = 0; k < r; k++) y += rowHeight[k];
			// Widgets are centred on their position, so the cell's top-left is half a size away.
			Transform t = list[i];
			t.localPosition = new Vector3(x + size[i].x * 0.5f, -(y + size[i].y * 0.5f), t.localPosition.z);
		}
	}
}
