/*
 * Connects the social platform base to Google Play Game Services on Android. On other platforms,
 * Awake returns after the base setup, and OnDestroy and both report methods return at once. On
 * Android, Awake makes this instance the active platform and listens for authentication results.
 * Those results set IsAuthenticated in the base, which raises its success or failure events and
 * updates the server id. Achievement progress becomes a step increment or an unlock, and scores
 * are submitted; both happen only once the player is authenticated.
 */
using System;
using Prime31;
using UnityEngine;

public class GooglePlaySocialPlatform : SocialPlatform
{
    /// <summary>
    /// Allows one authentication retry after the first failure; the retry clears it.
    /// </summary>
    private bool silentAttempt = true;

    public override string UserID
    {
        get
        {
            // Read from the plugin on each access, not cached.
            return PlayGameServices.getLocalPlayerInfo().playerId;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        Debug.Log("[ACHIEVEMENTS] Active = GooglePlay");

        Active = this;

        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += authenticationFailedEvent;

        PlayGameServices.setWelcomeBackToastSettings(GPGToastPlacement.Top, 0);
        PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 0);
        PlayGameServices.enableDebugLog(true);
    }

    private void OnDestroy()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
    }

    /// <summary>
    /// Nothing is sent when the stored completed steps already reach currentStep. Below the
    /// achievement's step count, the floored difference is sent as an increment, so completed 3 and
    /// current 5.7 give 2. At or past the step count, the achievement is unlocked instead.
    /// </summary>
    public override void ReportProgress(string achievementID, float currentStep, float totalSteps, Action<bool> callback)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if (!IsAuthenticated)
        {
            return;
        }

        // An achievement id missing from the metadata returns without reporting.
        var achievement = PlayGameServices.getAllAchievementMetadata().Find(data => data.achievementId == achievementID);
        if (achievement == null)
        {
            return;
        }

        if (achievement.completedSteps >= currentStep)
        {
            return;
        }

        if (currentStep < achievement.numberOfSteps)
        {
            int increment = Mathf.FloorToInt(currentStep - achievement.completedSteps);
            if (increment > 0)
            {
                PlayGameServices.incrementAchievement(achievementID, increment);
            }
        }
        else
        {
            Debug.Log("Unlock: " + achievementID);
            PlayGameServices.unlockAchievement(achievementID, true);
        }
    }

    public override void ReportScore(string leaderboardID, long score, Action<bool> callback)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if (!IsAuthenticated)
        {
            return;
        }

        PlayGameServices.submitScore(leaderboardID, score);
    }

    public override void Login()
    {
        base.Login();

        // Logs the game session in with the Play player id.
        SessionManager.LoginWithGoogle(UserID);
    }

    /// <summary>
    /// Sends the Play id only when the session has none yet, so a later authentication does not
    /// send it again.
    /// </summary>
    protected override void UpdateServerID()
    {
        base.UpdateServerID();

        if (SessionManager.GooglePlayID == string.Empty || SessionManager.GooglePlayID == null)
        {
            Debug.Log("GooglePlay Updating Server ID: " + UserID);

            SessionManager.GooglePlayID = UserID;

            Server.Request(RequestType.UpdateGoogleId, UserID);
        }
    }

    private void Authenticate()
    {
        if (Application.platform == RuntimePlatform.Android && !PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
        }
    }

    private void authenticationSucceededEvent(string id)
    {
        IsAuthenticated = true;
    }

    /// <summary>
    /// The first failure makes one more authenticate call if the player is still not signed in;
    /// later failures only set the flag.
    /// </summary>
    private void authenticationFailedEvent(string error)
    {
        Debug.Log("Game Play Services login error: " + error);

        IsAuthenticated = false;

        if (silentAttempt)
        {
            silentAttempt = false;

            if (Application.platform == RuntimePlatform.Android && !PlayGameServices.isSignedIn())
            {
                PlayGameServices.authenticate();
            }
        }
    }
}
