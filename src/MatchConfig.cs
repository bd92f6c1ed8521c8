/*
 * Asset holding the tables that FieldViewer3DInGame uses to build event scenes and choose
 * animations and celebrations.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchConfig : ScriptableObject
{
    /// <summary>
    /// Seconds each animation step may run before Update forces the next one; it also caps reported
    /// finish times.
    /// </summary>
    public float animationLimitTime = 3;
    public List<FieldViewer3DInGame.Defense> defenses;
    public List<FieldViewer3DInGame.DefenseGroups> defenseGroups;
    public List<FieldViewer3DInGame.OffenseRootSpots> offenseRootSpots;
    public List<FieldViewer3DInGame.SignatureMoveAnimation> signatureMoveAnimations;
    public List<GameObject> playerGoalCommemorations;
    public List<GameObject> rivalGoalCommemorations;
}
