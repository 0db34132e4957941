// Stand-in for NGUI's helper classes NGUITools (AddChild, Destroy, DestroyChildren, SetActive, GetActive),
// NGUIMath (ConstrainRect) and NGUIDebug (Log).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates prefab under parent, keeping the prefab's name, at local zero with unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go == null) return null;
		go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys a GameObject (or a Transform's GameObject): it is hidden and detached at once, destroyed at the end of the frame.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go == null && obj is Transform t) go = t.gameObject;
		if (go != null)
		{
			go.SetActive(false);
			go.transform.SetParent(null);
			Object.Destroy(go);
		}
		else Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		while (t.childCount > 0) Destroy(t.GetChild(t.childCount - 1));
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// Nearest component of type T on go or its parents (used by the widget stand-ins).
	internal static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>The offset that moves the rect minRect..maxRect inside minArea..maxArea; a rect larger than the
	/// area is moved so that it covers the area instead.</summary>
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x),
			Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min <= areaMax - areaMin)
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		else
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		return 0f;
	}
}

public static class NGUIDebug
{
	public static void Log(string text)
	{
		Debug.Log(text);
	}
}
