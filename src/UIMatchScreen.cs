/*
 * Runs the in-match interface. For each match event it shows the description and a minimap zone,
 * offers two talent buttons and optional boosters under a countdown, and reports the choice to
 * MatchData; afterwards it animates the talent-point comparison, result feedback, goals and the
 * match-clock transition. Control arrives through events: FieldViewer3DInGame.OnSceneCreated
 * starts NewEvent, whose ShowTalentButtons coroutine opens talent selection. Button callbacks or
 * the Update countdown then lead through TalentSelected to TakeAction, which calls
 * MatchData.SelectAction. MatchData.OnEventFinished runs the comparison using the booster that
 * TakeAction stored, while the private uiState gates the countdown and a static Instance lets the
 * static goal methods reach the live screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameData;
using UnityEngine;

public class UIMatchScreen : UIScreen
{
    /// <summary>
    /// One side's talent button, with its booster buttons and the labels and sprites that animate
    /// with it. The screen holds two of these, talentA and talentB, and points
    /// talentButtonsSelected at whichever side was picked.
    /// </summary>
    [Serializable]
    public class Buttons
    {
        public GameObject root;
        public UIButton talent;
        public List<UIButton> boosters;
        public UILabel[] talentLabel;
        public UILabel[] amountLabel;
        public UILabel[] passLabel;
        public UISprite talentSprite;
        public UISprite bgSprite;

        /// <summary>
        /// Sends a Play message with argument true to every talent and amount label and to the
        /// talent sprite. DontRequireReceiver means an object with no matching handler is passed
        /// over without error. passLabel and bgSprite are not animated here.
        /// </summary>
        public void PlayButtonAnimation()
        {
            foreach (UILabel label in talentLabel)
            {
                label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
            }

            foreach (UILabel label in amountLabel)
            {
                label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
            }

            talentSprite.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Undoes PlayButtonAnimation by sending Reset to the same objects, then forces alpha back
        /// to 1 so they are fully visible whatever state the tweens left them in. ShowTalentButtons
        /// calls this on both sides for each event.
        /// </summary>
        public void ResetButtonAnimation()
        {
            foreach (UILabel label in talentLabel)
            {
                label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
                label.alpha = 1;
            }

            foreach (UILabel label in amountLabel)
            {
                label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
                label.alpha = 1;
            }

            talentSprite.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
            talentSprite.alpha = 1;
        }

        /// <summary>
        /// GetComponentsInChildren includes the booster's own transform, so the button itself and
        /// every descendant receive Play. The talent button's labels and sprite then animate as
        /// well.
        /// </summary>
        public void PlayBoosterAnimation(UIButton booster)
        {
            foreach (Transform t in booster.GetComponentsInChildren<Transform>())
            {
                t.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
            }

            this.PlayButtonAnimation();
        }

        /// <summary>
        /// Resets every booster button tree on this side, not only the one used. NewEvent calls it
        /// on the previously selected side before the next event starts.
        /// </summary>
        public void ResetBoosterAnimations()
        {
            foreach (UIButton booster in this.boosters)
            {
                foreach (Transform t in booster.GetComponentsInChildren<Transform>())
                {
                    t.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Five field-zone sprites, ordered from the player's goal (def2) to the rival's goal (off2) as
    /// mapped in NewEvent. Unselected zones alternate fieldColorA and fieldColorB; the event's zone
    /// gets selectedColor and the ball is moved onto it.
    /// </summary>
    [Serializable]
    public class Minimap
    {       
        public GameObject parent;
        public Color fieldColorA;
        public Color fieldColorB;
        public Color selectedColor;
        public UISprite ball;
        public UISprite def2;
        public UISprite def1;
        public UISprite neutral;
        public UISprite off1;
        public UISprite off2;
    }

    /// <summary>
    /// Widgets and timings for the player-versus-rival talent-point display shown after each
    /// choice. The float times are target durations in seconds. Awake rescales the intro,
    /// player1Win and player2Win clips to them, and OnEventFinished sums them to schedule the
    /// count-up, the win clip and the fade-out.
    /// </summary>
    [Serializable]
    public class TalentPointsComparison
    {
        public Animation animation;
        public GameObject playerPoints;
        public GameObject playerPointsStroke;
        public GameObject rivalPoints;
        public GameObject rivalPointsStroke;
        public GameObject cross;
        public float introTime = 0.5f;
        public float increaseTime = 0.5f;
        public float winTime = 0.5f;
        public float timeToStartFadeOut = 0.3f;
    }

    /// <summary>
    /// Pairs an event result with the animation OnReaction plays for it. time is the desired
    /// on-screen duration in seconds, which Awake turns into a playback speed.
    /// </summary>
    [Serializable]
    public class ResultFeedback
    {
        public MatchEventResult result;
        public Animation animation;
        public float time = 2;
    }
    
    /// <summary>
    /// Step of the per-event flow. Only SelectTalent and SelectBooster let Update run the
    /// countdown; TakeAction sets TalentComparison and OnMatchFinished sets Waiting, and both stop
    /// it.
    /// </summary>
    private enum UIState
    {
        None,
        Description,
        SelectTalent,
        SelectBooster,
        TalentComparison,
        Waiting
    }

    /// <summary>
    /// Update fills this from 1 down to 0 as the choice time runs out. Its parent object is the
    /// whole clock, which is shown and hidden as a unit.
    /// </summary>
    public UISprite clockSlider;
    public UILabel[] clockLabel;

    /// <summary>
    /// When set, ShowTalentButtons leaves the clock hidden, but Update still counts down and picks
    /// for the player when time runs out.
    /// </summary>
    public bool hideClock;

    public GameObject common;
    public GameObject header;

    public UILabel[] playerScoreLabel;
    public UILabel[] opponentScoreLabel;
    public UILabel[] eventTimeLabel;
    public UILabel[] eventDescLabel;

    public Animation eventAnimation;
    /// <summary>
    /// Desired length in seconds of the event-description clip. Awake scales eventAnimation's speed
    /// so the clip lasts this long, and ShowTalentButtons waits for the clip to end.
    /// </summary>
    public float descriptionTime = 1.5f;

    public UILabel[] playerTeam;
    public UILabel[] opponentTeam;

    public Buttons talentA;
    public Buttons talentB;
    /// <summary>
    /// Seconds the player has to choose in each event; outside tutorials, currEventTime restarts
    /// from this value.
    /// </summary>
    public float eventTime;

    /// <summary>
    /// Floating "+N" labels that ShowBoosterPlusLabel moves onto a used booster button; they are
    /// hidden again at each new event.
    /// </summary>
    public UILabel[] boosterPlusLabel;

    public RaltazoTweenAlpha fadeIn;
    public RaltazoTweenAlpha fadeOut;
    /// <summary>
    /// Total length in seconds of the clock transition in Fade. fadeIn and fadeOut each get half of
    /// it, and the minute labels' scale and colour tweens get all of it.
    /// </summary>
    public float fadeTime = 1.0f;

    public Minimap minimap;
    public TalentPointsComparison tpComparison;

    public List<ResultFeedback> resultFeedbacks;

    public Animation matchActionLeft;
    public Animation matchActionRight;
    /// <summary>
    /// Action animation of the chosen side, left for TalentA and right for TalentB, set by
    /// TalentSelected. The button handlers and the timeout play their feedback clips on it.
    /// </summary>
    private Animation selectedAnimation;

    public Animation playerGoalAnimation;
    public Animation rivalGoalAnimation;

    public Color attackSpriteColor;
    public Color defenseSpriteColor;
    public Color techSpriteColor;
    public Color speedSpriteColor;

    /// <summary>
    /// Sprites and labels that SetTalentButton tints with the colour of the talent behind button A
    /// or B.
    /// </summary>
    public List<UISprite> coloredSpritesA;
    public List<UISprite> coloredSpritesB;

    public Color attackFontColor;
    public Color defenseFontColor;
    public Color techFontColor;
    public Color speedFontColor;

    public List<UILabel> coloredFontsA;
    public List<UILabel> coloredFontsB;

    private UIState uiState = UIState.None;
    /// <summary>
    /// Talent of the option being chosen, set by TalentSelected or OnTalentPressUp; TakeAction
    /// passes this field, not its own argument, to MatchData.SelectAction.
    /// </summary>
    private Talent talentSelected;
    private Buttons talentButtonsSelected;
    /// <summary>
    /// Boosters for talentSelected, sorted by Type so that index i matches booster button i and the
    /// clip name from GetBoosterAnimation(i).
    /// </summary>
    private List<Booster> boosters;
    /// <summary>
    /// Seconds left to choose, counted down in Update.
    /// </summary>
    private float currEventTime;
    private Dictionary<int, string[]> matchTimers;
    /// <summary>
    /// True from the first release of a talent button whose talent has boosters available until the
    /// next TakeAction; a second release then commits without a booster.
    /// </summary>
    private bool isTalentSelected = false;
    /// <summary>
    /// Booster passed to the last TakeAction, or null. OnEventFinished reads it to decide whether
    /// to count up the player's points.
    /// </summary>
    private Booster boosterUsed = null;

    /// <summary>
    /// Raised when a match ends outside a tutorial; in a tutorial match, OnTutorialFinished is
    /// raised instead.
    /// </summary>
    public event Action OnFinished;
    public event Action OnTutorialFinished;

    /// <summary>
    /// Static notifications, raised in turn when a talent is picked, when the action-intro delay
    /// scheduled by ShowTalentButtons elapses, and at each goal shown.
    /// </summary>
    public static event Action OnTalentSelected;
    public static event Action OnTalentAnimationEnded;
    public static event Action OnGoal;

    private static UIMatchScreen instance;

    /// <summary>
    /// Returns the registered screen, searching the scene if none is stored or the stored one is
    /// destroyed, since Unity's bool conversion treats a destroyed object as false. Awake and
    /// OnDestroy keep the field in step with the live object.
    /// </summary>
    public static UIMatchScreen Instance
    {
        get
        {
            if (!instance)
            {
                instance = UnityEngine.Object.FindObjectOfType(typeof(UIMatchScreen)) as UIMatchScreen;
            }

            return instance;
        }
    }

    /// <summary>
    /// Registers the screen as the instance and subscribes to match and 3D-scene events, which
    /// OnDestroy removes again. It then derives clip speeds and tween durations from the configured
    /// times.
    /// </summary>
    protected override void Awake()
    {
        UIMatchScreen.instance = this;
        base.Awake();

        MatchData.OnEventFinished += OnEventFinished;
        MatchData.OnMatchFinished += OnMatchFinished;
        FieldViewer3DInGame.OnSceneCreated += OnSceneCreated;
        FieldViewer3DInGame.OnReaction += OnReaction;
        FieldViewer3DInGame.OnSceneLastEventStarted += OnSceneLastEventStarted;

        // Speed is scaled by clip length over the desired time so the clip plays in that many
        // seconds. For example, a 3-second description clip with descriptionTime 1.5 has its speed
        // multiplied by 2.
        AnimationState aEventAnimationState = this.eventAnimation[this.eventAnimation.clip.name];
        aEventAnimationState.speed *= aEventAnimationState.length / this.descriptionTime;

        // The same scaling for the comparison clips. Because the existing speed is multiplied
        // rather than replaced, each clip lasts its target time only when its speed starts at 1.
        this.tpComparison.animation["intro"].speed *= this.tpComparison.animation["intro"].length / this.tpComparison.introTime;
        this.tpComparison.animation["player1Win"].speed *= this.tpComparison.animation["player1Win"].length / this.tpComparison.winTime;
        this.tpComparison.animation["player2Win"].speed *= this.tpComparison.animation["player2Win"].length / this.tpComparison.winTime;

        foreach (ResultFeedback rf in resultFeedbacks)
        {
            AnimationState feedbackAnimationState = rf.animation[rf.animation.clip.name];
            // OnReaction later divides length by this speed to get back rf.time. A 4-second clip
            // with time 2 gets speed 2 and is switched off after 4 / 2 = 2 seconds.
            feedbackAnimationState.speed *= feedbackAnimationState.length / rf.time;           
        }

        // Fade plays fadeIn at the start and fadeOut halfway through, so each gets fadeTime / 2;
        // with fadeTime 1, both last 0.5 seconds.
        this.fadeIn.duration = this.fadeTime / 2;
        this.fadeOut.duration = this.fadeTime / 2;

        foreach (UILabel label in eventTimeLabel)
        {
            // Every minute label is expected to carry TweenScale and TweenColor components. Fade
            // plays them forward and then backward.
            label.GetComponent<TweenScale>().duration = this.fadeTime;
            label.GetComponent<TweenColor>().duration = this.fadeTime;
        }
    }

    /// <summary>
    /// Clears the instance and removes the handlers Awake added, so static events from MatchData
    /// and FieldViewer3DInGame no longer reach a destroyed screen.
    /// </summary>
    void OnDestroy()
    {
        UIMatchScreen.instance = null;

        MatchData.OnEventFinished -= OnEventFinished;
        MatchData.OnMatchFinished -= OnMatchFinished;
        FieldViewer3DInGame.OnSceneCreated -= OnSceneCreated;
        FieldViewer3DInGame.OnReaction -= OnReaction;
        FieldViewer3DInGame.OnSceneLastEventStarted -= OnSceneLastEventStarted;
    }

    /// <summary>
    /// Runs the choice countdown only while a talent or a booster is being chosen.
    /// </summary>
    protected override void Update()
    {
        if (this.uiState != UIState.SelectTalent && this.uiState != UIState.SelectBooster)
        {
            return;
        }

        this.currEventTime -= Time.deltaTime;
        // Fill fraction of the clock. With eventTime 10 and 2.5 seconds left, t is 0.25 and the
        // labels show CeilToInt(2.5) = 3.
        float t = this.currEventTime / this.eventTime;
        this.clockSlider.fillAmount = t;

        foreach (UILabel l in this.clockLabel)
        {
            l.text = Mathf.CeilToInt(this.currEventTime).ToString();
        }

        // On timeout the choice is made for the player. In SelectTalent a side is picked at
        // random, each with chance one half, and committed without a booster; in SelectBooster the
        // talent already chosen is committed without a booster.
        if (this.currEventTime < 0)
        {
            this.clockSlider.transform.parent.gameObject.SetActive(false);

            if (this.uiState == UIState.SelectTalent)
            {
                float action = UnityEngine.Random.value;
                if (action < 0.5f)
                {
                    TalentSelected("TalentA");
                }
                else
                {
                    TalentSelected("TalentB");
                }

                // TalentSelected has just set talentButtonsSelected and selectedAnimation, so both
                // are valid here.
                this.TakeAction(this.talentButtonsSelected.talent, this.talentSelected);
             
                this.talentButtonsSelected.PlayButtonAnimation();
                this.selectedAnimation.Play("Choose");
                this.selectedAnimation.Play("BtAction-noBooster");
            }
            else if (this.uiState == UIState.SelectBooster)
            {
                this.TakeAction(this.talentButtonsSelected.talent, this.talentSelected);

                this.talentButtonsSelected.PlayButtonAnimation();
                this.selectedAnimation.Play("BtAction");
            }
        }
    }

    /// <summary>
    /// Prepares the screen for a new match. It builds both crests from the player's and the rival's
    /// avatar data, zeroes the scores, sets the starting minute and the team names, and hides the
    /// goal, feedback and booster-plus overlays.
    /// </summary>
    public override void Open()
    {
        // The child paths are fixed strings; renaming any object along them makes FindChild return
        // null, and the .gameObject access then fails.
        GameObject player = this.transform.FindChild("Panel/Common/Top/Player/UIShieldBuilder").gameObject;
        GameObject opponent = this.transform.FindChild("Panel/Common/Top/Opponent/UIShieldBuilder").gameObject;
        UIShieldBuilder sbPlayer = player.GetComponent<UIShieldBuilder>();
        UIShieldBuilder sbOpponent = opponent.GetComponent<UIShieldBuilder>();
        PlayerData.AvatarData avatarPlayer = PlayerData.Avatar;
        PlayerData.AvatarData avatarOpponent = MatchData.GetController().GetRivalBaseAvatar();
        sbPlayer.CrestPattern = avatarPlayer.shieldShape;
        sbPlayer.CrestColor1 = avatarPlayer.uniformColor1;
        sbPlayer.CrestColor2 = avatarPlayer.uniformColor2;
        sbPlayer.CrestColor3 = avatarPlayer.uniformColor3;
        sbOpponent.CrestPattern = avatarOpponent.shieldShape;
        sbOpponent.CrestColor1 = avatarOpponent.uniformColor1;
        sbOpponent.CrestColor2 = avatarOpponent.uniformColor2;
        sbOpponent.CrestColor3 = avatarOpponent.uniformColor3;

        foreach (UILabel scoreLabel in playerScoreLabel)
        {
            scoreLabel.text = "0";
        }

        foreach (UILabel scoreLabel in opponentScoreLabel)
        {
            scoreLabel.text = "0";
        }

        // ParametersData.MatchTime maps a match's total event count to the minute shown at each
        // event index. A negative EventCount is clamped to index 0.
        if (ParametersData.MatchTime.ContainsKey(MatchData.TotalEvents))
        {
            foreach (UILabel eventTimeLabel in this.eventTimeLabel)
            {
                eventTimeLabel.text = ParametersData.MatchTime[MatchData.TotalEvents][MatchData.EventCount >= 0 ? MatchData.EventCount : 0] + "'";
            }
        }
        else
        {
            // With no entry for this event count, a seven-entry default table is stored, which
            // Fade indexes for later events.
            ParametersData.MatchTime[MatchData.TotalEvents] = new List<int>();
            ParametersData.MatchTime[MatchData.TotalEvents].Add(5);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(20);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(40);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(65);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(75);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(80);
            ParametersData.MatchTime[MatchData.TotalEvents].Add(90);
        }

        this.playerGoalAnimation.Stop();

        this.rivalGoalAnimation.Stop();

        foreach (UILabel teamLabel in this.playerTeam)
            teamLabel.text = SessionManager.PlayerName;

        foreach (UILabel teamLabel in this.opponentTeam)
            teamLabel.text = MatchData.RivalName;

        base.Open();

        // Result-feedback objects start hidden; OnReaction switches each one on only for its own
        // duration.
        foreach (ResultFeedback rf in resultFeedbacks)
        {
            rf.animation.gameObject.SetActive(false);
        }

        this.common.gameObject.SetActive(true);
        this.fadeIn.gameObject.SetActive(false);

        //Hide header if it's the tutorial
        this.header.SetActive(UIGameData.MatchType != MatchType.TutorialMatch);

        this.playerGoalAnimation.gameObject.SetActive(false);
        this.rivalGoalAnimation.gameObject.SetActive(false);

        foreach (UILabel labelPlus in this.boosterPlusLabel)
        {
            labelPlus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets Waiting so Update stops counting down. It then raises OnTutorialFinished in a tutorial
    /// match or OnFinished otherwise, never both; the result and goal counts are not read.
    /// </summary>
    private void OnMatchFinished(GameData.MatchEvent lastEvent, MatchResult result, int playerGoals, int rivalGoals)
    {
        this.uiState = UIState.Waiting;

        if (UIGameData.MatchType == MatchType.TutorialMatch)
        {
            if (this.OnTutorialFinished != null)
            {
                this.OnTutorialFinished();
            }

            return;
        }

        if (this.OnFinished != null)
        {
            this.OnFinished();
        }
    }

    /// <summary>
    /// Shows the talent points behind the chosen option against the rival's points for the talent
    /// that GameUtils.GetRivalTalent pairs with it. It then schedules the booster count-up, the win
    /// clip and the fade-out of the numbers.
    /// </summary>
    private void OnEventFinished(GameData.MatchEvent matchEvent, GameData.MatchEvent.Option lastOption, MatchEventResult result, bool goal)
    {
        Talent talent = lastOption.Talent;

        this.tpComparison.animation.gameObject.SetActive(true);
        UILabel playerLabel = this.tpComparison.playerPoints.GetComponent<UILabel>();
        UILabel playerLabelStroke = this.tpComparison.playerPointsStroke.GetComponent<UILabel>();
        UILabel rivalLabel = this.tpComparison.rivalPoints.GetComponent<UILabel>();
        UILabel rivalLabelStroke = this.tpComparison.rivalPointsStroke.GetComponent<UILabel>();
        // A used booster is not in this number; IncreaseBoosterTPComparison adds it later on
        // screen.
        int playerScore = PlayerData.TotalTalentPoints.Points(talent) + (lastOption.SignatureMove != null ? lastOption.SignatureMove.TalentPoints : 0);
        playerLabel.text = playerScore.ToString();
        playerLabelStroke.text = playerScore.ToString();
        rivalLabel.text = MatchData.RivalTalentPoints.Points(GameUtils.GetRivalTalent(talent)).ToString();
        rivalLabelStroke.text = MatchData.RivalTalentPoints.Points(GameUtils.GetRivalTalent(talent)).ToString();

        // Only the main labels are tinted; the stroke labels keep their own colour.
        playerLabel.color = this.GetSpriteColor(talent);
        rivalLabel.color = this.GetSpriteColor(GameUtils.GetRivalTalent(talent));

        // Rewinding to time 0 replays the intro from the start on every event.
        // IncreaseBoosterTPComparison waits on this clip's normalizedTime.
        this.tpComparison.animation["intro"].time = 0;
        this.tpComparison.animation.Play("intro");

        // Example: introTime 0.5 and timeToStartFadeOut 0.3 give 0.8 seconds. With a booster,
        // increaseTime 0.5 is added for 1.3 seconds, and the win clip then waits 1.0 seconds
        // instead of 0.5.
        float timeToStartFadeOut = this.tpComparison.introTime + this.tpComparison.timeToStartFadeOut;

        if (this.boosterUsed != null)
        {
            // The count-up runs from the base score to the base score plus the booster bonus, for
            // example 30 to 40 with a +10 booster.
            this.StartCoroutine(IncreaseBoosterTPComparison(playerScore, playerScore + this.boosterUsed.TalentPointsBonus));
            this.StartCoroutine(PlayWinAnimation(matchEvent, talent, this.boosterUsed, result, this.tpComparison.introTime + this.tpComparison.increaseTime));
            timeToStartFadeOut += this.tpComparison.increaseTime;
        }
        else
        {
            this.StartCoroutine(PlayWinAnimation(matchEvent, talent, null, result, this.tpComparison.introTime));
        }

        this.tpComparison.playerPoints.GetComponent<RaltazoTweenAlpha>().Play(timeToStartFadeOut);
        this.tpComparison.rivalPoints.GetComponent<RaltazoTweenAlpha>().Play(timeToStartFadeOut);
        this.tpComparison.cross.GetComponent<RaltazoTweenAlpha>().Play(timeToStartFadeOut);
    }

    /// <summary>
    /// Starts the next event's interface once the 3D scene is built; in a tutorial match nothing
    /// happens here, and the two results are not read.
    /// </summary>
    private void OnSceneCreated(MatchEventResult left, MatchEventResult right)
    {
        if (UIGameData.MatchType != MatchType.TutorialMatch)
        {
            this.NewEvent();
        }
    }

    /// <summary>
    /// Plays the first ResultFeedback whose result matches and switches it off after the clip's
    /// real duration, its length divided by its speed. A result with no entry is ignored.
    /// </summary>
    private void OnReaction(MatchEventResult result)
    {
        ResultFeedback feedback = this.resultFeedbacks.Find((ResultFeedback f) =>
            {
                return f.result == result;
            });

        if (feedback == null)
        {
            return;
        }

        feedback.animation.gameObject.SetActive(true);

        feedback.animation.Play(feedback.animation.clip.name);

        base.StartCoroutine(DisableFeedbackResult(feedback.animation.gameObject, feedback.animation[feedback.animation.clip.name].length  / feedback.animation[feedback.animation.clip.name].speed));
    }

    /// <summary>
    /// Unless the match is over, starts the clock transition; Fade centres it on finishTime.
    /// </summary>
    private void OnSceneLastEventStarted(float finishTime, bool matchFinished)
    {
        if (!matchFinished)
        {
            this.StartCoroutine(Fade(finishTime));
        }
    }

    /// <summary>
    /// Hides the fade-in overlay; Fade switches it on again at the next transition.
    /// </summary>
    void FadeOutFinished()
    {
        this.fadeIn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the talent-point comparison, which OnEventFinished switches on for each event.
    /// </summary>
    void OnTalentComparisonFinished()
    {
        this.tpComparison.animation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every booster plus label, as NewEvent and Open also do.
    /// </summary>
    void BoosterPlusLabelFinished()
    {
        foreach (UILabel labelPlus in this.boosterPlusLabel)
        {
            labelPlus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides both talent button groups; ShowTalentButtons shows them again for the next event.
    /// </summary>
    void OnTalentButtonFadeOutFinished()
    {
        this.talentA.root.SetActive(false);
        this.talentB.root.SetActive(false);
    }

    /// <summary>
    /// While a talent is armed for a booster choice, presses are ignored, so the side bound on the
    /// first press is kept.
    /// </summary>
    void OnTalentPressDown(GameObject sender)
    {
		if(this.isTalentSelected)
			return;
        this.TalentSelected(sender.name);
    }

    /// <summary>
    /// Handles a release in two stages. The first release records the talent and commits at once if
    /// none of its boosters has an amount above zero; otherwise it arms isTalentSelected and waits.
    /// A later release of either talent button then commits the armed talent with no booster.
    /// </summary>
    void OnTalentPressUp(GameObject sender)
    {
        if (this.isTalentSelected)
        {
            this.TakeAction(this.talentButtonsSelected.talent, this.talentSelected);
			
            this.selectedAnimation.Play("BtAction");

            this.talentButtonsSelected.PlayButtonAnimation();

            return;
        }

        if (sender.name.Equals("TalentA"))
        {
            this.talentSelected = MatchData.MatchEvent.OptionA.Talent;
        }
        else if (sender.name.Equals("TalentB"))
        {
            this.talentSelected = MatchData.MatchEvent.OptionB.Talent;
        }

        bool showBooster = false;

        // Any booster with a positive amount is enough. Unlike TalentSelected, this checks the
        // whole list rather than only as many entries as there are buttons.
        foreach (var b in ParametersData.GetBoosters(this.talentSelected))
        {
            if (b.Amount > 0)
            {
                showBooster = true;
                break;
            }
        }

        this.isTalentSelected = true;

        if (!showBooster)
        {
            this.TakeAction(this.talentButtonsSelected.talent, this.talentSelected);

            this.selectedAnimation.Play("BtAction-noBooster");

            this.talentButtonsSelected.PlayButtonAnimation();
        }
        // Play the button animation in the way "I've made the choice, and it's correct"
        else
        {
            this.selectedAnimation.Play("Choose");
        }
    }

    /// <summary>
    /// Booster buttons are named "Booster" plus their index, so "Booster2" yields 2. That index
    /// picks the button, the sorted booster and the "A" clip from GetBoosterAnimation; a name
    /// without a valid integer suffix makes int.Parse throw.
    /// </summary>
    void OnBoosterDrag(GameObject sender)
    {
        int selected = int.Parse(sender.name.Replace("Booster", string.Empty));

        this.TakeAction(talentButtonsSelected.boosters[selected], this.talentSelected, this.boosters[selected]);

        this.selectedAnimation.Play(this.GetBoosterAnimation(selected));
        talentButtonsSelected.PlayBoosterAnimation(talentButtonsSelected.boosters[selected]);

        ShowBoosterPlusLabel(sender, this.boosters[selected]);
    }

    /// <summary>
    /// Makes the same commit as OnBoosterDrag, for a single tap on a booster button.
    /// </summary>
    void OnBoosterSingle(GameObject sender)
    {
        int selected = int.Parse(sender.name.Replace("Booster", string.Empty));

        this.TakeAction(talentButtonsSelected.boosters[selected], this.talentSelected, this.boosters[selected]);
        this.selectedAnimation.Play(this.GetBoosterAnimation(selected));
        talentButtonsSelected.PlayBoosterAnimation(talentButtonsSelected.boosters[selected]);

        ShowBoosterPlusLabel(sender, this.boosters[selected]);
    }


    /// <summary>
    /// Switches obj off after duration seconds; the goal methods pass the goal clip's length.
    /// </summary>
    IEnumerator DisableAnimation(GameObject obj, float duration)
    {
        yield return new WaitForSeconds(duration);
        obj.SetActive(false);
    }

    /// <summary>
    /// Places every plus label at the booster button, one unit lower on z, with text such as "+10",
    /// and restarts its alpha tween. Only the first label's effect colour is set, to the booster
    /// talent's sprite colour.
    /// </summary>
    private void ShowBoosterPlusLabel(GameObject boosterButton, Booster booster)
    {
        foreach (UILabel labelPlus in this.boosterPlusLabel)
        {
            labelPlus.gameObject.SetActive(true);
            labelPlus.GetComponent<RaltazoTweenAlpha>().Play();

            Vector3 v = boosterButton.transform.position;
            v.z -= 1;
            labelPlus.transform.position = v;
            labelPlus.text = "+" + booster.TalentPointsBonus;
        }

        this.boosterPlusLabel[0].effectColor = GetSpriteColor(booster.Talent);
    }

    /// <summary>
    /// Waits for the intro clip to finish, then counts the player labels from start to final over
    /// increaseTime. Lerp clamps t to 1, so the last frame shows final even when t overshoots: 30
    /// to 40 shows 35 at t = 0.5 and 40 at the end.
    /// </summary>
    IEnumerator IncreaseBoosterTPComparison(int start, int final)
    {
        while (this.tpComparison.animation["intro"].normalizedTime < 1)
        {
            yield return null;
        }

        float duration = this.tpComparison.increaseTime;
        float t = 0;
        UILabel playerPointsLabel = this.tpComparison.playerPoints.GetComponent<UILabel>();
        UILabel PlayerPointsLabelStroke = this.tpComparison.playerPointsStroke.GetComponent<UILabel>();

        while (t <= 1)
        {
            t += Time.deltaTime / duration;
            playerPointsLabel.text = Mathf.FloorToInt(Mathf.Lerp(start, final, t)).ToString();
            PlayerPointsLabelStroke.text = Mathf.FloorToInt(Mathf.Lerp(start, final, t)).ToString();
            yield return null;
        }
    }

    /// <summary>
    /// After delay seconds, plays player1Win for Win or SuperWin and player2Win for any other
    /// result; matchEvent, talent and booster are not read.
    /// </summary>
    IEnumerator PlayWinAnimation(GameData.MatchEvent matchEvent, Talent talent, Booster booster, MatchEventResult result, float delay)
    {
        yield return new WaitForSeconds(delay);

        if(result == MatchEventResult.Win || result == MatchEventResult.SuperWin)
        {
            this.tpComparison.animation.Play("player1Win");
        }
        else
        {
            this.tpComparison.animation.Play("player2Win");
        }
    }

    IEnumerator DisableFeedbackResult(GameObject feedback, float delay)
    {
        yield return new WaitForSeconds(delay);

        feedback.SetActive(false);
    }

    /// <summary>
    /// Centres the clock transition on finishTime by first waiting finishTime minus half of
    /// fadeTime. It fades in while the minute labels tween forward, and at the halfway point starts
    /// fadeOut and plays the label tweens backward. Meanwhile the minute text counts up from the
    /// previous event's minute to the current one.
    /// </summary>
    private IEnumerator Fade(float finishTime)
    {
        yield return new WaitForSeconds(finishTime - this.fadeTime/2);
        
        this.fadeIn.gameObject.SetActive(true);
        this.fadeIn.Play();

        foreach (UILabel label in this.eventTimeLabel)
        {
            label.GetComponent<TweenScale>().Play(true);
            label.GetComponent<TweenColor>().Play(true);            
        }

        bool fadeOutStarted = false;

        // With the default table and EventCount 2, the labels run from 20' to 40'; for event 0
        // they start at 0'. EventCount must be a valid index into the table for TotalEvents.
        int fromTime = MatchData.EventCount == 0 ? 0 : ParametersData.MatchTime[MatchData.TotalEvents][MatchData.EventCount - 1];
        int toTime = ParametersData.MatchTime[MatchData.TotalEvents][MatchData.EventCount];
        float t = 0;
        while (t < 1)
        {
            if (!fadeOutStarted && t >= 0.5f)
            {
                fadeOutStarted = true;

                this.fadeOut.Play();

                foreach (UILabel label in this.eventTimeLabel)
                {
                    label.GetComponent<TweenScale>().Play(false);
                    label.GetComponent<TweenColor>().Play(false);
                }
            }

            // t reaches 1 after fadeTime seconds. With fadeTime 1 at 60 frames per second that is
            // about 60 frames, and the fade-out starts near frame 30.
            t += Time.deltaTime / this.fadeTime;

            foreach (UILabel label in this.eventTimeLabel)
                label.text = Mathf.FloorToInt(Mathf.Lerp(fromTime, toTime, t)) + "'";

            yield return null;
        }
    }

    /// <summary>
    /// Commits a choice: the TalentComparison state stops the countdown, the booster is stored for
    /// OnEventFinished, and the minimap is hidden. It also disables every talent and booster button
    /// on both sides, clears the armed flag and reports the choice to MatchData. The button
    /// argument is not read.
    /// </summary>
    private void TakeAction(UIButton button, Talent talent, Booster booster = null)
    {
        this.uiState = UIState.TalentComparison;

        this.boosterUsed = booster;

        this.minimap.parent.SetActive(false);

        this.talentA.talent.isEnabled = false;
        this.talentA.boosters.ForEach((UIButton b) => b.isEnabled = false);

        this.talentB.talent.isEnabled = false;
        this.talentB.boosters.ForEach((UIButton b) => b.isEnabled = false);

        this.isTalentSelected = false;

        MatchData.SelectAction(this.talentSelected, booster);
    }

    /// <summary>
    /// Binds the chosen side: "TalentA" selects side A and any other string selects side B. It sets
    /// that side's talent, button group and action animation, then loads the talent's boosters. The
    /// other side plays Unselect, and OnTalentSelected is raised.
    /// </summary>
    private void TalentSelected(string talent)
    {
        // SelectBooster keeps the countdown running even though the clock is hidden, so a timeout
        // here commits without a booster.
        this.uiState = UIState.SelectBooster;
		
        this.clockSlider.transform.parent.gameObject.SetActive(false);

        if (talent.Equals("TalentA"))
        {
            this.talentSelected = MatchData.MatchEvent.OptionA.Talent;
            this.talentButtonsSelected = this.talentA;
            this.selectedAnimation = this.matchActionLeft;
        }
        else
        {
            this.talentSelected = MatchData.MatchEvent.OptionB.Talent;
            this.talentButtonsSelected = this.talentB;
            this.selectedAnimation = this.matchActionRight;
        }

        this.boosters = ParametersData.GetBoosters(this.talentSelected);
        // Sorts ascending by the enum's integer value, so Types 2, 0, 1 become 0, 1, 2 and index i
        // lines up with booster button i. The list must hold at least as many entries as there are
        // booster buttons, since both loops below index it by button position.
        this.boosters.Sort((Booster b1, Booster b2) => (int)b1.Type - (int)b2.Type);

        bool showBooster = false;

        for (int i = 0; i < this.talentButtonsSelected.boosters.Count; i++)
        {
            if (this.boosters[i].Amount > 0)
            {
                showBooster = true;
            }
        }

        if (showBooster)
        {
            for (int i = 0; i < this.talentButtonsSelected.boosters.Count; i++)
            {
                this.talentButtonsSelected.boosters[i].isEnabled = this.boosters[i].Amount > 0;
                this.talentButtonsSelected.boosters[i].gameObject.SetActive(true);
                this.talentButtonsSelected.boosters[i].GetComponentInChildren<UILabel>().text = GameUtils.AmountToString(this.boosters[i]);
            }
        }
        Animation notselected = (this.selectedAnimation == this.matchActionLeft) ? this.matchActionRight : this.matchActionLeft;
        notselected.Play("Unselect");

        if (UIMatchScreen.OnTalentSelected != null)
        {
            UIMatchScreen.OnTalentSelected();
        }
    }

    /// <summary>
    /// Waits for the description clip to end, then opens talent selection. It starts the countdown,
    /// shows both button groups and, unless hideClock is set, the clock, and plays both action
    /// intros followed by Idle. It then fills the labels, colours and sprites for both options.
    /// </summary>
    IEnumerator ShowTalentButtons()
    {
        while (this.eventAnimation[this.eventAnimation.clip.name].normalizedTime < 1)
        {
            yield return null;
        }

        this.uiState = UIState.SelectTalent;

        GameData.MatchEvent matchEvent = MatchData.MatchEvent;

        this.talentA.root.SetActive(true);
        this.talentB.root.SetActive(true);
        // In a tutorial, float.MaxValue never drops below zero, so Update never picks for the
        // player.
        this.currEventTime = UIGameData.MatchType != MatchType.TutorialMatch ? this.eventTime : float.MaxValue;
        this.common.gameObject.SetActive(true);

        this.playerGoalAnimation.gameObject.SetActive(false);
        this.rivalGoalAnimation.gameObject.SetActive(false);

        //Hide header if it's the tutorial
        this.header.SetActive(UIGameData.MatchType != MatchType.TutorialMatch);

        //Show clock unless it is hidden
        if (!this.hideClock)
        {
            this.clockSlider.transform.parent.gameObject.SetActive(true);
        }

        this.matchActionLeft.Play("Intro");
        this.matchActionLeft.PlayQueued("Idle");

        this.matchActionRight.Play("Intro");
        this.matchActionRight.PlayQueued("Idle");

        // Invoke goes by method name, so renaming TalentAnimationEnded means updating this string;
        // the delay is the left action animation's default clip length.
        this.Invoke("TalentAnimationEnded", this.matchActionLeft.clip.length);

        // A signature move's name replaces the option description unless the event sets
        // IgnoreSignatureMove.
        if (matchEvent.OptionA.SignatureMove != null && !matchEvent.IgnoreSignatureMove)
        {
            this.talentA.passLabel.ToList().ForEach(l => l.text = Localization.Localize(matchEvent.OptionA.SignatureMove.Name));
        }
        else
        {
            this.talentA.passLabel.ToList().ForEach(l => l.text = Localization.Localize(matchEvent.OptionA.Description));
        }

        if (matchEvent.OptionB.SignatureMove != null && !matchEvent.IgnoreSignatureMove)
        {
            this.talentB.passLabel.ToList().ForEach(l => l.text = Localization.Localize(matchEvent.OptionB.SignatureMove.Name));
        }
        else
        {
            this.talentB.passLabel.ToList().ForEach(l => l.text = Localization.Localize(matchEvent.OptionB.Description));
        }

        // In a tutorial match the talent buttons are not enabled here.
        if (UIGameData.MatchType != MatchType.TutorialMatch)
        {
            this.talentA.talent.isEnabled = true;
            this.talentB.talent.isEnabled = true;
        }

        int amountA = matchEvent.OptionA.SignatureMove != null ? matchEvent.OptionA.SignatureMove.TalentPoints : 0;
        // The button shows the player's total talent points plus any signature-move points, the
        // number OnEventFinished compares.
        this.talentA.amountLabel.ToList().ForEach(l => l.text = (amountA + PlayerData.TotalTalentPoints.Points(matchEvent.OptionA.Talent)).ToString());

        int amountB = matchEvent.OptionB.SignatureMove != null ? matchEvent.OptionB.SignatureMove.TalentPoints : 0;
        this.talentB.amountLabel.ToList().ForEach(l => l.text = (amountB + PlayerData.TotalTalentPoints.Points(matchEvent.OptionB.Talent)).ToString());

        SetTalentButton(matchEvent.OptionA.Talent, this.talentA);
        SetTalentButton(matchEvent.OptionB.Talent, this.talentB);

        this.talentA.ResetButtonAnimation();
        this.talentB.ResetButtonAnimation();
    }

    /// <summary>
    /// Reached through Invoke from ShowTalentButtons once the left action clip's length has passed.
    /// </summary>
    public void TalentAnimationEnded()
    {
        if (UIMatchScreen.OnTalentAnimationEnded != null)
        {
            UIMatchScreen.OnTalentAnimationEnded();
        }
    }

    /// <summary>
    /// Starts a match event's interface. It sets the Description state, resets the previously used
    /// booster animations, shows the localized description and replays the event clip from the
    /// start. It then hides the plus labels, highlights the minimap zone and starts
    /// ShowTalentButtons.
    /// </summary>
    public void NewEvent()
    {
        this.uiState = UIState.Description;

        if (this.talentButtonsSelected != null)
        {
            this.talentButtonsSelected.ResetBoosterAnimations();
        }

        GameData.MatchEvent evt = MatchData.MatchEvent;

        MatchEventArea area = evt.EventArea;

        this.clockSlider.transform.parent.gameObject.SetActive(false);

        foreach (UILabel label in this.eventDescLabel)
        {
            label.text = Localization.Localize(MatchData.MatchEvent.Description);
        }

        this.eventAnimation[this.eventAnimation.clip.name].time = 0;
        this.eventAnimation.Play();

        foreach (UILabel label in this.boosterPlusLabel)
        {
            label.gameObject.SetActive(false);
        }

        // Every event area must be one of these five; for any other, zone stays null.
        UISprite zone = null;
        switch (area)
        {
            case MatchEventArea.PlayerGoal:
                zone = this.minimap.def2;
                break;
            case MatchEventArea.PlayerMid:
                zone = this.minimap.def1;
                break;
            case MatchEventArea.Neutral:
                zone = this.minimap.neutral;
                break;
            case MatchEventArea.RivalMid:
                zone = this.minimap.off1;
                break;
            case MatchEventArea.RivalGoal:
                zone = this.minimap.off2;
                break;
        }

        // All zones are recoloured first, so the previous event's highlight is cleared before the
        // new one is set.
        this.minimap.parent.SetActive(true);
        this.minimap.def2.color = this.minimap.fieldColorA;
        this.minimap.def1.color = this.minimap.fieldColorB;
        this.minimap.neutral.color = this.minimap.fieldColorA;
        this.minimap.off1.color = this.minimap.fieldColorB;
        this.minimap.off2.color = this.minimap.fieldColorA;

        zone.color = this.minimap.selectedColor;
        this.minimap.ball.transform.position = zone.transform.position;

        this.StartCoroutine(ShowTalentButtons());
    }

    /// <summary>
    /// Tints the chosen side's sprites and labels and picks red, blue, yellow or green button and
    /// bar sprites for Attack, Defense, Technique and Speed. Any other talent leaves white colours
    /// and the sprite names unchanged. A signature move's icon then replaces the button sprite
    /// unless the event ignores signature moves. Side A is recognised by reference to talentA, and
    /// any other group is treated as side B.
    /// </summary>
    private void SetTalentButton(Talent talent, Buttons talentButton)
    {
        Color spriteColor = Color.white;
        Color fontColor = Color.white;

        switch (talent)
        {
            case Talent.Attack:
                spriteColor = this.attackSpriteColor;
                fontColor = this.attackFontColor;
                talentButton.talentSprite.spriteName = "match_button_action_red";
                talentButton.bgSprite.spriteName = "match_bar_action_red_left";
                break;
            case Talent.Defense:
                spriteColor = this.defenseSpriteColor;
                fontColor = this.defenseFontColor;
                talentButton.talentSprite.spriteName = "match_button_action_blue";
                talentButton.bgSprite.spriteName = "match_bar_action_blue_left";
                break;
            case Talent.Technique:
                spriteColor = this.techSpriteColor;
                fontColor = this.techFontColor;
                talentButton.talentSprite.spriteName = "match_button_action_yellow";
                talentButton.bgSprite.spriteName = "match_bar_action_yellow_left";
                break;
            case Talent.Speed:
                spriteColor = this.speedSpriteColor;
                fontColor = this.speedFontColor;
                talentButton.talentSprite.spriteName = "match_button_action_green";
                talentButton.bgSprite.spriteName = "match_bar_action_green_left";
                break;
        }

        if (talentButton == this.talentA)
        {
            foreach (UISprite sprite in this.coloredSpritesA)
            {
                sprite.color = spriteColor;
            }

            foreach (UILabel font in this.coloredFontsA)
            {
                font.color = fontColor;
            }

            if (MatchData.MatchEvent.OptionA.SignatureMove != null && !MatchData.MatchEvent.IgnoreSignatureMove)
            {
                talentButton.talentSprite.spriteName = MatchData.MatchEvent.OptionA.SignatureMove.IconName;
            }
        }
        else
        {
            foreach (UISprite sprite in this.coloredSpritesB)
            {
                sprite.color = spriteColor;
            }

            foreach (UILabel font in this.coloredFontsB)
            {
                font.color = fontColor;
            }

            if (MatchData.MatchEvent.OptionB.SignatureMove != null && !MatchData.MatchEvent.IgnoreSignatureMove)
            {
                talentButton.talentSprite.spriteName = MatchData.MatchEvent.OptionB.SignatureMove.IconName;
            }
        }
    }

    /// <summary>
    /// Maps a booster button index to a clip name on the selected side: 0 to C, 1 to B, 2 to A and
    /// 3 to S. Any other index gives an empty name.
    /// </summary>
    private string GetBoosterAnimation(int booster)
    {
        string animationName = string.Empty;

        switch (booster)
        {
            case 0:
                animationName = "C";
                break;
            case 1:
                animationName = "B";
                break;
            case 2:
                animationName = "A";
                break;
            case 3:
                animationName = "S";
                break;
        }

        return animationName;
    }

    /// <summary>
    /// Sprite colour for a talent, used for the comparison numbers and the plus label's effect. Any
    /// other talent gets fully transparent black.
    /// </summary>
    private Color GetSpriteColor(Talent talent)
    {
        switch (talent)
        {
            case Talent.Attack:
                return attackSpriteColor;

            case Talent.Defense:
                return defenseSpriteColor;

            case Talent.Technique:
                return techSpriteColor;

            case Talent.Speed:
                return speedSpriteColor;
        }

        return new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Static entry point for a player goal. It raises OnGoal, shows the player goal clip and hides
    /// it after its clip length, then copies both goal counts from MatchData into the score labels.
    /// A UIMatchScreen must exist in the scene, since everything goes through Instance.
    /// </summary>
    public static void ShowGoalAnimation()
    {
        if (UIMatchScreen.OnGoal != null)
        {
            UIMatchScreen.OnGoal();
        }

        UIMatchScreen.Instance.playerGoalAnimation.gameObject.SetActive(true);
        UIMatchScreen.Instance.playerGoalAnimation.Play();
        UIMatchScreen.Instance.StartCoroutine(UIMatchScreen.Instance.DisableAnimation(UIMatchScreen.Instance.playerGoalAnimation.gameObject, UIMatchScreen.Instance.playerGoalAnimation.clip.length));

        foreach (UILabel l in UIMatchScreen.Instance.playerScoreLabel)
        {
            l.text = MatchData.PlayerGoals.ToString();
        }

        foreach (UILabel l in UIMatchScreen.Instance.opponentScoreLabel)
        {
            l.text = MatchData.RivalGoals.ToString();
        }
    }

    /// <summary>
    /// Same as ShowGoalAnimation but with the rival's goal clip; both scores are refreshed in
    /// either case.
    /// </summary>
    public static void ShowRivalGoalAnimation()
    {
        if (UIMatchScreen.OnGoal != null)
        {
            UIMatchScreen.OnGoal();
        }

        UIMatchScreen.Instance.rivalGoalAnimation.gameObject.SetActive(true);
        UIMatchScreen.Instance.rivalGoalAnimation.Play();
        UIMatchScreen.Instance.StartCoroutine(UIMatchScreen.Instance.DisableAnimation(UIMatchScreen.Instance.rivalGoalAnimation.gameObject, UIMatchScreen.Instance.rivalGoalAnimation.clip.length));

        foreach (UILabel l in UIMatchScreen.Instance.playerScoreLabel)
        {
            l.text = MatchData.PlayerGoals.ToString();
        }

        foreach (UILabel l in UIMatchScreen.Instance.opponentScoreLabel)
        {
            l.text = MatchData.RivalGoals.ToString();
        }
    }
}
