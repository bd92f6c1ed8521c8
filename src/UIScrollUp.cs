/*
 * Moves the object upward at speed each frame and wraps it between startingY and finalY plus size,
 * so it loops. Each OnPress message toggles a pause.
 */
using UnityEngine;

public class UIScrollUp : MonoBehaviour
{
	public float speed;
	public float finalY;
	public float size;

	private Vector3 position;
	private float startingY;
	private bool isClicked;

	private void Awake()
	{
		isClicked = false;
		startingY = transform.position.y;
	}

	// Update is called once per frame
	void Update()
	{
		if (isClicked)
		{
			return;
		}

		position = transform.position;
		position.y += Time.deltaTime * speed;
		// With startingY 0, finalY 100 and size 20, the object jumps back to 0 once y passes 120.
		if (position.y - size > finalY)
		{
			position.y = startingY;
		}

		// With a negative speed, dropping below the start wraps the object to the top, so looping
		// works in both directions.
		if (position.y < startingY)
		{
			position.y = finalY + size;
		}
		transform.position = position;
	}

	private void OnPress()
	{
		isClicked = !isClicked;
	}

}
