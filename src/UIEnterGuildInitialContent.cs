/*
 * Entry page of the guild popup. It sets the title, sends Create to the create/edit popup and Join
 * to the search page. While the Dream Team tutorial is unfinished, Join also moves the tutorial
 * one step on.
 */
using UnityEngine;
using System.Linq;

public class UIEnterGuildInitialContent : UIPopUpContent
{
		public override void Show (params object[] info)
		{
				base.Show ();
		
				(popup as UIEnterGuildPopUp).titleLabel.ToList().ForEach(t => t.text = "Dream Team");
		}
	
		public override void Hide ()
		{
				base.Hide();
		}

		private void CreateButton()
		{
        (popup as UIEnterGuildPopUp).OpenCreateEditPopup();
		}

		private void JoinButton()
		{
        (popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.JoinSearch);

        if (!UIGameData.DreamTeamTutorialCompleted())
        {
            DreamTeamTutorial tutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
            tutorial.NextStep();
        }
    }
}
