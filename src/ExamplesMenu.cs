using UnityEngine;

/// <summary>
/// Menu of the plugin example screens; shows the status line they set.
/// </summary>
public class ExamplesMenu : MonoBehaviour
{
	string status = string.Empty;

	public string Status
	{
		get { return status; }
		set
		{
			status = value;
			Debug.Log("Example status: " + value);
		}
	}
}
