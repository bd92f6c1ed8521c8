using UnityEngine;

/// <summary>
/// Keeps a marker under a moving character: it follows the target over the ground (keeping its own
/// height) and, by scaleFactor, the target's change of scale.
/// </summary>
public class CharacterFollower : MonoBehaviour
{
	public Transform target;

	/// <summary>
	/// 0 keeps the marker's scale; 1 scales it fully with the target.
	/// </summary>
	public float scaleFactor = 1f;

	Vector3 baseScale;
	float targetBaseScale;

	void Start()
	{
		baseScale = transform.localScale;
		if (target != null)
			targetBaseScale = target.lossyScale.x;
	}

	void LateUpdate()
	{
		if (target == null)
			return;

		Vector3 position = target.position;
		position.y = transform.position.y;
		transform.position = position;

		if (scaleFactor != 0f && targetBaseScale != 0f)
			transform.localScale = baseScale * (1f + scaleFactor * (target.lossyScale.x / targetBaseScale - 1f));
	}
}
