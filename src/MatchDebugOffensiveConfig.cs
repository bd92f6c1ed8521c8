/*
 * Debug setup for an offensive event, with a reaction that also names its side.
 */
using UnityEngine;

public class MatchDebugOffensiveConfig : MatchDebugConfig
{
    public PreAction preAction;
    public Action action;
    public Reaction reaction;

    [System.Serializable]
    public class Reaction
    {
        /// <summary>
        /// Which side's reaction this describes.
        /// </summary>
        public Side side;
        public GameObject prefab;
        public bool prefabHideKeeper;
        public GameObject nextPrefab;
        public bool nextPrefabHideKeeper;
    }
}
