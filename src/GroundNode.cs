/*
 * Waypoint in the walkable graph that also stores per-search A* state: open and closed flags,
 * parent, accumulated cost and a lazily computed straight-line estimate to the goal. PathFinding
 * resets that state through NewSearch before each run. Awake makes neighbor links two-way. The
 * random-neighbor methods skip obstructed nodes, with a coach variant that also honours
 * availableForCoach.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundNode : MonoBehaviour 
{
    public bool obstructed;
    public List<GroundNode> neighbors;

    public bool availableForCoach = true;

    protected Transform cachedTransform;

    protected bool inClosedList, inOpenedList;
    protected GroundNode currentGoalNode;
    protected GroundNode parent;
    protected float accumulated, estimated;

    public Transform CachedTransform 
    {
        get
        {
            if (cachedTransform == null) 
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    public Vector3 Position 
    {
        get { return CachedTransform.position; }
    }

    public bool InClosedList
    {
        get { return inClosedList; }
        set { inClosedList = value; }
    }

    public bool InOpenedList
    {
        get { return inOpenedList; }
        set { inOpenedList = value; }
    }

    public GroundNode Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public float Accumulated
    {
        get { return accumulated; }
        set { accumulated = value; }
    }

    public float Estimated
    {
        get 
        {
            // -1 marks the estimate as not yet computed for this search; it is computed once,
            // needs currentGoalNode, e.g. node at (0,0,0) and goal at (3,0,4) gives 5.
            if (estimated == -1f)
            {
                estimated = Vector3.Distance(this.Position, currentGoalNode.Position);
            }

            return estimated; 
        }
    }

    public float Cost
    {
        // Total A* score, e.g. two steps of 1.51 plus estimate 5 gives 8.02.
        get { return Accumulated + Estimated; }
    }

    public void Awake() 
    {
        this.cachedTransform = transform;

        foreach (GroundNode node in this.neighbors) 
        {
            // Null checks let empty or unset neighbor slots be skipped while adding the reverse
            // link.
            if (node != null && node.neighbors != null && !node.neighbors.Contains(this)) 
            {
                node.neighbors.Add(this);
            }
        }
    }

    public void OnDrawGizmos() 
    {
        Gizmos.DrawSphere(this.transform.position, 1f);

        foreach (GroundNode node in neighbors) 
        {
            Gizmos.DrawLine(this.transform.position, node.transform.position);
        }
    }

    public GroundNode GetRandomNeighbor()
    {
        // Needs at least one unobstructed neighbor for the indexing to succeed.
        List<GroundNode> list = this.neighbors.FindAll(n => n.obstructed == false);
        return list[Random.Range(0, list.Count)];
    }

    //coach
    public GroundNode GetRandomNeighbor(GroundNode except, bool isCoach = true) 
    {
        List<GroundNode> list = this.neighbors.FindAll(n => n.obstructed == false);

        if (isCoach) 
        {
            list = list.FindAll(n => n.availableForCoach == true);
        }

        if (except && list.Count > 1) 
        {
            list.Remove(except);
        }

        if (list.Count == 0) 
        {
            // When filtering leaves nothing, any neighbor is returned, obstructed or not.
            return this.neighbors[Random.Range(0, this.neighbors.Count)];
        }

        return list[Random.Range(0, list.Count)];
    }

    public GroundNode GetRunnerNeighbor() 
    {
        // Runners always take the first neighbor, so their route follows the order of each node's
        // neighbors list.
        return neighbors[0];
    }

    public void NewSearch(GroundNode toNode) 
    {
        this.currentGoalNode = toNode;
        this.parent = null;
        this.accumulated = 0;
        // Resets the estimate to the -1 sentinel so Estimated recomputes it for the new goal.
        this.estimated = -1;
        this.inClosedList = false;
        this.inOpenedList = false;
    }

    public bool IsNeighbor(GroundNode node) 
    {
        foreach (GroundNode otherNode in this.neighbors) 
        {
            if (otherNode == node) 
            {
                return true;
            }
        }

        return false;
    }
}
