/*
 * Shows the result of a finished match: the score, then rewards split into fame, soft currency, a
 * super-win bonus and a zero hard-currency line, each as a tween plus a counting label. Open may
 * first show an ad and then runs StartScreen, which fills the labels, lays out reward boxes and
 * starts every animation. Update then polls until all are done and swaps the skip buttons for the
 * action buttons. The screen also handles sharing a screenshot to Facebook through login, publish
 * reauthorization and a post-render capture. It reacts to energy changes and requests the next
 * match or returns to the club through its events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIResultScreen : UIScreen
{
	public string storePrefab = "Prefabs/_GUI/Club/Store";

	public UITweenAnimation playerTween;
	public UILabelAnimation playerScore;

	public UITweenAnimation opponentTween;
	public UILabelAnimation opponentScore;

	public UITweenAnimation fameTween;
	public UILabelAnimation fameReward;

	public UITweenAnimation scTween;
	public UILabelAnimation scReward;

	public UITweenAnimation hcTween;
	public UILabelAnimation hcReward;

	public UITweenAnimation superWinTween;
	public UILabelAnimation superWinBonus;

	public UILabel playerTeamLabel;
	public UILabel opponentTeamLabel;
	public UILabel clubButtonLabel;

	public UILabel[] resultLabel;
	public UILabel[] energyLabel;
	public UILabel[] currentEnergyLabel;
	public UIFilledSprite energyTimer;
	public UILabel leagueBonusPerSuperWin;

	public GameObject shareButton;

	public event Action OnClubClicked;
	public event Action<bool> OnNextMatch;

	public List<GameObject> buttons;
	public List<GameObject> skipButtons;
	public GameObject nextMatchButton;

	public List<GameObject> rewardBoxes;
	public float boxDistance;
	/// <summary>
	/// Accumulated by StartScreen while counting rewards and reset to zero after the boxes are
	/// placed.
	/// </summary>
	int numberOfRewards;

	public Transform rewardsInitialXPosition;
	float xPosition;

	public GameObject storeGameObjectPrefab; 
	
	/// <summary>
	/// Created in StartScreen; Update and Skip read it, so neither may run before the screen has
	/// started.
	/// </summary>
	private List<IUIAnimation> animations;
	
	/// <summary>
	/// True once the end-of-animation button swap has been done. NextMatch clears it so the next
	/// result animates again.
	/// </summary>
	private bool animated;

	private UIStoreScreen storeScreen;

	public PostRenderNotifier postRenderNotifier;

	void Awake()
	{
		// Disabling the component stops Update from polling animations before StartScreen has
		// created the list; Animate turns it back on.
		animated = this.enabled = false;

		MatchData.OnNewMatchSuccess += ChangeToNextMatch;
		MatchData.OnNewMatchError += OnMatchError;

		PlayerData.OnEnergyUpdated += OnEnergyUpdated;
		PlayerData.OnEnergyTimerUpdated += OnEnergyTimerUpdated;

		// The store is created up front and kept in storeScreen; ShowStore only builds a new one
		// if this reference is lost.
		GameObject storeGameObject = Instantiate(storeGameObjectPrefab) as GameObject;

		Vector3 position = storeGameObject.transform.localPosition;
		Vector3 newScale = storeGameObject.transform.localScale;
		Quaternion newRotation = storeGameObject.transform.localRotation;

		storeGameObject.transform.parent = this.transform.parent;
		position.z = 1450f;
		storeGameObject.transform.localPosition = position;
		storeGameObject.transform.localScale = newScale;
		storeGameObject.transform.localRotation = newRotation;

		storeScreen = storeGameObject.GetComponent<UIStoreScreen>();
	}
	
	void OnDestroy()
	{
		MatchData.OnNewMatchSuccess -= ChangeToNextMatch;
		MatchData.OnNewMatchError -= OnMatchError;

		PlayerData.OnEnergyUpdated -= OnEnergyUpdated;
		PlayerData.OnEnergyTimerUpdated -= OnEnergyTimerUpdated;
	}
	
	protected override void Update()
	{
		if (UIWaitingServerPopup.IsOpen)
		{
			return;
		}

		// Escape closes an open popup first; otherwise it loads the club once, with backPressed
		// blocking repeats.
		if (Input.GetKeyDown(KeyCode.Escape) && !backPressed && this.IsOpen)
		{	
			if (UIPopupProxy.Instance.Popup.IsOpen)
			{
				UIPopupProxy.Instance.Popup.Close();
			}
			else
			{
				backPressed = true;
				
				UILoadingPopup.LoadClub();
			}	
		}	

		if (animated) return;
		
		// Until every animation reports Done, the buttons stay hidden. After the swap, animated
		// makes this block run only once.
		if (!animations.All(a => a.Done)) return;

		foreach (GameObject g in skipButtons)
		{
			g.SetActive(false);
		}

		foreach (GameObject g in buttons)
		{
			if (g != nextMatchButton)
				g.SetActive(true);
			else
			{
				// The next-match button stays hidden after a level-up; the other buttons are
				// always shown.
				g.SetActive(!UIGameData.LevelUp);
			}
		}

		animated = true;
	}
	
	public override void Open()
	{
		// When an ad is shown, StartScreen runs from its completion callback instead; otherwise it
		// runs right away.
		bool adExecuted = RaltazoAdMobManager.TryToShow(RaltazoAdMobManager.CallPoint.MatchResults, 
		                                            () => this.StartScreen());

		
		if (!adExecuted)
		{
			this.StartScreen();
		}
	}

	private void StartScreen()
	{
		if (!gameObject) //prevent error in callback
			return;

		base.Open();
		
		shareButton.gameObject.SetActive(true);

		GameObject playerCrest = transform.FindChild("Panel/Center/Player/TweenScorePlayer/UIShieldBuilder").gameObject;
		GameObject rivalCrest = transform.FindChild("Panel/Center/Opponent/TweenScoreOpp/UIShieldBuilder").gameObject;
		
		UIShieldBuilder playerShield = playerCrest.GetComponent<UIShieldBuilder>();
		UIShieldBuilder rivalShield = rivalCrest.GetComponent<UIShieldBuilder>();

		PlayerData.AvatarData playerData = PlayerData.Avatar;
		PlayerData.AvatarData rivalData = MatchData.GetController().GetRivalBaseAvatar();
		
		playerShield.CrestPattern = playerData.shieldShape;
		playerShield.CrestColor1 = playerData.uniformColor1;
		playerShield.CrestColor2 = playerData.uniformColor2;
		playerShield.CrestColor3 = playerData.uniformColor3;

		rivalShield.CrestPattern = rivalData.shieldShape;
		rivalShield.CrestColor1 = rivalData.uniformColor1;
		rivalShield.CrestColor2 = rivalData.uniformColor2;
		rivalShield.CrestColor3 = rivalData.uniformColor3;

		// Reopening an already animated screen keeps the earlier results and only hides the skip
		// buttons.
		if (animated)
		{
			foreach (GameObject g in skipButtons)
			{
				g.SetActive(false);
			}

			return;
		}

		if (UIGameData.MatchType == MatchType.OfflineMatch)
		{
			this.clubButtonLabel.text = Localization.Localize("cupButton");

		}
		else
		{
			this.clubButtonLabel.text = Localization.Localize("clubButton");
		}


		foreach (UILabel label in this.energyLabel)
		{
			label.text = ParametersData.MatchEnergyCost.ToString();
		}

		foreach (UILabel label in this.currentEnergyLabel)
		{
			label.text = PlayerData.Energy.ToString();
		}

		foreach (GameObject g in skipButtons)
		{
			g.SetActive(true);
		}

		foreach (GameObject g in buttons)
		{
			g.SetActive(false);
		}

		foreach (GameObject g in rewardBoxes)
		{
			g.SetActive(false);
		}

		Time.timeScale = 1;

		animations = new List<IUIAnimation>();

		if(MatchData.XPGained > 0)
		{
			numberOfRewards++;
		}
		if(MatchData.CurrencyGained > 0)
		{
			numberOfRewards++;
		}
		if(MatchData.SuperWinCount > 0)
		{
			numberOfRewards++;
		}
		xPosition = rewardsInitialXPosition.localPosition.x;
		// Centres the visible boxes on the start position. With 3 rewards the offset is 0 + 1·d,
		// so the boxes sit at x−d, x and x+d. With 2 rewards it is d/2 + 0, giving x−d/2 and
		// x+d/2. With 1 reward the box stays at x.
		xPosition -= boxDistance / 2 * ((numberOfRewards + 1) % 2 ) + Mathf.FloorToInt((numberOfRewards - 1)/2) * boxDistance;

		for(int i = 0; i < numberOfRewards; i++)
		{
			rewardBoxes[i].SetActive(true);
			rewardBoxes[i].transform.localPosition = new Vector3(xPosition, rewardBoxes[i].transform.localPosition.y, rewardBoxes[i].transform.localPosition.z);
			xPosition += boxDistance;
		}
		numberOfRewards = 0;

		GameData.Contract selectedContract = null;
		int rewardDivider = 1;


		if( UIGameData.MatchType == MatchType.FriendMatch)
		{
			// For friend matches the first contract in list order whose Fame is at or below the
			// friend's fame is used, so the list order decides the match.
			foreach(GameData.Contract c in ParametersData.Contracts)
			{
				if(MatchData.FriendFameToMatch >= c.Fame)
				{
					selectedContract = c;
					break;
				}
			}
			rewardDivider = ParametersData.FriendMatchDivider; 
		}
		else
		{
			selectedContract = PlayerData.ActiveContract ;
		}

		// Integer division happens before the multiply. For example, 100 per super win with a
		// divider of 3 and 2 super wins gives 33 × 2 = 66.
		int superWinReward = (selectedContract.League.SuperWinSoftCurrency/rewardDivider) * MatchData.SuperWinCount;

		animations.Add(this.playerTween.Update());
		animations.Add(this.playerScore.Update(0, MatchData.PlayerGoals));
		
		animations.Add(this.opponentTween.Update());
		animations.Add(this.opponentScore.Update(0, MatchData.RivalGoals));

		animations.Add(this.fameTween.Update());
		animations.Add(this.fameReward.Update(0, MatchData.XPGained));
		
		animations.Add(this.scTween.Update());
		// The currency line leaves out the super-win part, so the base amount and the bonus add up
		// to CurrencyGained.
		animations.Add((this.scReward.Update(0, MatchData.CurrencyGained - superWinReward)));

		animations.Add (this.superWinTween.Update());
		animations.Add (this.superWinBonus.Update(0, superWinReward));
		leagueBonusPerSuperWin.text = "x " + selectedContract.League.SuperWinSoftCurrency/rewardDivider;
		
		animations.Add(this.hcTween.Update());
		animations.Add((this.hcReward.Update(0, 0)));
		
		playerTeamLabel.text = SessionManager.PlayerName;
		opponentTeamLabel.text = MatchData.RivalName;

		if (MatchData.PlayerGoals > MatchData.RivalGoals)
		{
			foreach (UILabel label in this.resultLabel)
			{
				label.text = Localization.Localize("matchResultsWin");
			}

			SoundMusicManager.Play("BGM_Match_Result_Win");
		}

		    else if (MatchData.PlayerGoals < MatchData.RivalGoals)
		{
			foreach (UILabel label in this.resultLabel)
			{
				label.text = Localization.Localize("matchResultsLose");
			}

			SoundMusicManager.Play("BGM_Match_Result_Lose");
		}
		else
		{
			foreach (UILabel label in this.resultLabel)
			{
				label.text = Localization.Localize("matchResultsDraw");
			}
		}

		StartCoroutine(Animate());
	}

	public override bool Close()
	{
		Debug.Log("CLOSE");
		// Unhooks any pending capture and Facebook callbacks so a share started here cannot run
		// after the screen closes.
		postRenderNotifier.OnPostRenderEvent -= OnPostRender;
		StopAllCoroutines();

		FacebookController.Instance.OnLoginSuccessful -= OnLoginSucessful;
		FacebookController.Instance.OnLoginFailed -= OnLoginFailed;
		FacebookController.Instance.OnReauthorizationSuccess -= OnReauthorizationSuccess;
		FacebookController.Instance.OnReauthorizationFailed -= OnReauthorizationFailed;

		return base.Close();
	}

	/// <summary>
	/// Each call handles one missing step: it logs in, or it asks for publish permission. The
	/// matching success handler calls Share again, and only once both are in place does it arm the
	/// capture.
	/// </summary>
	void Share()
	{
        if (!FacebookController.Instance.IsSessionValid())
        {
			Debug.Log("[Post Result] Not Logged");
			FacebookController.Instance.OnLoginSuccessful += OnLoginSucessful;
			FacebookController.Instance.OnLoginFailed += OnLoginFailed;
			
			FacebookController.Instance.Login();
			return;
		}
		if(!FacebookController.Instance.PublishPermitted())
		{
			Debug.Log("[Post Result] Publish NOT Permitted");
			FacebookController.Instance.OnReauthorizationSuccess += OnReauthorizationSuccess;
			FacebookController.Instance.OnReauthorizationFailed += OnReauthorizationFailed;

			FacebookController.Instance.ReauthorizeWithPublishPermission();
			return;
		}
		Debug.Log("[Post Result] Publish Permitted");
		shareButton.gameObject.SetActive(false);
		postRenderNotifier.OnPostRenderEvent += OnPostRender;
	}

    void OnLoginSucessful()
	{
		Debug.Log("[Post Result] OnLoginSucessful");
		FacebookController.Instance.OnLoginSuccessful -= OnLoginSucessful;
		FacebookController.Instance.OnLoginFailed -= OnLoginFailed;
		
		// The callback can arrive after the screen is gone or hidden, in which case the share is
		// dropped.
		if(this.gameObject == null || !this.gameObject.activeSelf)
			return;

		Share();
	}

	void OnLoginFailed()
	{
		Debug.Log("[Post Result] OnLoginFailed");
		FacebookController.Instance.OnLoginSuccessful -= OnLoginSucessful;
		FacebookController.Instance.OnLoginFailed -= OnLoginFailed;
	}

	void OnReauthorizationSuccess()
	{
		Debug.Log("[Post Result] OnReauthorizationSuccess");
		FacebookController.Instance.OnReauthorizationSuccess -= OnReauthorizationSuccess;
		FacebookController.Instance.OnReauthorizationFailed -= OnReauthorizationFailed;

		if(this.gameObject == null || !this.gameObject.activeSelf)
			return;
		
		Share();
	}

	void OnReauthorizationFailed()
	{
		Debug.Log("[Post Result] OnReauthorizationFailed");
		FacebookController.Instance.OnReauthorizationSuccess -= OnReauthorizationSuccess;
		FacebookController.Instance.OnReauthorizationFailed -= OnReauthorizationFailed;
	}

	/// <summary>
	/// Runs from the post-render event so the frame is fully drawn when it is read. It unsubscribes
	/// first, so only one frame is captured per share.
	/// </summary>
	void OnPostRender()
	{
		postRenderNotifier.OnPostRenderEvent -= OnPostRender;
		Debug.Log("[Post Result] Posting on Facebook");
	   
		float porcStack = 0.75f;
		Texture2D tex = new Texture2D(Screen.width,(int)(Screen.height*porcStack));
		// Screen reads start at the bottom-left, so starting at 25% of the height captures the top
		// 75%. On an 800-pixel-high screen that is 600 rows read from y = 200.
		tex.ReadPixels(new Rect(0, (int)(Screen.height*(1-porcStack)),Screen.width,(int)(Screen.height*porcStack)), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToJPG();
		Facebook.instance.postImage(
			bytes,
			string.Empty,
			(msg, obj) => {
				Debug.Log("Enviado");
			});	
	}
	
	void NextMatch()
	{
		if (ParametersData.MatchEnergyCost > PlayerData.Energy)
		{
			// Passes the energy shortfall to the upsell popup. For example, a cost of 5 with 3
			// energy passes 2.
			UIUpSellPopUp.Instance.SetAndOpen(0, 0, 0, null, ParametersData.MatchEnergyCost - PlayerData.Energy);
			return;
		}

		animated = false;
		
		SoundMusicManager.Play("BGM_Match");
		
		var dataRematch = new Dictionary<string, object>();
		dataRematch.Add("RematchClicked", string.Empty);
		AnalyticsManager.RematchClicked(dataRematch);
		
		if (this.OnNextMatch != null) this.OnNextMatch(true);
	}

	void ChangeToNextMatch()
	{
	}

	void OnMatchError()
	{
		if (this.OnNextMatch != null) this.OnNextMatch(false);
	}

	/// <summary>
	/// After every animation jumps to its end, Update sees them all Done and shows the buttons on
	/// the next frame.
	/// </summary>
	void Skip()
	{
		StopAllCoroutines();
		
		foreach (IUIAnimation animation in animations)
		{
			animation.Skip();
		}
	}
	
	void Club()
	{
		var dataClub = new Dictionary<string, object>();
		dataClub.Add("ClubClicked", string.Empty);
		AnalyticsManager.ClubClicked(dataClub);
		
		if (this.OnClubClicked != null) this.OnClubClicked();
	}

	void OnEnergyUpdated(int newEnergy)
	{
		foreach (UILabel label in this.currentEnergyLabel)
		{
			label.text = newEnergy.ToString();
		}
	}

	void OnEnergyTimerUpdated(float amount)
	{
		energyTimer.fillAmount = amount;	
	}

	IEnumerator Animate()
	{
		// Re-enables Update so it can watch for the animations to finish.
		this.enabled = true;
		
		foreach (IUIAnimation anim in animations)
		{
			StartCoroutine(anim.Animate());			
		}
		
		yield return null;
	}

	public void ShowStore()
	{
		if (storeScreen == null)
		{
			GameObject storeGameObject = Instantiate(storeGameObjectPrefab) as GameObject;
			
			Vector3 position = storeGameObject.transform.localPosition;
			Vector3 newScale = storeGameObject.transform.localScale;
			Quaternion newRotation = storeGameObject.transform.localRotation;
			
			storeGameObject.transform.parent = this.transform.parent;
			position.z = -100f;
			storeGameObject.transform.localPosition = position;
			storeGameObject.transform.localScale = newScale;
			storeGameObject.transform.localRotation = newRotation;
			
			storeScreen = storeGameObject.GetComponent<UIStoreScreen>();
		}

		// The tab is set before Open so the store opens on the energy tab.
		storeScreen.TabToOpen = "Energy";
		storeScreen.Open();
	}
}
