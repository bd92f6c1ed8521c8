using UnityEngine;
using System.Collections;

/// <summary>
/// Tab strip: one page of tabs is open at a time; a page is named by its GameObject name.
/// </summary>
public class UITabBar : MonoBehaviour
{
	/// <summary>
	/// The pages, in strip order.
	/// </summary>
	public UITab[] tabs;

	UITab current;

	/// <summary>
	/// Name of the open page, or null.
	/// </summary>
	public string CurrentTab
	{
		get { return current != null ? current.name : null; }
	}

	/// <summary>
	/// Opens the named page after delay seconds, hiding the others.
	/// </summary>
	public void OpenTab(string tabName, float delay)
	{
		if (delay > 0f)
			StartCoroutine(OpenTabLater(tabName, delay));
		else
			OpenTabNow(tabName);
	}

	/// <summary>
	/// Closes the open page.
	/// </summary>
	public void Close()
	{
		if (current != null)
			current.Close();
		current = null;
	}

	/// <summary>
	/// A tab button's tap (UIButtonMessage): opens the tab whose button it is.
	/// </summary>
	void TabClicked(GameObject button)
	{
		foreach (UITab tab in tabs)
		{
			if (tab.button != null && tab.button.gameObject == button)
				OpenTab(tab.name, 0f);
		}
	}

	IEnumerator OpenTabLater(string tabName, float delay)
	{
		yield return new WaitForSeconds(delay);
		OpenTabNow(tabName);
	}

	void OpenTabNow(string tabName)
	{
		UITab next = null;
		foreach (UITab tab in tabs)
		{
			if (tab.name == tabName)
				next = tab;
			else if (tab == current)
				tab.Close();
			else
				tab.gameObject.SetActive(false);
		}

		if (next == null)
		{
			Debug.LogWarning("UITabBar: no tab named " + tabName);
			return;
		}

		current = next;
		next.Open();
	}
}
