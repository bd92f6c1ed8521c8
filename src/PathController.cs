/*
 * Moves an object along an iTweenPath over a fixed duration, scaled by the shared match time scale
 * unless ignoreTimeScale is set. Start converts the path nodes to world points once; LateUpdate
 * then samples the path and turns the object toward a target or along its motion.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Path controller.
/// </summary>
[RequireComponent(typeof(iTweenPath))]
public class PathController : MonoBehaviour
{
    #region Vars
    public bool orientToPath;
    public Transform lookTarget;
    public bool globalPosition;
    public bool ignoreTimeScale;
    public float time = 10;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    public int transformDepth = 2;
    #endregion

    #region Private Vars
    Transform cachedTransform;
    Vector3 prefabPosition;
    Vector3[] path;
    float currentTime;
    Vector3 lastPosition;
    Vector3 direction;
    #endregion end Private Vars

    #region Awake Methods
    void Awake()
    {
        cachedTransform = transform;
        prefabPosition = transform.parent.position;
        lastPosition = cachedTransform.position;
    }
    
    void Start()
    {
        List<Vector3> nodes = GetComponent<iTweenPath>().nodes;
        
        if(!globalPosition)
        {
            Transform parent = cachedTransform.parent;

            // transformDepth picks the ancestor whose position and rotation are used: 1 is the
            // parent, 2 the grandparent, and so on.
            for(int i = 1; i < transformDepth; i++)
            {
                parent = parent.parent;
            }

            Vector3 center = parent.position;
            Quaternion rot = parent.rotation;

            // Each node is rotated around the prefab position and shifted by the ancestor
            // position; e.g. (1,0,0) with the prefab at the origin, a 90 degree yaw and the
            // ancestor at (5,0,0) becomes (5,0,-1).
            for(int i = 0; i < nodes.Count; i++)
            {
                nodes[i] -= prefabPosition;
                nodes[i] = rot * nodes[i];
                nodes[i] += prefabPosition;
                nodes[i] += center;
            }
        }
        
        cachedTransform.position = nodes[0];
        
        path = nodes.ToArray();
    }

    void LateUpdate ()
    {
        if(ignoreTimeScale)
        {
            // currentTime is a 0 to 1 fraction of the path; with time 10 and a time scale of 0.5,
            // the run takes 20 seconds.
            currentTime += Time.deltaTime / time;
        }
        else
        {
            currentTime += (Time.deltaTime * MatchEventTimeController.TimeScale) / time;
        }

        // Past the end nothing more is written, so the object rests at its last sampled point
        // until Reset.
        if(currentTime > 1)
            return;

        Vector3 position = iTween.PointOnPath(path, currentTime);
        cachedTransform.position = position;

        // Direction only updates when the object moved, which avoids normalizing a zero vector
        // while paused.
        if(position != lastPosition)
        {
            direction = (position - lastPosition).normalized;
        }
        lastPosition = position;

        if(lookTarget)
        {
            cachedTransform.LookAt(lookTarget);
        }
        else if(orientToPath)
        {         
            cachedTransform.LookAt(position + direction);
        }
    }
    #endregion end Awake Methods

    #region API Methods
    public void Reset()
    {
        currentTime = 0;
    }
    #endregion end API Methods
}
