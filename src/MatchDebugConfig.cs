/*
 * Abstract asset base for debug match setups, holding a celebration prefab and pre-action and
 * action descriptions.
 */
using UnityEngine;

public abstract class MatchDebugConfig : ScriptableObject
{
    public GameObject commemoration;

    [System.Serializable]
    public class PreAction
    {
        public GameObject rootSpot;
        public Talent leftTalent;
        public GameObject leftPrefab;
        public Talent rightTalent;
        public GameObject rightPrefab;
    }

    [System.Serializable]
    public class Action
    {
        public bool isSignatureMove;
        public GameObject prefab;
    }
}
