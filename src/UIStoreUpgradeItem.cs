/*
 * Store entry for a multi-level upgrade that shows one marker per level and a selection ring over
 * the current level. While the object is active, the Item setter refreshes the markers and
 * switches to the unbuyable view at max level. OnEnable refreshes the markers again. Inventory
 * updates and ResetItem reapply the item through the setter.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStoreUpgradeItem : UIStoreItem
{
    public List<GameObject> availableUpgrades;
    public List<GameObject> purchasedUpgrades;
    public GameObject board;
    public GameObject selectionRing;

    private UpgradableItem upgradableItem = null;

	protected override void Awake()
	{
		base.Awake();
        Inventory.OnItemsUpdated += OnItemsUpdated;
	}

	private void OnDestroy()
	{
		Inventory.OnItemsUpdated -= OnItemsUpdated;
	}

	public override Item Item
	{
		get
		{
            return base.Item;
		}
		set
		{
			if (value == null)
			{
				return;
			}
			base.Item = value;
			upgradableItem = (UpgradableItem)value;

			// Inactive entries skip the refresh here; OnEnable redraws the markers once they are
			// enabled.
			if (!gameObject.activeSelf)
				return;

            SetUpgradeLevel();

			if (upgradableItem.Level == upgradableItem.MaxLevel)
			{
				MakeUnbuyable();
			}
		}
	}

    public UpgradableItem UpgradableItem
    {
        get { return upgradableItem; }
    }

	protected override void OnEnable()
	{
        base.OnEnable();
		SetUpgradeLevel();
    }

    protected void OnPress(bool pressed)
    {
        if(pressed)
        {
            startTouchPos = Input.mousePosition;
        } else {
            // A release counts as a tap only inside a box reaching one twentieth of the screen
            // width from the press point in each direction. This uses integer division, so a
            // 1080-wide screen gives 54 pixels.
            float deadZone = Screen.width / 20;
            Vector2 upPos = Input.mousePosition;
            if( upPos.x > (startTouchPos.x + deadZone) || upPos.x < (startTouchPos.x - deadZone)
                || upPos.y > (startTouchPos.y + deadZone) || upPos.y < (startTouchPos.y - deadZone) )
            {
                return;
            }

            // Clamped so a maxed item stays on the last marker; for example, Level 3 with MaxLevel
            // 3 gives index 2.
            int selectionIndex = Mathf.Min(upgradableItem.Level, upgradableItem.MaxLevel - 1);
            selectionRing.transform.position = purchasedUpgrades[selectionIndex].transform.position;
            selectionRing.SetActive(true);
        }
    }

	private void OnItemsUpdated()
	{
		Item = Item;
    }

    public void UnselectItem()
    {
        selectionRing.SetActive(false);
    }

    public void ResetItem()
    {  
		Item = Item;

        int selectionIndex = Mathf.Min(upgradableItem.Level, upgradableItem.MaxLevel - 1);
        selectionRing.transform.position = purchasedUpgrades[selectionIndex].transform.position;

        if( upgradableItem.Level != upgradableItem.MaxLevel ) {
            foreach(GameObject go in activeObjectsWhenUnbuyable)
                go.SetActive(false);
        } else {
            foreach(GameObject go in objectsToMakeUnbuyable)
                go.SetActive(false);
        }
    }


    private void SetUpgradeLevel()
    {
        // Available markers include the next level. With Level 2, available indexes 0 to 2 show,
        // while purchased markers show only 0 and 1.
        for( int i = 0; i < availableUpgrades.Count; i++)
        {
            availableUpgrades[i].SetActive( i <= upgradableItem.Level );
        }

        for( int i = 0; i < purchasedUpgrades.Count; i++)
        {
            purchasedUpgrades[i].SetActive( i < upgradableItem.Level );
        } 
    }

}
