/*
 * Draws the qualification bracket for the selected cup from the number of victories so far. Open
 * first builds a pool of team names that are not in the cup and scatters random picks over the
 * filler labels. It then moves the round marker and hides round labels the player has not reached.
 * Finally it refills each reached round with the player's name in slot 0 and cup teams in the
 * other slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOfflineCupMatches : UIScreen
{
	public UILabel classificatoryLabel;
	public UILabel[] firstRoundTeams;
	public UILabel[] secondRoundTeams;
	public UILabel[] thirdRoundTeams;
	public UILabel[] fourthRoundTeams;
	public UILabel[] lastRoundTeams;
	public UILabel[] randomTeams;

	/// <summary>
	/// Pool of names for filler opponents, created in Awake and rebuilt on every Open.
	/// </summary>
	private List<string> randomNames;
	public Transform[] positions;
	public Transform rounds;


	public UIOfflineCupManager manager;






	void Awake()
	{
		randomNames = new List<string>();
	}

	public override void Open()
	{
		base.Open();

		randomNames.Clear();
		// A team is added only when the inner loop reaches the last cup team without a name match.
		// If the cup has no teams, the inner loop never runs and the pool stays empty.
		for(int i = 0; i < OfflineData.Teams.Count; i++)
		{
			for(int j = 0; j < manager.selectedCup.Teams.Count; j++)
			{
				if(OfflineData.Teams[i].Name == manager.selectedCup.Teams[j].Name)
					break;
				if(j == manager.selectedCup.Teams.Count-1)
					randomNames.Add(OfflineData.Teams[i].Name);
			}
		}
		for(int k = 0; k < randomTeams.Length; k++)
		{
			// Random.Range with ints excludes the upper bound, so every index is valid, and the
			// same name can be drawn for several labels.
			randomTeams[k].text = randomNames[Random.Range(0, randomNames.Count)];
		}
		Debug.Log("Number of victories: " + manager.selectedCup.Victories);
		// positions is indexed directly by Victories, so it needs one entry per possible victory
		// count. With 2 victories the marker goes to positions[2] and the label reads
		// "Classificatory 3/5".
		rounds.position = positions[manager.selectedCup.Victories].position;
		classificatoryLabel.text = "Classificatory " + (manager.selectedCup.Victories+1) + "/5";

		if(randomNames == null)
			Awake ();
		//Permite que apenas um time seja listado caso o player tenha vencido uma vez

		if(manager.selectedCup.Victories < 1)
		{
			for(int i = 0; i < secondRoundTeams.Length; i++)
			{
				secondRoundTeams[i].gameObject.SetActive(false);
			}
		}
		//Permite que apenas 3 times sejam listados caso o player tenha vencido duas vezes
		if(manager.selectedCup.Victories < 2)
		{
			for(int i = 0; i < thirdRoundTeams.Length; i++)
			{
				thirdRoundTeams[i].gameObject.SetActive(false);
			}
		}
		//Permite que apenas 5 times sejam listados caso o player tenha vencido três vezes
		if(manager.selectedCup.Victories < 3)
		{
			for(int i = 0; i < fourthRoundTeams.Length; i++)
			{
				fourthRoundTeams[i].gameObject.SetActive(false);
			}
		}
		// Filler labels from index 10 on belong to later rounds and start hidden. They are shown
		// again below as victories grow.
		for(int i = 10; i < randomTeams.Length; i++)
		{
			randomTeams[i].gameObject.SetActive(false);
		}

		// Each later round offsets the cup team index by one more. Round one uses Teams[i-1],
		// round two Teams[i], round three Teams[i+1], round four Teams[i+2] and the last round
		// Teams[i+3]. For example, slot 1 of the third round shows Teams[2].
		if(manager.selectedCup.Victories == 0)
		{
			for(int i = 0; i < firstRoundTeams.Length; i++)
			{
				if(i ==0)
					firstRoundTeams[i].text = SessionManager.PlayerName;
				else
					firstRoundTeams[i].text = manager.selectedCup.Teams[i-1].Name;
			}
		}
		if(manager.selectedCup.Victories >= 1)
		{
			for(int i = 0; i < secondRoundTeams.Length; i++)
			{
				secondRoundTeams[i].gameObject.SetActive(true);
				if(i ==0)
					secondRoundTeams[i].text = SessionManager.PlayerName;
				else
					secondRoundTeams[i].text = manager.selectedCup.Teams[i].Name;
			}
			// Shows filler labels from index 10 up to the second-to-last. The last one is revealed
			// only at two or more victories.
			for(int i = 10; i < randomTeams.Length-1; i++)
			{
				randomTeams[i].gameObject.SetActive(true);
			}
		}
		if(manager.selectedCup.Victories >= 2)
		{
			for(int i = 0; i < thirdRoundTeams.Length; i++)
			{
				thirdRoundTeams[i].gameObject.SetActive(true);
				if(i ==0)
					thirdRoundTeams[i].text = SessionManager.PlayerName;
				else
					thirdRoundTeams[i].text = manager.selectedCup.Teams[i+1].Name;
			}
			randomTeams[randomTeams.Length-1].gameObject.SetActive(true);
		}
		if(manager.selectedCup.Victories >= 3)
		{
			for(int i = 0; i < fourthRoundTeams.Length; i++)
			{
				fourthRoundTeams[i].gameObject.SetActive(true);
				if(i == 0)
					fourthRoundTeams[i].text = SessionManager.PlayerName;
				else
					fourthRoundTeams[i].text = manager.selectedCup.Teams[i + 2].Name;
			}
		}
		if(manager.selectedCup.Victories >= 4)
		{
			for(int i = 0; i < lastRoundTeams.Length; i++)
			{
				lastRoundTeams[i].gameObject.SetActive(true);
				if(i == 0)
					lastRoundTeams[i].text = SessionManager.PlayerName;
				else
					lastRoundTeams[i].text = manager.selectedCup.Teams[i + 3].Name;
			}
		}
	}
}
