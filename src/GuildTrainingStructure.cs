using UnityEngine;
using GameData;

/// <summary>
/// The guild training ground of the club: shows the player's social training. A tap collects a
/// finished training, otherwise it opens the social training popup (the guild popup without a guild).
/// </summary>
public class GuildTrainingStructure : MonoBehaviour
{
	public enum TrainingState
	{
		IDLE,
		TRAINING,
		READY
	}

	/// <summary>
	/// READY when the player's training has finished, TRAINING while it is joined or running,
	/// IDLE without one.
	/// </summary>
	public TrainingState CurrentState
	{
		get
		{
			BuiltSocialTraining training = PlayerTraining();
			if (training == null)
				return TrainingState.IDLE;
			if (training.Started && training.ProcessProgress >= 1f)
				return TrainingState.READY;
			return TrainingState.TRAINING;
		}
	}

	public void HandleClick()
	{
		BuiltSocialTraining training = PlayerTraining();
		if (CurrentState == TrainingState.READY)
			GuildData.CollectSocialTrainingResult(training, training.getSocialTraining());
		else if (GuildData.BelongsToAGuild)
			UISocialTrainingPopUp.Instance.Open();
		else if (UIClubScreen.Instance != null)
			UIClubScreen.Instance.Guild(true);
	}

	static BuiltSocialTraining PlayerTraining()
	{
		if (GuildData.BuiltSocialTrainings == null)
			return null;
		return GuildData.BuiltSocialTrainings.Find(t => t.HasJoined);
	}
}
