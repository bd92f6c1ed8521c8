/*
 * Base for social platform adapters. Subclasses set the static Active instance and override
 * reporting, login and the server id update, which here do nothing beyond a log. IsAuthenticated
 * is the shared state: setting it raises the static success or failure event, and when the game
 * session is logged in it also pushes the platform id to the server. Awake also pushes the id once
 * all data has loaded, if the platform is already authenticated by then.
 */
using System;
using UnityEngine;

public class SocialPlatform : MonoBehaviour 
{
    public static event Action OnAuthenticationSuccess;
    public static event Action OnAuthenticationFail;

    private static SocialPlatform active;
    public static SocialPlatform Active
    {
        get
        {
            return active;
        }

        protected set
        {
            active = value;
        }
    }

    private bool isAuthenticated;

    public bool IsAuthenticated
    {
        get
        {
            return isAuthenticated;
        }

        // The first assignment always runs, even with false, because TriedAuthenticate starts
        // false; later assignments of an unchanged value are ignored. For example, setting false,
        // false, then true raises the fail event once and then the success event.
        set
        {
            if (TriedAuthenticate && isAuthenticated == value)
            {
                return;
            }

            TriedAuthenticate = true;
            isAuthenticated = value;

            Debug.Log("[SocialPlatform] IsAuthenticated " + isAuthenticated);

            if (isAuthenticated)
            {
                if (SessionManager.IsLogged)
                {
                    UpdateServerID();
                }

                if (OnAuthenticationSuccess != null)
                {
                    OnAuthenticationSuccess();
                }
            }
            else if (OnAuthenticationFail != null)
            {
                OnAuthenticationFail();
            }
        }
    }

    public bool TriedAuthenticate { get; private set; }

    public virtual string UserID { get; protected set; }

    protected virtual void Awake()
    {
        DataManager.OnAllDataLoaded += () => 
        {
            if (IsAuthenticated)
            {
                UpdateServerID();
            }
        };
    }

    public virtual void ReportProgress(string achievementID, float currentStep, float totalSteps, Action<bool> callback = null) 
    {
        Debug.Log("[SocialPlatform] Report Progress: id: " + achievementID + " currentStep: " + currentStep + " target: " + totalSteps);
    }

    public virtual void ReportScore(string leaderboardID, long score, Action<bool> callback = null) {}

    public virtual void Login() {}

    protected virtual void UpdateServerID() {}
}
