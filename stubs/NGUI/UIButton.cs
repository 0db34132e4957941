// Stand-in for NGUI's input classes: UIButton (onClick; isEnabled; normal sprite; default colour), UIInput (value
// shown by its label, selection, onChange), UIDragDropItem (interactable) and UICamera (the current camera and touch).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] Color mDefaultColor = Color.white;
	bool mDefaultColorKept;

	/// <summary>Enabled, with its collider (if it has one) enabled; setting it switches the collider,
	/// or the button itself when it has none.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	/// <summary>The sprite shown in the normal state: setting it sets the spriteName of the button's UISprite.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	/// <summary>The colour of the button's widget in the normal state (taken from the widget until set).</summary>
	public Color defaultColor
	{
		get
		{
			if (!mDefaultColorKept)
			{
				UIWidget w = GetComponent<UIWidget>();
				if (w != null) mDefaultColor = w.color;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColorKept = true;
			mDefaultColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}

public class UIInput : MonoBehaviour
{
	static UIInput mSelection;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText;

	/// <summary>The typed text; the label shows it, or its own starting text while it is empty.
	/// A change runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			KeepDefaultText();
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Whether this input has the keyboard focus; only one input has it at a time.</summary>
	public bool isSelected
	{
		get { return mSelection == this; }
		set
		{
			if (value) mSelection = this;
			else if (mSelection == this) mSelection = null;
		}
	}

	void Awake()
	{
		KeepDefaultText();
	}

	void KeepDefaultText()
	{
		if (mDefaultText == null && label != null) mDefaultText = label.text;
	}
}

public class UIDragDropItem : MonoBehaviour
{
	public bool interactable = true;

	/// <summary>Ends a drag in progress. This stand-in starts none (there is no pointer), so there is nothing
	/// to end and the item stays where its caller put it.</summary>
	public void StopDragging(GameObject go) { }
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The camera of the current event; the first UICamera's camera unless set.</summary>
	public static Camera currentCamera;
	/// <summary>The touch of the current event; a test sets pos before sending a touch message.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	void Awake()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}
}
