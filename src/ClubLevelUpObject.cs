using UnityEngine;

/// <summary>
/// The club level-up cut-scene: ConfigureScene shows the scenery of the club's new level and
/// PlayIntroAnimation plays the intro.
/// </summary>
public class ClubLevelUpObject : MonoBehaviour
{
	public static ClubLevelUpObject Instance { get; private set; }

	/// <summary>
	/// Scenery per club level; the one of the current level is shown.
	/// </summary>
	public GameObject[] levelObjects = new GameObject[0];

	/// <summary>
	/// The intro; this object's animation when not set.
	/// </summary>
	public Animation introAnimation;

	void Awake()
	{
		Instance = this;
		if (introAnimation == null)
			introAnimation = animation;
	}

	public void ConfigureScene()
	{
		for (int i = 0; i < levelObjects.Length; i++)
			levelObjects[i].SetActive(i == ClubData.Level);
	}

	public void PlayIntroAnimation()
	{
		if (introAnimation != null)
		{
			introAnimation.Rewind();
			introAnimation.Play();
		}
	}
}
