using UnityEngine;

/// <summary>
/// Object kept across scenes that remembers the credentials the login dialog starts with.
/// </summary>
public class PersistentObject : MonoBehaviour
{
	public string userName = string.Empty;
	public string password = string.Empty;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
