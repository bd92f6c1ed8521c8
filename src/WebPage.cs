using UnityEngine;

/// <summary>
/// Opens web pages.
/// </summary>
public static class WebPage
{
	public static void Open(string url)
	{
		Application.OpenURL(url);
	}
}
