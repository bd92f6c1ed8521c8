/*
 * Store entry for a rewarded video. The setter writes the reward into every label, using
 * VideoAdHCReward when it is positive and VideoAdSCReward otherwise, each with its own suffix.
 * Watch starts playback and reports a VideoStarted event tagged with the store.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStoreVideoItem : UIStoreItem
{
	public UILabel[] rewardLabel = null;

	public override Item Item
	{
		get
		{
			return item;
		}
		set
		{
			item = value;
			int reward = 0;
			string currency = string.Empty;

			if(ParametersData.VideoAdHCReward > 0)
			{
				reward = ParametersData.VideoAdHCReward;
				currency = " ²";
			}
			else
			{
				reward = ParametersData.VideoAdSCReward;
				currency = " ¹";
			}

			foreach(UILabel lbl in rewardLabel)
				lbl.text = Localization.Localize("cinemaReward").Replace("#value", reward.ToString() + currency);
		}
	}


	private void Watch()
	{
        VideoPlayer.PlayVideo(0);

        Dictionary<string,object> properties = new Dictionary<string, object>();
		properties.Add("VideoStarted", "store");
        AnalyticsManager.VideoStarted(properties);
    }
}
