/*
 * Scrolls a credits roll upward while the tab is open and pauses it while the roll is pressed.
 * Start scales the designer speed and heights by the tab's world y-scale so they fit the screen.
 * When the roll passes the end height, it jumps back to the hide height and keeps looping.
 */
using UnityEngine;

public class UICreditsTab : UITab  
{
	public Transform roll;
	public NGUIEventsNotifier notifier;

	public float rollSpeed;
	public float rollBeginY;
	public float rollHideBeginY;
	public float rollEndY;

	private float realRollSpeed;
	private float realRollBeginY;
	private float realRollHideBeginY;
	private float realRollEndY;

	private bool pressed = false;

	void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so the handler lives exactly as long as
		// this component.
		notifier.OnPressed += OnPressed;
	}

	void Start()
	{
		// Example: lossyScale.y 0.5 and rollSpeed 200 give 100 world units per second. The heights
		// are compared with roll.position, so they are world y values.
		float screenRatio = transform.lossyScale.y;
		realRollSpeed = rollSpeed * screenRatio;
		realRollBeginY = rollBeginY * screenRatio;
		realRollHideBeginY = rollHideBeginY * screenRatio;
		realRollEndY = rollEndY * screenRatio;
	}

	void OnDestroy()
	{
		notifier.OnPressed -= OnPressed;
	}

	public override void Open()
	{
		base.Open();
        
        roll.gameObject.SetActive(true);
		SetRollHeight(realRollBeginY);
	}

	public override void Close()
	{
		base.Close();

		roll.gameObject.SetActive(false);
	}

	void Update()
	{
		if (pressed)
		{
			return;
		}

		roll.Translate(Vector3.up * realRollSpeed * Time.deltaTime);

		// After the first pass, the loop restarts from the hide height rather than the begin
		// height, which is used only when the tab opens.
		if (roll.position.y > realRollEndY)
		{
			SetRollHeight(realRollHideBeginY);
		}
	}

	private void SetRollHeight(float height)
	{
		Vector3 newPosition = roll.position;
		newPosition.y = height;
		roll.position = newPosition;
	}

	private void OnPressed(bool pressed)
	{
		this.pressed = pressed;
	}
}
