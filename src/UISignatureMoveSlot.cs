/*
 * Displays one signature-move slot as empty, locked or holding a move's icon. The two setters both
 * write the sprite and label, so the last one assigned wins.
 */
using UnityEngine;

public class UISignatureMoveSlot : MonoBehaviour 
{
	public UIKickOffScreen kickOffScreen;
	public UIButton SelectionButton;
	public UISprite sigMoveSprite;
	public UILabel descriptionLabel;
	public UILabel emptyLabel;
	public UISprite warningSprite;

	private GameData.SignatureMove sigMove;
	private bool isLocked;

	public GameData.SignatureMove SigMove
    {
		get { return sigMove; }
		set 
		{ 
			sigMove = value; 

			// A null move shows the empty look even when the slot is locked.
			if (sigMove == null)
			{
				emptyLabel.text = "EMPTY";
				sigMoveSprite.spriteName = "prematch_signaturemoves_slot_empty";
			}
			else if (this.IsLocked)
			{
				emptyLabel.text = "";
				sigMoveSprite.spriteName = "prematch_signaturemoves_slot_locked";
			}
			else
			{
				sigMoveSprite.spriteName = sigMove.IconName;
				emptyLabel.text = "";
			}
		}
	}

	public bool IsLocked
    {
		get{return isLocked;}
		set 
		{ 
			// Resets the sprite and label to locked or empty without regard to the current move,
			// so setting it after SigMove replaces the move's icon.
			isLocked = value;
			sigMoveSprite.spriteName = isLocked ? "prematch_signaturemoves_slot_locked":"prematch_signaturemoves_slot_empty";
			emptyLabel.text = isLocked ? "":"EMPTY";
		}
	}

	void OnEnable()
	{
		// The collider follows the lock state only when the slot is enabled; changing IsLocked
		// while active leaves it as it was.
		collider.enabled = !isLocked;
	}

	void OnClick()
    {
	}
}
