using UnityEngine;

/// <summary>
/// Every method here is empty, so the component has no effect.
/// </summary>
public class SoundEventConnector : MonoBehaviour
{
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Receiver.
	/// </summary>
	void Receiver()
	{
	}
}
