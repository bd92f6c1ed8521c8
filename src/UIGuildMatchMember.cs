using UnityEngine;

/// <summary>
/// One member row of the guild match tab; UIGuildMatchTab fills every widget.
/// </summary>
public class UIGuildMatchMember : MonoBehaviour
{
	/// <summary>
	/// The member's name (hides Object.name, as the tab reads it as a label).
	/// </summary>
	public new UILabel name;

	/// <summary>
	/// Default avatar, shown when there is no Facebook photo.
	/// </summary>
	public UITexture avatar;

	public UITexture fbPhoto;

	/// <summary>
	/// One icon, slot object and plus icon per booster slot.
	/// </summary>
	public UIBoosterIcon[] boosterIcons;
	public GameObject[] boosterObjects;
	public GameObject[] boosterPlusIcons;

	/// <summary>
	/// Marks the player's own row.
	/// </summary>
	public GameObject playerMarker;

	public GameObject signatureMoveObject;
	public GameObject signatureMovePlusIcon;
	public UISprite signatureMoveSprite;
}
