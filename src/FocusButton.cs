using UnityEngine;

/// <summary>
/// Marks the scene's FocusButton so tutorials can find it through Instance.
/// </summary>
public class FocusButton : MonoBehaviour
{
	public static FocusButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
