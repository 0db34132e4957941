// Stand-in for NGUI's EventDelegate: a call kept in a list (UIButton.onClick, UIInput.onChange,
// UITweener.onFinished) and run by EventDelegate.Execute. A call on a MonoBehaviour method is kept as target +
// method name, as NGUI serializes it, so an instantiated copy calls the copy's component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		// Plain methods of a MonoBehaviour are kept by name; lambdas keep their delegate.
		if (call != null && call.Target is MonoBehaviour mb && !call.Method.IsStatic)
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
		}
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		if (mCachedCallback != null && mCachedCallback.Equals(call)) return true;
		return (object)mTarget != null && ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
	}

	public bool Execute()
	{
		if (!string.IsNullOrEmpty(mMethodName))
		{
			// A destroyed target is skipped, as NGUI does.
			if (mTarget == null) return false;
			if (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget))
			{
				MethodInfo mi = null;
				for (Type t = mTarget.GetType(); t != null && mi == null; t = t.BaseType)
					mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (mi == null) return false;
				mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mi);
			}
		}
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A copy, so a callback may change the list it is run from.
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Matches(callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
			if (del != null && del.Matches(callback)) return list.Remove(del);
		return false;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
