/*
 * Singleton loading screen that turns login and startup events into a 0–100 progress bar with
 * status text, then loads the next scene. SessionManager, DataManager, AssetManager and
 * ClubController events each add a configured share to Progress. When all assets are updated,
 * GoToNextScene picks Match or Club, and LoadScene maps the async load into the range that is
 * left. Setting Progress to exactly 100 destroys the persistent root, which happens on club
 * initialization or after the Match scene loads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class UILoginProgress : MonoBehaviour {
    public GameObject root;
    public UISlider progressBar;
	public UILabel[] statusLabel;

    public float loginPercent = 30;
    public float startDataPercent = 45;
    public float assetBundlesPercent = 25;

    /// <summary>
    /// Progress already earned when the scene load begins; Update scales the async load on top of
    /// it.
    /// </summary>
    private float totalLoaded = 0;

    /// <summary>
    /// Last async load fraction applied, so the bar only moves forward.
    /// </summary>
    private float lastProgress = 0;

    private AsyncOperation asyncOp;

    private bool isLoading = false;

    /// <summary>
    /// Timestamp of the previous stage, used only for the elapsed-millisecond log lines.
    /// </summary>
    private DateTime time;

    private float progress = 0;
    private float Progress {
        get {
            return progress;
        }
        set {
            progress = value;
            progressBar.sliderValue = progress / 100.0f;
            // This is an exact float comparison, so only a value of exactly 100 tears down the
            // loading screen; 99 or 100.5 leave it alive.
            if (progress == 100) {
                Destroy(root);
            }
        }
    }

    /// <summary>
    /// Share of assetBundlesPercent already added by download updates, so each update adds only the
    /// difference.
    /// </summary>
    private float assetBundlesProgress = 0;

    private bool downloadAssets = true;

    void Awake() {
        // Any earlier instance that survived a scene load is destroyed along with its root, which
        // leaves this one as the single loading screen.
        UnityEngine.Object[] loadingProgresses = FindObjectsOfType(typeof(UILoginProgress));
        foreach (UILoginProgress progress in loadingProgresses) {
            if (progress != this) {
                Destroy(progress.root);
            }
        }

        // keep a reference to this singleton when loading new scenes
        DontDestroyOnLoad(root);

        SessionManager.OnSessionFinished += OnSessionFinished;
        SessionManager.OnLoginAttemptStarted += OnLoginAttemptStarted;
        SessionManager.OnLoginAttemptFinished += OnLoginAttemptFinished;

        DataManager.OnRequestsCompleted += OnRequestsCompleted;
        AssetManager.OnAssetsNeedToBeDownloaded += AssetsNeedToBeDownloaded;
        AssetManager.OnAllAssetsUpdated += OnAllAssetsUpdated;
        AssetManager.OnTotalDownloadProgressUpdated += OnTotalDownloadProgressUpdated;
        ClubController.OnClubInitialized += OnClubInitialized;
		 
		isLoading = false;
        lastProgress = 0;
		// Starts hidden; OnLoginAttemptStarted activates it.
		this.gameObject.SetActive(false);
    }

    void OnDestroy() {
        SessionManager.OnSessionFinished -= OnSessionFinished;
        SessionManager.OnLoginAttemptStarted -= OnLoginAttemptStarted;
        SessionManager.OnLoginAttemptFinished -= OnLoginAttemptFinished;

        DataManager.OnRequestsCompleted -= OnRequestsCompleted;
        AssetManager.OnAssetsNeedToBeDownloaded -= AssetsNeedToBeDownloaded;
        AssetManager.OnAllAssetsUpdated -= OnAllAssetsUpdated;
        AssetManager.OnTotalDownloadProgressUpdated -= OnTotalDownloadProgressUpdated;
        ClubController.OnClubInitialized -= OnClubInitialized;
    }

    void OnEnable() {
        progressBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the async scene.
    /// 
    /// 
    /// </summary>
    /// <param name="scene">Scene.</param>

    private IEnumerator LoadScene(string scene) {
        // Keeps the device awake during the async load, and the system setting is restored after
        // the yield.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // With the defaults 30+45+25 = 100, so the start is held at 99, just below the full bar
        // that destroys the root.
        totalLoaded = Mathf.Min(assetBundlesPercent + loginPercent + startDataPercent, 99.0f);
        isLoading = true;
        asyncOp = Application.LoadLevelAsync(scene);

        yield return asyncOp;

        isLoading = false;
        StartGame();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    private void StartGame() {
        asyncOp.allowSceneActivation = true;
    }

    void Update() {
        if (isLoading && asyncOp.progress >= lastProgress) {
            // Maps the load fraction onto the range from totalLoaded to 99. With totalLoaded at
            // 80, a fraction of 0.5 gives 80 + 19 × 0.5 = 89.5. At the default 99 the bar stays at
            // 99, so this never reaches the 100 that destroys the root.
            Progress = totalLoaded + ((100.0f - totalLoaded - 1.0f) * (asyncOp.progress * 100.0f) / 100.0f);
            lastProgress = asyncOp.progress;
        }
    }

    private void GoToNextScene() {
        if (MatchData.MatchRestored) {
			foreach (UILabel label in statusLabel)
            	label.text = Localization.Localize("loginProgressMatch");
            StartCoroutine(LoadScene("Match"));
            return;
        }

        // A tutorial index of -1 sends the player into a tutorial match and leaves the status text
        // unchanged; any other value goes to the club.
        if (UIGameData.CurrentTutorial == -1) {
            UIGameData.MatchType = MatchType.TutorialMatch;
            StartCoroutine(LoadScene("Match"));
        } else {
			foreach (UILabel label in statusLabel)
            	label.text = Localization.Localize("loginProgressClub");
            StartCoroutine(LoadScene("Club"));
        }
    }

    private void OnSessionFinished() {
		foreach (UILabel label in statusLabel)
			label.text = string.Empty;
    }

    private void OnLoginAttemptStarted() {
        Debug.Log("LOAD PROGRESS: OnLoginStarted");
        this.gameObject.SetActive(true);
        this.time = DateTime.Now;
        Progress = 0;
        assetBundlesProgress = 0;

        // Cleared for each attempt, so the status text says load unless AssetManager reports that
        // a download is needed.
        downloadAssets = false;

        progressBar.gameObject.SetActive(true);
		foreach (UILabel label in statusLabel)
        	label.text = Localization.Localize("loginProgressLogging");
    }
    private void OnLoginAttemptFinished(bool withSuccess) {
        // A failed attempt only hides the screen and adds nothing to Progress.
        if (!withSuccess) {
            this.gameObject.SetActive(false);
            return;
        }

        Debug.Log("LOAD PROGRESS: OnLogged " + (DateTime.Now - this.time).TotalMilliseconds);
        this.time = DateTime.Now;
        Progress += loginPercent;
        progressBar.gameObject.SetActive(true);
		foreach (UILabel label in statusLabel)
       		label.text = Localization.Localize("loginProgressRetrieving");
    }

    private void OnRequestsCompleted() {
        Debug.Log("LOAD PROGRESS: OnRequestsCompleted " + (DateTime.Now - this.time).TotalMilliseconds);
        this.time = DateTime.Now;
        Progress += startDataPercent;
		foreach (UILabel label in statusLabel)
			label.text = downloadAssets? Localization.Localize("loginProgressDownload") : Localization.Localize("loginProgressLoad");
    }

    private void AssetsNeedToBeDownloaded(bool downloadAssets) {
        this.downloadAssets = downloadAssets;
    }

    private void OnAllAssetsUpdated() {
        Progress += assetBundlesPercent;
        assetBundlesProgress = assetBundlesPercent;
        GoToNextScene();
    }

    private void OnTotalDownloadProgressUpdated(float assetsProgress) {
        this.time = DateTime.Now;
        // Turns the reported fraction into points. With the default 25, a fraction of 0.4 becomes
        // 10, and a later 0.6 adds only 15 − 10 = 5.
        assetsProgress *= assetBundlesPercent;
        Progress += (assetsProgress - assetBundlesProgress);
        assetBundlesProgress = assetsProgress;
    }

    private void OnClubInitialized() {
        Debug.Log("LOAD PROGRESS: OnClubInitialized " + (DateTime.Now - this.time).TotalMilliseconds);
        this.time = DateTime.Now;
        // Exactly 100 destroys the root through the setter.
        Progress = 100;
		foreach (UILabel label in statusLabel)
			label.text = string.Empty;
    }

    void OnLevelWasLoaded(int level) {
        // Reaching the Match scene sets 100 and destroys the root; other scenes wait for
        // OnClubInitialized.
        if (Application.loadedLevelName.Equals("Match")) {
            Progress = 100;
			foreach (UILabel label in statusLabel)
				label.text = string.Empty;
            return;
        }
    }
}
