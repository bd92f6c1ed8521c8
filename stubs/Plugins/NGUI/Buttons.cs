// Stand-in for NGUI 2.x buttons (UIButtonColor, UIButton, UIButtonMessage, UIButtonTween): they react to the OnClick/OnPress/OnHover messages.
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIButtonColor, which tints the target's widget on hover and press, this stub only
/// fills in tweenTarget and changes no colour.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	protected virtual void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>NGUI switches the collider; a button without one switches the component.</summary>
	public bool isEnabled
	{
		get { Collider col = collider; return col != null ? col.enabled : enabled; }
		set { Collider col = collider; if (col != null) col.enabled = value; else enabled = value; }
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonTween : MonoBehaviour
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

	public GameObject tweenTarget;
	public UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool includeChildren;

	/// <summary>
	/// Only press, release and click play the tweens here; NGUI's UIButtonTween also plays on hover
	/// and double-click triggers.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == UIButtonMessage.Trigger.OnPress) || (!isPressed && trigger == UIButtonMessage.Trigger.OnRelease))) Play();
	}

	void OnClick() { if (enabled && trigger == UIButtonMessage.Trigger.OnClick) Play(); }

	/// <summary>Plays (or toggles) the tweens on tweenTarget, as the button's direction says.</summary>
	public void Play()
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy) return;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (resetOnPlay) tw.Reset();
			if (playDirection == Direction.Toggle) tw.Toggle();
			else tw.Play(playDirection == Direction.Forward);
		}
	}
}
