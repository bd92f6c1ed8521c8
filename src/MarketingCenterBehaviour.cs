using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Scene behaviour of the marketing centre: shows its level and process, notices when a cycle or
/// upgrade ends and plays the collect.
/// </summary>
public class MarketingCenterBehaviour : IBehaviour
{
	/// <summary>
	/// Raised when a running cycle or upgrade reaches its end.
	/// </summary>
	public static event Action OnProcessFinished;

	/// <summary>
	/// Raised when a collected reward has been taken in.
	/// </summary>
	public static event Action OnRewardCollected;

	public static MarketingCenterBehaviour Instance { get; private set; }

	/// <summary>
	/// The centre's data, linked by ClubController.
	/// </summary>
	public GameData.MarketingCenter marketingCenter;

	/// <summary>
	/// Seconds from the collect until the reward is taken in.
	/// </summary>
	public float collectTime = 1f;

	protected override void Awake()
	{
		Instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	protected override void OnEnable()
	{
		if (marketingCenter == null)
			return;

		waitingProcess = marketingCenter.State == StructureState.Cycle || marketingCenter.State == StructureState.Upgrading;
		base.OnEnable();
	}

	void Update()
	{
		if (marketingCenter == null || !waitingProcess)
			return;

		if (marketingCenter.ProcessProgress >= 1)
		{
			waitingProcess = false;
			UpdateVisual();

			if (OnProcessFinished != null)
				OnProcessFinished();
		}
	}

	/// <summary>
	/// Shows the centre as its data stands.
	/// </summary>
	public void UpdateMCVisual()
	{
		UpdateVisual();
	}

	public override void StartProgress()
	{
		base.StartProgress();

		if (feedback == null)
			return;
		if (marketingCenter.State == StructureState.Cycle)
			feedback.PlayCostFeedback(marketingCenter.CurrMarketingCycle.SoftCurrencyCost, marketingCenter.CurrMarketingCycle.EnergyCost);
		else if (marketingCenter.State == StructureState.Upgrading)
			feedback.PlayCostFeedback(marketingCenter.Levels[marketingCenter.Level].SoftCurrencyCost, 0);
	}

	protected override void UpdateVisual()
	{
		if (marketingCenter == null)
			return;

		float progress = marketingCenter.ProcessProgress;
		bool running = marketingCenter.State == StructureState.Cycle || marketingCenter.State == StructureState.Upgrading;
		bool done = running && progress >= 1;
		int level = marketingCenter.Level;

		if (rewardIcon != null)
		{
			rewardIcon.gameObject.SetActive(done && !droppedReward);
			if (done)
			{
				rewardIcon.spriteName = marketingCenter.State == StructureState.Cycle ? "harvest_icon_booster_ready_2" : "harvest_scissors_idle";
				if (trainingCompletedTween != null)
					trainingCompletedTween.Play(true);
				TrainingCompletedFinished();
			}
		}

		bool building = marketingCenter.State == StructureState.Upgrading && !done;
		for (int i = 0; i < constructionSiteMeshes.Count; i++)
			constructionSiteMeshes[i].SetActive(building && i == level + 1);
		if (openingSiteMesh != null)
			openingSiteMesh.SetActive(marketingCenter.State == StructureState.Upgrading && done);
		if (openingSiteFireworks != null)
			openingSiteFireworks.SetActive(false);

		for (int i = 0; i < upgradeMeshes.Count; i++)
			upgradeMeshes[i].SetActive(i == level);

		bool inCycle = marketingCenter.State == StructureState.Cycle && !done;
		enableOnlyInTraining.ForEach(e => e.SetActive(inCycle));
	}

	/// <summary>
	/// Shows the reward of the finished process (read before the data is marked done) and takes
	/// it in after collectTime.
	/// </summary>
	protected override void StartCollectAnimation(bool isUpgrade)
	{
		base.StartCollectAnimation(isUpgrade);

		droppedReward = true;
		if (rewardIcon != null)
			rewardIcon.gameObject.SetActive(false);
		if (collider != null)
			collider.enabled = false;

		if (isUpgrade)
		{
			if (openingSiteMesh != null)
				openingSiteMesh.SetActive(false);
			if (openingSiteFireworks != null)
				openingSiteFireworks.SetActive(true);
			foreach (ParticleSystem fx in fireworks)
				fx.Play();
		}

		if (feedback != null)
		{
			int xp = isUpgrade ? marketingCenter.Levels[marketingCenter.Level].XPReward : marketingCenter.CurrMarketingCycle.XPReward;
			feedback.PlayRewardFeedback(xp, "harvest_bar_fameIcon");
		}

		StartCoroutine(TakeInReward());
	}

	IEnumerator TakeInReward()
	{
		yield return new WaitForSeconds(collectTime);

		droppedReward = false;
		if (collider != null)
			collider.enabled = true;
		UpdateVisual();

		if (UIClubScreen.Instance != null)
			UIClubScreen.Instance.UpdateHud();

		if (OnRewardCollected != null)
			OnRewardCollected();
	}
}
