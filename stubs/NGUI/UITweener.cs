// Stand-in for NGUI's tweens: UITweener (play forward/reverse, reset, onFinished) and TweenScale, TweenPosition,
// TweenAlpha. A playing tween is an enabled one (as in NGUI, an enabled tween plays forward on its own): on its
// next update it jumps to the end of its direction (to forward, from reverse), disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mForward = true;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	/// <summary>Puts the value back to the start of the current direction.</summary>
	public void ResetToBeginning()
	{
		Sample(mForward ? 0f : 1f);
	}

	protected virtual void Update()
	{
		Finish();
	}

	protected void Finish()
	{
		Sample(mForward ? 1f : 0f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>Sets the value at factor 0 (from) to 1 (to).</summary>
	protected abstract void Sample(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}

	// NGUI's Begin with no duration ends the tween at once.
	protected void EndIfInstant()
	{
		if (duration <= 0f) Finish();
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = factor >= 1f ? to : factor <= 0f ? from : Vector3.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void Sample(float factor)
	{
		value = factor >= 1f ? to : factor <= 0f ? from : Vector3.Lerp(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	/// <summary>The alpha of the UIWidget or UIPanel on this object (a value of its own without one).</summary>
	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			return rect != null ? rect.alpha : mAlpha;
		}
		set
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) rect.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void Sample(float factor)
	{
		value = factor >= 1f ? to : factor <= 0f ? from : Mathf.Lerp(from, to, factor);
	}

	/// <summary>Fades to alpha; the delay is not waited for (the tween ends on its next update).</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndIfInstant();
		return comp;
	}
}
