using UnityEngine;

/// <summary>
/// Fades the alpha of every widget under its object from one value to another over duration
/// seconds; when done it sends callWhenFinished to eventReceiver, if set.
/// </summary>
public class RaltazoTweenAlpha : MonoBehaviour
{
	public float from = 0f;
	public float to = 1f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float delay;
	float time;
	bool playing;

	/// <summary>
	/// Plays the fade from the start.
	/// </summary>
	public void Play()
	{
		Play(0f);
	}

	/// <summary>
	/// Plays the fade from the start after delay seconds.
	/// </summary>
	public void Play(float delay)
	{
		this.delay = delay;
		time = 0f;
		playing = true;
		SetAlpha(from);
	}

	void Update()
	{
		if (!playing)
			return;

		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}

		time += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		SetAlpha(Mathf.Lerp(from, to, t));

		if (t >= 1f)
		{
			playing = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}

	void SetAlpha(float alpha)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
			widget.alpha = alpha;
	}
}
