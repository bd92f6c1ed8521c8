/*
 * Shows the player's guild crest on a texture shield, applying the current info in Awake and
 * following updates, and hides the object when there is no info or no guild.
 */
using UnityEngine;

public class GuildShieldBuilder : TextureShieldBuilder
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

	private void OnEnable()
	{
		if( !GuildData.BelongsToAGuild )
			gameObject.SetActive(false);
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

		// Runs after the info branch, so an object given info still ends hidden while
		// BelongsToAGuild is false.
		if( !GuildData.BelongsToAGuild )
			gameObject.SetActive(false);
	}
}
