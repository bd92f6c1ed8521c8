using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Social training popup of the guild training ground: one training of the list at a time, with its
/// costs, reward and members. The player joins it (it starts once enough members joined) and
/// collects the boosters when it is done.
/// </summary>
public class UISocialTrainingPopUp : UIPopUp
{
	private static UISocialTrainingPopUp instance;

	public static UISocialTrainingPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UISocialTrainingPopUp)FindObjectOfType(typeof(UISocialTrainingPopUp));
			return instance;
		}
	}

	public UILabel[] descriptionLabel;
	public UILabel[] costLabel;
	public UILabel[] rewardLabel;
	public UILabel[] membersLabel;
	public GameObject joinButton;
	public GameObject collectButton;

	private int selected;

	protected override void Awake()
	{
		instance = this;
		GuildData.OnBuiltSocialTrainingsUpdated += OnBuiltSocialTrainingsUpdated;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
		GuildData.OnBuiltSocialTrainingsUpdated -= OnBuiltSocialTrainingsUpdated;
	}

	/// <summary>
	/// The training shown: the one the player joined, else the first of the list.
	/// </summary>
	public SocialTraining Selected
	{
		get
		{
			List<SocialTraining> list = ParametersData.SocialTrainings;
			return list == null || list.Count == 0 ? null : list[selected % list.Count];
		}
	}

	public override void Open()
	{
		base.Open();
		selected = 0;
		if (ParametersData.SocialTrainings != null)
		{
			int joined = ParametersData.SocialTrainings.FindIndex(s => s.BuiltSocialTraining != null && s.BuiltSocialTraining.HasJoined);
			if (joined >= 0)
				selected = joined;
		}
		Refresh();
		GuildData.RefreshSocialTrainings();
	}

	void OnBuiltSocialTrainingsUpdated(List<BuiltSocialTraining> list)
	{
		if (IsOpen)
			Refresh();
	}

	/// <summary>
	/// Shows the selected training: join while the player is not in it (and has the fame), collect
	/// when the player's run is done.
	/// </summary>
	void Refresh()
	{
		SocialTraining training = Selected;
		if (training == null)
			return;

		BuiltSocialTraining built = training.BuiltSocialTraining;
		bool joined = built != null && built.HasJoined;
		int members = built == null ? 0 : built.Members.Count;

		foreach (UILabel label in descriptionLabel)
			label.text = training.Description;
		foreach (UILabel label in costLabel)
			label.text = training.SoftCurrencyCost + " ¹  " + training.EnergyCost;
		foreach (UILabel label in rewardLabel)
			label.text = training.BoosterRewardAmount + " x " + training.BoosterReward.QualitiesToString();
		foreach (UILabel label in membersLabel)
			label.text = members + "/" + training.RequiredMembers;

		joinButton.SetActive(!joined && PlayerData.Fame >= training.RequiredFame);
		collectButton.SetActive(joined && built.Started && built.ProcessProgress >= 1f);
	}

	void NextButton()
	{
		selected++;
		Refresh();
	}

	/// <summary>
	/// Joins (or starts) the training; what the player lacks is offered in the upsell popup.
	/// </summary>
	void JoinButton()
	{
		SocialTraining training = Selected;
		List<ActionPendency> pending = GuildData.JoinSocialTrainingPending(training);
		if (pending.Count > 0)
		{
			UIUpSellPopUp.Instance.SetAndOpen(0, Mathf.Max(0, training.SoftCurrencyCost - PlayerData.SoftCurrency), 0, null, Mathf.Max(0, training.EnergyCost - PlayerData.Energy));
			return;
		}
		GuildData.JoinSocialTraining(training);
		Refresh();
	}

	void CollectButton()
	{
		SocialTraining training = Selected;
		GuildData.CollectSocialTrainingResult(training.BuiltSocialTraining, training);
		Refresh();
	}
}
