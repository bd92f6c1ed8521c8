/*
 * Plays the tutorial story as a chain of clips on this object's Animation, indexed by
 * currentAnimation. Each clip schedules EndedAnimation for the end of its length, and once that
 * marks the clip done, a mouse release calls NextAnimation. NextAnimation may switch the visible
 * scene and shows the speech bubble from the matching StoryText. At index 1 the story opens a
 * stats pop-up and waits for it to close. At 4, 10 and 11 it hands control to MatchTutorial, which
 * brings it back through Resume. Finishing the last clip raises UIGameData.CurrentTutorial and
 * loads the club.
 */
using UnityEngine;

public class StorySequence : MonoBehaviour
{
    public MatchTutorial matchTutorial;
    public GameObject[] scenes;
    public UIWidget[] widgetsToForceUpdate;
    public string[] clipNames;
    public GameObject[] storyTexts;

    public GameObject tutorialTalk;
    public GameObject uiStatsPrefab;
    private UIStatsPopUp statsPopUp;
    public UILabel tutorialTalkText;
    public UISprite tutorialTalkSprite;
    public UILabel tutorialSpeakerText;

    private string[] avatarSprites = {  "tutorial_speakerRonaldinho", "tutorial_speakerCoach", "tutorial_speakerManager" };
    private string[] speakerNames = { "Ronaldinho", "tutorialCoachName", "tutorialManagerName" };
    /// <summary>
    /// Speaker shown in the bubble, or -1 before the first line. The bubble's intro animation
    /// replays only when the speaker changes.
    /// </summary>
    private int currentSpeaker = -1;
    
    private int currentAnimation = 0;
    private int currentScene = 0;
    /// <summary>
    /// Set when a clip's timer runs out. Clicks advance only while it is true, and NextAnimation
    /// clears it for each new clip.
    /// </summary>
    private bool endedAnimation = false;
    /// <summary>
    /// Lets index 9 show the next text once before the clip advances.
    /// </summary>
    private bool coachSpoke = false;

    /// <summary>
    /// Indexed by the clip being left: true hides the current scene and shows the next one. It
    /// needs at least clipNames.Length - 1 entries.
    /// </summary>
    private bool[] switchScene = new bool[] { true, true, false, true, true, false, false, false, true, false, true, true, false, false, false };

    public UIPanel panel;
    private void Start()
    {
        // The loop starts at 1, so scene 0 keeps its editor state and every other scene is hidden.
        for (int i = 1; i < scenes.Length; ++i)
        {
            scenes[i].SetActive(false);
        }
        tutorialTalk.animation.Stop();
        tutorialTalk.SetActive(false);


        animation.Play();
        // Uses the default clip's length. EndedAnimation at index 0 then advances without a click.
        Invoke("EndedAnimation", animation.clip.length);
    }

    private void Update()
    {
        if (animation.isPlaying)
        {
            // Marks enabled widgets as changed while a clip plays, so NGUI redraws values that the
            // clip animates.
            foreach (UIWidget widgetToForceUpdate in widgetsToForceUpdate)
            {
                if (widgetToForceUpdate.enabled)
                {
                    widgetToForceUpdate.MarkAsChangedLite();
                }
            }
        }

        // A click counts only after the bubble animation and the clip timer have both finished.
        if (tutorialTalk.animation.isPlaying == false && Input.GetMouseButtonUp(0) && endedAnimation)
        {
            if (currentAnimation == 1)
            {
                GameObject uiStats = (GameObject)Instantiate(uiStatsPrefab);
                uiStats.layer = LayerMask.NameToLayer("UI");
                uiStats.transform.parent = matchTutorial.transform.parent;
                uiStats.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                uiStats.transform.localPosition = new Vector3(0, 0, 0);
                statsPopUp = uiStats.GetComponent<UIStatsPopUp>();
                statsPopUp.canHide = false;
                statsPopUp.enableNameInput = true;

                statsPopUp.Open();

                statsPopUp.tabBar.OpenTab("Visual", 0);

                // Hides tabs 0, 1 and 3, and below that the close button and header titles,
                // leaving tab 2's button visible.
                statsPopUp.tabBar.tabs[0].button.gameObject.SetActive(false);
                statsPopUp.tabBar.tabs[1].button.gameObject.SetActive(false);
                statsPopUp.tabBar.tabs[3].button.gameObject.SetActive(false);
                
                uiStats.transform.FindChild("Panel/TopLeft/Tween_btClose").gameObject.SetActive(false);
                uiStats.transform.FindChild("Panel/Top/Tween_header/TitleLabel").gameObject.SetActive(false);
                uiStats.transform.FindChild("Panel/Top/Tween_header/TitleLabel_stroke").gameObject.SetActive(false);
                uiStats.transform.FindChild("Panel/Top/TabBar/Tween_tab3").gameObject.SetActive(false);
                
                // This object stays inactive until the pop-up's close event reaches
                // HandleStatsPopUpOnPopUpClosed, which calls Resume.
                gameObject.SetActive(false);

                UIPopUp.OnPopUpClosed += HandleStatsPopUpOnPopUpClosed;
            }
            else
                if (currentAnimation == 4 || currentAnimation == 10 || currentAnimation == 11)
                {
                    // Any pending clip timer is cancelled before control goes back to the match.
                    CancelInvoke("EndedAnimation");
                    matchTutorial.gameObject.SetActive(true);
                    gameObject.SetActive(false);

                    // At 4 the match continues its current step. At 10 and 11 it also advances.
                    if (currentAnimation != 4)
                        matchTutorial.nextTutorialStep();
                }
            else
            {
                NextAnimation();
            }
        }
    }

    private void NextAnimation()
    {
        // On the first pass at index 9, shows the text meant for index 10 without playing a clip,
        // then returns. The next click proceeds normally.
        if (currentAnimation == 9 && coachSpoke == false)
        {
            coachSpoke = true;

            StoryText storyText = storyTexts[currentAnimation + 1].GetComponent<StoryText>();
            if (storyText.text != string.Empty)
            {
                tutorialTalk.SetActive(true);
                if (currentSpeaker == -1 || currentSpeaker != storyText.speaker)
                {
                    tutorialTalk.animation.Rewind();
                    tutorialTalk.animation.Play();

                    currentSpeaker = storyText.speaker;
                }

                tutorialTalkText.text = Localization.Localize(storyText.text);
                tutorialSpeakerText.text = Localization.Localize(speakerNames[storyText.speaker]);
                tutorialTalkSprite.spriteName = avatarSprites[storyText.speaker];
            }
            return;
        }

        // On the last clip with CurrentTutorial at -1, a click raises it to 0 and loads the club.
        if ((currentAnimation + 1) == clipNames.Length && UIGameData.CurrentTutorial == -1)
        {
            UIGameData.CurrentTutorial++;
            UILoadingPopup.LoadClub();
            return;
        }

        if (currentAnimation < clipNames.Length - 1)
        {
            if (switchScene[currentAnimation])
            {
                scenes[currentScene].SetActive(false);
                // The pre-increment hides the current scene and shows the next one.
                scenes[++currentScene].SetActive(true);
            }

            endedAnimation = false;
            // The index is raised inside the call, so both the clip played and the timer length
            // belong to the new index.
            animation.Play(clipNames[++currentAnimation]);
            
            CancelInvoke("EndedAnimation");
            Invoke("EndedAnimation", animation[clipNames[currentAnimation]].length);
        }
        else
        {
            // Already at the last clip, so nothing further is scheduled.
            CancelInvoke("EndedAnimation");
        }

        StoryText storyText2 = storyTexts[currentAnimation].GetComponent<StoryText>();
        
        // At index 10 the bubble is hidden, because its text was already shown at index 9.
        if (storyText2.text != string.Empty && currentAnimation != 10)
        {
            tutorialTalk.SetActive(true);
            if (currentSpeaker == -1 || currentSpeaker != storyText2.speaker)
            {
                tutorialTalk.animation.Rewind();
                tutorialTalk.animation.Play();

                currentSpeaker = storyText2.speaker;
            }

            tutorialTalkText.text = Localization.Localize(storyText2.text);
            tutorialSpeakerText.text = Localization.Localize(speakerNames[storyText2.speaker]);
            tutorialTalkSprite.spriteName = avatarSprites[storyText2.speaker];
        }
        else
        {
            tutorialTalk.SetActive(false);
        }
    }

    private void EndedAnimation()
    {
        // A timer that fires after the clip was already marked done is ignored.
        if (endedAnimation)
        {
            return;
        }
        
        // Index 0 advances by itself, index 10 returns to the match and advances it, and the last
        // index ends the tutorial. Any other index waits for a click.
        if(currentAnimation == 0)
        {
            NextAnimation();
        }
        else
        if (currentAnimation == 10)
        {
            matchTutorial.gameObject.SetActive(true);
            gameObject.SetActive(false);
            matchTutorial.nextTutorialStep();
        }
        else
            if (currentAnimation == clipNames.Length - 1)
            {
                UIGameData.CurrentTutorial++;
                UILoadingPopup.LoadClub();
                Debug.Log("Ended tutorial match");
                TutorialManager.Instance.EndMatchTutorial();
            }
        else
        {
            endedAnimation = true;
        }
    }

    void HandleStatsPopUpOnPopUpClosed(UIPopUp obj)
    {
        // When any other pop-up closes, the subscription stays in place.
        if (obj.GetType() == typeof(UIStatsPopUp))
            Resume();
    }


    public void Resume()
    {
        // Removing a handler that was never added does nothing in C#, so MatchTutorial can call
        // Resume as well.
        UIPopUp.OnPopUpClosed -= HandleStatsPopUpOnPopUpClosed;
        
        gameObject.SetActive(true);
        // All scenes are hidden here. NextAnimation shows the next scene only when switchScene is
        // true for the index being left.
        for (int i = 0; i < scenes.Length; ++i)
            scenes[i].SetActive(false);
        
        tutorialTalk.SetActive(false);
        
        NextAnimation();
    }
}
