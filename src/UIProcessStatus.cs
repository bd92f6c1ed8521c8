/*
 * Base popup for showing a running process: title, progress, booster and speed-up controls, plus
 * the finish time and remaining time. Its Update adds close-by-click: on a left or right mouse
 * press while open, the popup closes if the pointer lies inside any rectangle in
 * screenPositionsToClose.
 */
using System;
using UnityEngine;

public class UIProcessStatus : UIPopUp 
{
    public UILabel[] titleLabel;
    public UISlider progressSlider;
    public UILabel[] progressLabel;

    public UIBoosterIcon boosterIcon;
    public UILabel[] boosterAmountLabel;
    public UILabel[] boosterXLabel;

    public GameObject speedUpButton;
    public UILabel[] speedUpButtonLabel;

    public Color pendingLabelColor = Color.red;
    public Color notPendingLabelColor = Color.white;

    protected System.Text.StringBuilder progressStr = new System.Text.StringBuilder();

    protected Rect[] screenPositionsToClose;

    protected DateTime timeToFinish;
    protected TimeSpan remainderTime;

    protected override void Update()
	{
        base.Update ();
		
		if (IsOpen)
		{
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                // Input.mousePosition is in screen pixels, so these rectangles must use screen
                // coordinates. The loop stops at the first hit so Close runs once.
                foreach (Rect r in screenPositionsToClose)
                {
                    if (r.Contains(Input.mousePosition))
                    {
                        Close();
                        break;
                    }
                }
            }
        }
	}
}
