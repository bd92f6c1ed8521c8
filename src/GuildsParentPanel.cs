using UnityEngine;

/// <summary>
/// Marks the scene's GuildsParentPanel so tutorials can find it through Instance.
/// </summary>
public class GuildsParentPanel : MonoBehaviour
{
	public static GuildsParentPanel Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
