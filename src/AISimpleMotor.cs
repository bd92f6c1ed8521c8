/*
 * Moves the object forward at a constant speed each frame; MoveFromTo places it at a start point
 * and turns it to face the target, so that forward motion heads there.
 */
using UnityEngine;

public class AISimpleMotor : MonoBehaviour
{
	public AISimpleMotor()
	{
		this.speed = 10f;
		return;
	}

	private void Awake()
	{
		this.cachedTransform = this.transform;
		return;
	}

	private void Update()
	{
		// Scaling by frame time keeps the speed per second, e.g. 10 × 0.02 s = 0.2 units per
		// frame.
		this.cachedTransform.position = this.cachedTransform.position + this.cachedTransform.forward * this.speed * Time.deltaTime;
		return;
	}

	public void MoveFromTo(Vector3 from, Vector3 to)
	{
		// Caches the transform here too, in case this is called before Awake has run.
		if (this.cachedTransform == null)
		{
			this.cachedTransform = this.transform;
		}
		this.cachedTransform.position = from;
		this.goalPosition = to;
		this.cachedTransform.LookAt(to);
		return;
	}

	private Transform cachedTransform;

	private Vector3 goalPosition;

	public float speed;
}
