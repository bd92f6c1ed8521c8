using UnityEngine;
using GameData;

/// <summary>
/// Small booster widget: the grade icon, the talent and grade as text and, optionally, the amount
/// the player owns.
/// </summary>
public class UIBoosterIcon : MonoBehaviour
{
	/// <summary>
	/// Grade icon (brass, silver, gold or diamond booster).
	/// </summary>
	public UISprite sprite;

	/// <summary>
	/// Labels showing the talent and grade, e.g. "POWER S".
	/// </summary>
	public UILabel[] qualityLabel;

	/// <summary>
	/// Labels showing the owned amount; hidden unless asked for.
	/// </summary>
	public UILabel[] amountLabel;

	/// <summary>
	/// Shows the given booster; showAmount also shows how many the player owns.
	/// </summary>
	public void Set(Booster booster, bool showAmount)
	{
		switch (booster.Type)
		{
			case BoosterType.B:
				sprite.spriteName = "harvest_icon_silver_booster";
				break;
			case BoosterType.A:
				sprite.spriteName = "harvest_icon_gold_booster";
				break;
			case BoosterType.S:
				sprite.spriteName = "harvest_icon_diamond_booster";
				break;
			default:
				sprite.spriteName = "harvest_icon_brass_booster";
				break;
		}

		foreach (UILabel label in qualityLabel)
			label.text = booster.QualitiesToString();

		foreach (UILabel label in amountLabel)
		{
			label.gameObject.SetActive(showAmount);
			label.text = booster.Amount.ToString();
		}
	}
}
