using UnityEngine;

/// <summary>
/// Base of a tab page of a UITabBar: Open shows the page, Close hides it.
/// </summary>
public class UITab : MonoBehaviour
{
	/// <summary>
	/// The tab strip button that opens this page.
	/// </summary>
	public UIButton button;

	/// <summary>
	/// Shows the page.
	/// </summary>
	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the page.
	/// </summary>
	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
