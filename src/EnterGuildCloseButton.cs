using UnityEngine;

/// <summary>
/// Marks the scene's EnterGuildCloseButton so tutorials can find it through Instance.
/// </summary>
public class EnterGuildCloseButton : MonoBehaviour
{
	public static EnterGuildCloseButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
