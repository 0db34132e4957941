// Stand-in for NGUI's UIScrollView (its panel, momentum, ResetPosition), SpringPanel (moves a panel to a
// position) and UICenterOnChild (centres the scroll view on a child). Nothing is dragged: moves end at once.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Always zero here: there is no dragging.</summary>
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	bool mStartKept;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Awake()
	{
		KeepStart();
	}

	void KeepStart()
	{
		if (mStartKept || panel == null) return;
		mStartKept = true;
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel.clipOffset;
	}

	/// <summary>Scrolls back to the start: the panel position and clip offset it had when it woke.</summary>
	public void ResetPosition()
	{
		KeepStart();
		currentMomentum = Vector3.zero;
		if (panel == null) return;
		transform.localPosition = mStartPosition;
		panel.clipOffset = mStartClipOffset;
	}
}

public class SpringPanel : MonoBehaviour
{
	/// <summary>Moves go's panel to local position pos at once (where the spring would stop); the clip
	/// offset moves the other way, so the clip area stays where it is on screen.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();

		Transform t = go.transform;
		Vector3 before = t.localPosition;
		t.localPosition = pos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(pos.x - before.x, pos.y - before.y);
		UIScrollView sv = go.GetComponent<UIScrollView>();
		if (sv != null) sv.currentMomentum = Vector3.zero;
		sp.enabled = false;
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Moves the panel above so target sits at its clip centre, then raises onCenter.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null)
		{
			Vector4 cr = panel.finalClipRegion;
			Vector3 p = panel.transform.InverseTransformPoint(target.position);
			Vector3 offset = new Vector3(p.x - cr.x, p.y - cr.y, 0f);
			SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength);
		}
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}
