/*
 * Keeps a texture shield showing the player's avatar pattern and colours, applying them on enable
 * and on every avatar update.
 */
using UnityEngine;

public class ClubShieldBuilder : TextureShieldBuilder
{
	private void Awake()
	{
		PlayerData.OnAvatarUpdated += OnAvatarUpdated;
	}

	private void OnDestroy()
	{
		PlayerData.OnAvatarUpdated -= OnAvatarUpdated;
	}

	private void OnEnable()
	{
		OnAvatarUpdated();
	}

	private void OnAvatarUpdated()
	{
		SetWithAvatarInfo(PlayerData.Avatar);
	}
}
