/*
 * Shows the player's guild crest through CrestCustomizer, applying the current info in Awake and
 * following updates; null info hides the object.
 */
using UnityEngine;

public class PlayerCrestCustomizer : CrestCustomizer
{
	private void Awake()
	{
		OnPlayerGuildInfoUpdated(GuildData.PlayerGuildInfo);
		GuildData.OnPlayerGuildInfoUpdated += OnPlayerGuildInfoUpdated;
	}

	private void OnDestroy()
	{
		GuildData.OnPlayerGuildInfoUpdated -= OnPlayerGuildInfoUpdated;
	}


	private void OnPlayerGuildInfoUpdated(GameData.GuildInfo guildInfo)
	{
		if( guildInfo != null )
		{
			gameObject.SetActive(true);
			SetWithGuildInfo(guildInfo);
		}
		else
			gameObject.SetActive(false);
	}
}
