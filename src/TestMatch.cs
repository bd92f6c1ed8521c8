/*
 * Debug screen for starting a match. Once DataManager reports all data loaded, it shows the
 * rival's name and talent points from MatchData. Its button starts a match with an empty signature
 * move list. Event handlers are attached in Awake and removed in OnDestroy, and only a successful
 * new match produces output, as a console print.
 */
using GameData;
using System.Collections.Generic;
using UnityEngine;

public class TestMatch : MonoBehaviour
{
    private void Awake()
    {
        DataManager.OnAllDataLoaded += OnAllDataLoaded;
        MatchData.OnNewMatchSuccess += OnNewMatchSuccess;
        MatchData.OnNewMatchError   += OnNewMatchError;
    }

    private void OnDestroy()
    {
        DataManager.OnAllDataLoaded -= OnAllDataLoaded;
        MatchData.OnNewMatchSuccess -= OnNewMatchSuccess;
        MatchData.OnNewMatchError   -= OnNewMatchError;
    }
    
    private void OnGUI()
    {
        // Until AllDataLoaded is true, only the loading label is drawn and no MatchData fields are
        // read.
        if (DataManager.AllDataLoaded == false)
        {
            GUILayout.Label( "Loading data..." );
            return;
        }

        GUILayout.Label("ABOUT YOUR OPPONENT:");
        GUILayout.Label("Name: " + MatchData.RivalName);
        GUILayout.Label("Attack: " + MatchData.RivalTalentPoints.Attack);
        GUILayout.Label("Defense: " + MatchData.RivalTalentPoints.Defense);
        GUILayout.Label("Technique: " + MatchData.RivalTalentPoints.Technique);
        GUILayout.Label("Speed: " + MatchData.RivalTalentPoints.Speed);
        GUILayout.Space(20.0f);

        if (GUILayout.Button("Start Match"))
        {
            // An empty list starts the match without any signature moves.
            MatchData.StartMatch(new List<SignatureMove>());
        }
    }

    private void OnAllDataLoaded()
    {
    }

    private void OnNewMatchSuccess()
    {
        print("Match Success");
    }

    private void OnNewMatchError()
    {
    }
}
