// Stand-in for the NGUI library: UIInput (text field shown through a label), UIProgressBar / UISlider (0..1 value driving a foreground widget) and UIPopupList (chosen item).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public int characterLimit = 0;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";
	Color mDefaultColor = Color.white;
	bool mDoInit = true;

	// The label's text and colour at first use are the ones shown while the field is empty.
	void Init()
	{
		if (!mDoInit || label == null) return;
		mDoInit = false;
		mDefaultText = label.text;
		mDefaultColor = label.color;
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { Init(); return mValue; }
		set
		{
			Init();
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public void UpdateLabel()
	{
		Init();
		if (label == null) return;
		bool empty = string.IsNullOrEmpty(mValue);
		// The default text shows whenever the value is empty; NGUI's UIInput shows it only while
		// the field is not selected, and it also masks password input, which this stub never does.
		label.text = empty ? mDefaultText : mValue;
		label.color = empty ? mDefaultColor : activeTextColor;
	}

	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// With steps, the value snaps to the nearest of numberOfSteps even marks.
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { Set(value, true); }
	}

	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (before == value) return;
		ForceUpdate();
		if (notify)
		{
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	// A filled sprite shows the value as its fill; any other foreground is sized to that share of the background.
	public void ForceUpdate()
	{
		if (foregroundWidget == null) return;
		float v = value;
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null && sp.type == UIBasicSprite.Type.Filled)
		{
			sp.fillAmount = v;
			sp.invert = fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom;
		}
		else if (backgroundWidget != null)
		{
			// Any other foreground is resized to the value's share of the background; NGUI keeps
			// the widget's size and trims its draw region instead, and it also positions a thumb.
			if (fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft)
				foregroundWidget.width = Mathf.RoundToInt(backgroundWidget.width * v);
			else foregroundWidget.height = Mathf.RoundToInt(backgroundWidget.height * v);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public void AddItem(string text) { items.Add(text); }

	public void Clear() { items.Clear(); }
}
