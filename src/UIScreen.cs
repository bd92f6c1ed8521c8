using UnityEngine;

/// <summary>
/// Base of every full screen. A screen starts hidden; Open shows it and its children, Close hides it.
/// </summary>
public class UIScreen : MonoBehaviour
{
	/// <summary>
	/// Set once the back key was handled, so a second press does not act again.
	/// </summary>
	protected bool backPressed;

	bool isOpen;

	/// <summary>
	/// Whether the screen is shown.
	/// </summary>
	public bool IsOpen
	{
		get { return isOpen; }
	}

	/// <summary>
	/// Hides the screen at the start, unless it was opened before its first activation.
	/// </summary>
	protected virtual void Awake()
	{
		if (!isOpen)
			gameObject.SetActive(false);
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Shows the screen and its direct children.
	/// </summary>
	public virtual void Open()
	{
		isOpen = true;
		backPressed = false;
		gameObject.SetActive(true);
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the screen; returns false when it was not open.
	/// </summary>
	public virtual bool Close()
	{
		if (!isOpen)
			return false;

		isOpen = false;
		gameObject.SetActive(false);
		return true;
	}
}
