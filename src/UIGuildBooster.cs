/*
 * Shows one talent booster: a name, a signed amount and a flag background whose colour follows the
 * talent.
 */
using UnityEngine;

public class UIGuildBooster : MonoBehaviour 
{
	# region public members

	public UILabel nameLabel;
	public UIGuildPopUp2 popup;
	public UISprite boosterBackground;
	public UILabel boosterAmountLabel;

	# endregion

	# region Unity methods

	void OnEnable ()
	{

	}
	
	#endregion

	#region public methods

	public void Set(string name, Talent talent, int amount)
	{
		nameLabel.text = name;
		// Positive amounts get a plus sign, so 5 shows as "+5"; zero and negative amounts both
		// show "0".
		boosterAmountLabel.text = amount > 0 ? "+" + amount : "0";

		switch (talent)
		{
			case Talent.Attack:
				boosterBackground.spriteName = "havest_flag_red";
				break;
			case Talent.Defense:
				boosterBackground.spriteName = "havest_flag_blue";
				break;
			case Talent.Technique:
				boosterBackground.spriteName = "havest_flag_yellow";
				break;
			case Talent.Speed:
				boosterBackground.spriteName = "havest_flag_green";
				break;
			// Any other talent leaves the background sprite as it was.
			default:
				break;
		}
	}

	# endregion
}
