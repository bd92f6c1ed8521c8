/*
 * Displays a match's statistics side by side for the player and the opponent. The two setters
 * mirror each other, each writing the same eight values into its own column of labels. Neither
 * depends on the other, so either side can be refreshed alone.
 */
using UnityEngine;

public class UIGuildMatchStats : MonoBehaviour 
{
	public UILabel playerShootsLabel;
	public UILabel playerCornerKicksLabel;
	public UILabel playerFoulLabel;
	public UILabel playerPossessionLabel;
	public UILabel playerPowerLabel;
	public UILabel playerEnduranceLabel;
	public UILabel playerTechniqueLabel;
	public UILabel playerSpeedLabel;

	public UILabel opponentShootsLabel;
	public UILabel opponentCornerKicksLabel;
	public UILabel opponentFoulLabel;
	public UILabel opponentPossessionLabel;
	public UILabel opponentPowerLabel;
	public UILabel opponentEnduranceLabel;
	public UILabel opponentTechniqueLabel;
	public UILabel opponentSpeedLabel;

	public void SetPlayerStats(int shoots, int cornerKicks, int fouls, float possession, int powerVictories, int endurance, int technique, int speed)
	{
		playerShootsLabel.text = shoots.ToString();
		playerCornerKicksLabel.text = cornerKicks.ToString();
		playerFoulLabel.text = fouls.ToString();
		// Possession goes through float-to-string conversion before the percent sign, so 55.5
		// shows as "55.5%", with the decimal separator taken from the current culture.
		playerPossessionLabel.text = possession + "%";
		playerPowerLabel.text = powerVictories.ToString();
		playerEnduranceLabel.text = endurance.ToString();
		playerTechniqueLabel.text = technique.ToString();
		playerSpeedLabel.text = speed.ToString();
	}

	public void SetOpponentStats(int shoots, int cornerKicks, int fouls, float possession, int powerVictories, int endurance, int technique, int speed)
	{
		opponentShootsLabel.text = shoots.ToString();
		opponentCornerKicksLabel.text = cornerKicks.ToString();
		opponentFoulLabel.text = fouls.ToString();
		// Formatted like the player column; the two possession values are shown as given and are
		// not checked to add up to 100.
		opponentPossessionLabel.text = possession + "%";
		opponentPowerLabel.text = powerVictories.ToString();
		opponentEnduranceLabel.text = endurance.ToString();
		opponentTechniqueLabel.text = technique.ToString();
		opponentSpeedLabel.text = speed.ToString();
	}
}
