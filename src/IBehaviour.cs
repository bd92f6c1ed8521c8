using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the club buildings' scene behaviours (built structures and the marketing centre): the
/// scene references, the process-waiting flag and the collect steps they share.
/// </summary>
public abstract class IBehaviour : MonoBehaviour
{
	public Camera mainCamera;
	public Camera uiCamera;

	/// <summary>
	/// Icon shown over the building when its process is done; tapping it collects.
	/// </summary>
	public UISprite rewardIcon;
	public UIButtonMessage rewardIconMessage;
	public StructureFeedback feedback;

	/// <summary>
	/// One mesh per level.
	/// </summary>
	public List<GameObject> upgradeMeshes = new List<GameObject>();

	/// <summary>
	/// Construction sites, indexed one ahead of the level.
	/// </summary>
	public List<GameObject> constructionSiteMeshes = new List<GameObject>();
	public List<GameObject> enableOnlyInTraining = new List<GameObject>();
	public GameObject openingSiteMesh;
	public GameObject openingSiteFireworks;
	public List<ParticleSystem> fireworks = new List<ParticleSystem>();

	/// <summary>
	/// HUD targets the collected star and booster fly to.
	/// </summary>
	public Transform starTarget;
	public Transform boosterTarget;

	public UITweener trainingCompletedTween;
	public UITweener rewardReadyTween;

	/// <summary>
	/// True while a collected reward lies on the ground waiting to be picked up.
	/// </summary>
	protected bool droppedReward;

	/// <summary>
	/// True while a cycle or an upgrade runs, until its end is seen.
	/// </summary>
	protected bool waitingProcess;

	/// <summary>
	/// Whether a collected reward still waits to be picked up.
	/// </summary>
	public bool DroppedReward
	{
		get { return droppedReward; }
	}

	protected virtual void Awake()
	{
		if (mainCamera == null)
			mainCamera = Camera.main;
		if (uiCamera == null && rewardIcon != null)
			uiCamera = NGUITools.FindCameraForLayer(rewardIcon.gameObject.layer);
	}

	/// <summary>
	/// Shows the current state whenever the building is enabled.
	/// </summary>
	protected virtual void OnEnable()
	{
		UpdateVisual();
	}

	/// <summary>
	/// Called once a cycle or an upgrade has started: waits for its end and shows it running.
	/// </summary>
	public virtual void StartProgress()
	{
		waitingProcess = true;
		UpdateVisual();
	}

	/// <summary>
	/// Plays the collect of a finished cycle (or upgrade, when isUpgrade is true).
	/// </summary>
	public void Collect(bool isUpgrade)
	{
		waitingProcess = false;
		StartCollectAnimation(isUpgrade);
	}

	/// <summary>
	/// Stops the ready animation of the reward icon.
	/// </summary>
	protected virtual void StartCollectAnimation(bool isUpgrade)
	{
		if (rewardReadyTween != null)
		{
			rewardReadyTween.Reset();
			rewardReadyTween.enabled = false;
		}
	}

	/// <summary>
	/// Shows the building for its state and progress.
	/// </summary>
	protected virtual void UpdateVisual()
	{
	}

	/// <summary>
	/// End of the icon's appearing tween: the ready animation starts.
	/// </summary>
	public void TrainingCompletedFinished()
	{
		if (rewardReadyTween != null)
		{
			rewardReadyTween.enabled = true;
			rewardReadyTween.Play(true);
		}
	}
}
