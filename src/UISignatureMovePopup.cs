using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Signature move picker of the kick-off screen: one card per unlocked move not yet picked for the
/// match. Clicking a card hands the move to the kick-off screen for its clicked slot.
/// </summary>
public class UISignatureMovePopup : UIPopUp
{
	public UIKickOffScreen kickOffScreen;

	/// <summary>
	/// The cards; each one's selection button sends SigMoveCardClicked. Cards beyond the moves are
	/// hidden.
	/// </summary>
	public UISignatureMove[] cards;

	List<SignatureMove> available = new List<SignatureMove>();

	/// <summary>
	/// Shows the unlocked moves that are not picked yet (UIGameData.SelectedSignatureMoves).
	/// </summary>
	public void UpdateAvailableSigMoves()
	{
		available = PlayerData.SignatureMoves.FindAll(m => !UIGameData.SelectedSignatureMoves.Exists(s => s.ID == m.ID));

		for (int i = 0; i < cards.Length; i++)
		{
			if (i < available.Count)
				cards[i].SigMove = available[i];
			else
				cards[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A card was clicked: its move fills the kick-off screen's slot and the picker closes.
	/// </summary>
	void SigMoveCardClicked(GameObject button)
	{
		int index = System.Array.FindIndex(cards, c => c.gameObject == button || c.SelectionButton.gameObject == button);
		if (index < 0 || index >= available.Count)
			return;

		kickOffScreen.SigMoveSelected(available[index]);
		Close();
	}
}
