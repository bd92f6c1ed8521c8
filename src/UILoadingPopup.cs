using UnityEngine;
using System;

/// <summary>
/// Loading cover for the way back to the Club scene. LoadClub shows the cover and loads the
/// scene; the club calls FinishLoading once it is laid out. Listeners pause their input and sound
/// between OnLoadingStarted and OnLoadingFinished. The cover object is kept across scenes.
/// </summary>
public class UILoadingPopup : MonoBehaviour
{
	/// <summary>
	/// Raised when the club starts loading.
	/// </summary>
	public static event Action OnLoadingStarted;

	/// <summary>
	/// Raised when the club is ready.
	/// </summary>
	public static event Action OnLoadingFinished;

	private static UILoadingPopup instance;

	/// <summary>
	/// The cover shown while loading.
	/// </summary>
	public GameObject cover;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		cover.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Shows the cover and loads the Club scene.
	/// </summary>
	public static void LoadClub()
	{
		if (instance != null)
			instance.cover.SetActive(true);

		if (OnLoadingStarted != null)
			OnLoadingStarted();

		Application.LoadLevel("Club");
	}

	/// <summary>
	/// Hides the cover once the club is ready.
	/// </summary>
	public static void FinishLoading()
	{
		if (instance != null)
			instance.cover.SetActive(false);

		if (OnLoadingFinished != null)
			OnLoadingFinished();
	}
}
