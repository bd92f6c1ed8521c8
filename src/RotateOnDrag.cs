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
	/// Horizontal drag turns the target around Y, one degree per unit of delta. The sensibility
	/// field is not applied.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		Vector3 euler = target.rotation.eulerAngles;
		euler.y -= delta.x;
		target.rotation = Quaternion.Euler(euler);	
	}
	
	public void Reset()
	{
		target.rotation = startRotation;	
	}
}
