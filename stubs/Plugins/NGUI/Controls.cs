// Stand-in for NGUI 2.x controls (UICheckbox, UIInput, UISlider, UIPopupList): they keep their values and send NGUI's messages.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Awake() { if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f; }

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		mChecked = state;
		// The mark switches at once here; NGUI's UICheckbox fades it with a short alpha tween
		// unless instantTween is set.
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Typing arrives as the OnInput(string) message ('\b' deletes, '\n' or '\r' submits); the game's UIInput
/// has a parameterless onChange raised on typed changes.
/// </summary>
public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public static UIInput current;

	public UILabel label;
	public int maxChars;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;
	public Action onChange;

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;

	void Init()
	{
		mDoInit = false;
		if (label != null) { mDefaultText = label.text; mText = label.text; }
	}

	public string text
	{
		get { if (mDoInit) Init(); return mText; }
		set
		{
			if (mDoInit) Init();
			mText = value ?? "";
			if (label != null) label.text = string.IsNullOrEmpty(mText) ? mDefaultText : mText;
		}
	}

	public string defaultText
	{
		get { if (mDoInit) Init(); return mDefaultText; }
		set
		{
			if (mDoInit) Init();
			if (label != null && label.text == mDefaultText) label.text = value;
			mDefaultText = value;
		}
	}

	void OnInput(string input)
	{
		if (!enabled) return;
		string s = text;
		foreach (char c in input)
		{
			if (c == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
			else if (c == '\n' || c == '\r') { Submit(); return; }
			else if (maxChars <= 0 || s.Length < maxChars) s += c;
			if (s != text)
			{
				text = s;
				if (onChange != null) onChange();
			}
		}
	}

	/// <summary>Raises onSubmit and sends functionName with the text to eventReceiver (default: this object).</summary>
	public void Submit()
	{
		current = this;
		if (onSubmit != null) onSubmit(mText);
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	/// <summary>
	/// Setting only clamps and stores the value; NGUI's UISlider also redraws its foreground and
	/// thumb and notifies its receiver.
	/// </summary>
	public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	[SerializeField] string mSelectedItem;

	/// <summary>
	/// Setting only stores the item; NGUI's UIPopupList also updates its label and notifies its
	/// receiver.
	/// </summary>
	public string selection { get { return mSelectedItem; } set { mSelectedItem = value; } }

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) mSelectedItem = items[0];
	}
}
