/*
 * Cycles the UISprite on the same object between two sprite names, switching each time more than
 * animationTime seconds have passed.
 */
using UnityEngine;

public class AnimatedHand : MonoBehaviour
{
	UISprite uiSprite;
	string[] spriteNames = 
	{
		"tutorial_hand1",
		"tutorial_hand2",
	};

	int currentSprite = 1;
	float elapsedTime = 0f;
	public float animationTime = 0.5f;

	// Use this for initialization
	void Start ()
	{
		uiSprite = GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (uiSprite == null)
		{
			Debug.Log("uiSprite should not be null");
			return;
		}

		elapsedTime += Time.deltaTime;

		if (elapsedTime > animationTime)
		{
			// Keeping the leftover time holds the switch rate steady despite uneven frame times.
			elapsedTime -= animationTime;

			currentSprite = 1 - currentSprite;
			uiSprite.spriteName = spriteNames[currentSprite];
		}
	}
}
