using UnityEngine;

/// <summary>
/// Draggable signature move card: follows the pointer while pressed and is hidden until a move is
/// assigned.
/// </summary>
public class UISignatureMove : MonoBehaviour 
{
	public Camera nguiCam;
	public UIKickOffScreen kickOffScreen;
	
	public UIButton SelectionButton;
	public UISprite sigMoveSprite;
	public UILabel descriptionLabel;
	public UILabel emptyLabel;

	GameData.SignatureMove sigMove;
	Vector3 offset;
	Vector3 screenPoint;
	Vector2 threshold = new Vector2(0.2f, 0.2f);

	public GameData.SignatureMove SigMove  
	{
		get { return sigMove; }
		set 
		{ 
			sigMove = value; 
			SelectionButton.isEnabled = (sigMove != null);
			if (sigMove != null)
				sigMoveSprite.spriteName = sigMove.IconName;

			this.gameObject.SetActive(true);
		}
	}


	void Awake()
	{
		SelectionButton.isEnabled = true;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// On press, remember the pointer-to-object offset so the card does not jump to the cursor
	/// while dragging.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			//convert to world before we drag, we don't want to change the parent
			Vector3 worldPos = this.transform.position;
			
			//get this scene camera unproject mouse pos to get point (x, y, z pos)
			screenPoint = nguiCam.WorldToScreenPoint(worldPos);
			
			//mouse pos which is climb(x-y), sets as z = screenpoint.z --> is in east west space get object position (flat on x-y )
			//Unproject what ever the camera sees based off shere the mouse point is  - adjusts object to fit with screen magic
			offset = worldPos - nguiCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
			
		}
		else 
		{
			if(!DraggedToEmptySlot())
				return;
			
			descriptionLabel.text = "";
		}
	}
	
	/// <summary>
	/// Keeps the screen depth captured on press so the card moves in a plane parallel to the
	/// camera.
	/// </summary>
	void OnDrag()
	{
		Vector3 mousePoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		Vector3 worldPoint = nguiCam.ScreenToWorldPoint(mousePoint) + offset;
		this.transform.position = worldPoint;
	}

	bool DraggedToEmptySlot()
	{
		return false;
	}
}
