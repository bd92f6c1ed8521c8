using UnityEngine;
using System;

/// <summary>
/// Base of every popup. A popup starts hidden; Open shows it and its children, Close hides it and
/// raises OnPopUpClosed.
/// </summary>
public class UIPopUp : MonoBehaviour
{
	/// <summary>
	/// Any popup closing raises this event with the closed popup.
	/// </summary>
	public static event Action<UIPopUp> OnPopUpClosed;

	/// <summary>
	/// While false, Close leaves the popup open (the player must finish what it asks first).
	/// </summary>
	public bool canHide = true;

	bool isOpen;

	/// <summary>
	/// Whether the popup is shown.
	/// </summary>
	public bool IsOpen
	{
		get { return isOpen; }
	}

	/// <summary>
	/// Hides the popup at the start, unless it was opened before its first activation.
	/// </summary>
	protected virtual void Awake()
	{
		if (!isOpen)
			gameObject.SetActive(false);
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Shows the popup and its direct children.
	/// </summary>
	public virtual void Open()
	{
		isOpen = true;
		gameObject.SetActive(true);
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the popup and raises OnPopUpClosed; does nothing while canHide is false.
	/// </summary>
	public virtual void Close()
	{
		if (!canHide)
			return;

		bool wasOpen = isOpen;
		isOpen = false;
		gameObject.SetActive(false);

		if (wasOpen && OnPopUpClosed != null)
			OnPopUpClosed(this);
	}
}
