/*
 * Debug setup for a defensive event, with a player-helper flag and a reaction plus an optional
 * follow-up prefab.
 */
using UnityEngine;

public class MatchDebugDefensiveConfig : MatchDebugConfig
{
    public PreActionDefensive preAction;
    public Action action;
    public Reaction reaction;

    [System.Serializable]
    public class PreActionDefensive : PreAction
    {
        public bool showPlayerHelper;
    }

    /// <summary>
    /// The reaction prefab and an optional next prefab, each with its own flag for hiding the
    /// keeper.
    /// </summary>
    [System.Serializable]
    public class Reaction
    {
        public GameObject prefab;
        public bool prefabHideKeeper;
        public GameObject nextPrefab;
        public bool nextPrefabHideKeeper;
    }
}
