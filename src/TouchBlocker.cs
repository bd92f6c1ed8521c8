using UnityEngine;

/// <summary>
/// While Block is true, touches do not move the club camera.
/// </summary>
public class TouchBlocker : MonoBehaviour
{
	public static bool Block;
}
