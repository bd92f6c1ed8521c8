/*
 * Scout offer popup that hides the scout button while it is open and shows it again from
 * EnableButtonAndClose.
 */
using UnityEngine;
using System;

public class UIScoutPopUp : UIPopUp {

	public UIButton scoutButton;
	public UILabel[] acceptLabel;
	public UILabel[] priceLabel;
	public int scoutHC;
	
	public override void Open ()
	{
		base.Open ();
		gameObject.SetActive(true);
		scoutButton.gameObject.SetActive(false);

		// Outside Chinese, the price goes into the centered accept text and the separate price
		// labels are hidden. In Chinese, the accept text and the price labels are filled
		// separately.
		if (LanguageSelector.Instance.Language != SystemLanguage.Chinese) {
			foreach (UILabel l in acceptLabel) {
				l.pivot = UIWidget.Pivot.Center;
				l.transform.localPosition = new Vector3 (-51f, l.transform.localPosition.y, l.transform.localPosition.z);
				l.text = Localization.Localize ("scoutPopupAccept").Replace ("#value", scoutHC.ToString () + " ²");
			}
			foreach (UILabel l in priceLabel) {
				l.gameObject.SetActive (false);
			}
		} else {
			foreach(UILabel l in acceptLabel)
				l.text = Localization.Localize("scoutPopupAccept");
			foreach(UILabel l in priceLabel)
				l.text = scoutHC.ToString() + " ²";
		}
	}
	
	void EnableButtonAndClose ()
	{
		Close();
		scoutButton.gameObject.SetActive(true);
	}
}
