/*
 * Holds inspector references for a tournament position row and has no behavior.
 */
using UnityEngine;

public class UITournamentPosition : MonoBehaviour {

	public UIGuild uiGuildPrefab;
	public UILabel positionLabel;
	public UISprite positionBackground;
}
