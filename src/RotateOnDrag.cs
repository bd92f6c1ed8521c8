using UnityEngine;

public class RotateOnDrag : MonoBehaviour
{
	public Transform target;
	private Quaternion startRotation;
	public float sensibility = 1.0f;
	
	void Awake()
	{
		// The rotation at Awake is the one that Reset returns to.
		startRotation = target.rotation;	
	}
	
	/// <summary>
	/// Horizontal drag turns the target around Y, sensibility degrees per unit of delta.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		Vector3 euler = target.rotation.eulerAngles;
		euler.y -= delta.x * sensibility;
		target.rotation = Quaternion.Euler(euler);	
	}
	
	public void Reset()
	{
		target.rotation = startRotation;	
	}
}
