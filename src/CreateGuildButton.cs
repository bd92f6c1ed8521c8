using UnityEngine;

/// <summary>
/// Marks the scene's CreateGuildButton so tutorials can find it through Instance.
/// </summary>
public class CreateGuildButton : MonoBehaviour
{
	public static CreateGuildButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
