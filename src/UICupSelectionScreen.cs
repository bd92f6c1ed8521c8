/*
 * Fills six cup buttons with cup names and unlocks those whose index falls within the available
 * cups. A button press reaches CupSelected, which hands the cup to the manager only when the
 * pressed button is the newest available cup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICupSelectionButton: MonoBehaviour
{
	public UILabel cupName;
	public UISprite locked;
	public UIButton button;
	public int selectedCup = 0;
}

public class UICupSelectionScreen : UIScreen
{
	public List<UICupSelectionButton> cupButtons;
	public UIOfflineCupManager manager;


	public override void Open()
	{
		base.Open();
		Debug.Log("Copas: " + OfflineData.Cups.Count);
		// Indexes the first six entries of cupButtons and OfflineData.Cups, so both lists need at
		// least six items. Buttons past AvailableCups.Count are left in whatever locked state the
		// scene gives them.
		for(int i = 0; i < 6; i++)
		{
			cupButtons[i].cupName.text = OfflineData.Cups[i].Name;
			if(i < OfflineData.AvailableCups.Count)
			{
				cupButtons[i].button.enabled = true;
				cupButtons[i].GetComponent<UIButtonMessage>().enabled = true;
				cupButtons[i].locked.gameObject.SetActive(false);
			}
		}
	}

	public void CupSelected(GameObject sender)
	{
		int position = sender.GetComponent<UICupSelectionButton>().selectedCup;

		// Only the last available cup is accepted. With three available cups only position 2
		// proceeds, and pressing buttons 0 or 1 does nothing.
		if(position == OfflineData.AvailableCups.Count - 1)
		{
			manager.SelectCup(OfflineData.AvailableCups[position]);
		}
	}

	private void BackToClub()
	{
		Application.LoadLevel("Club");
	}
}
