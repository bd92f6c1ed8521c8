/*
 * Waypoint for flying birds, whose Awake makes every neighbor link two-way, with a random-neighbor
 * picker that can avoid the node just left.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirNode : MonoBehaviour 
{
    public List<AirNode> neighbors;

    Transform cachedTransform;

    public Vector3 Position 
    {
        get 
        {
            // Caches the transform on first use in case Position is read before Awake.
            if (cachedTransform == null && transform != null) 
            {
                cachedTransform = transform;
            }

            return cachedTransform.position;
        }
    }

    public void Awake() 
    {
        this.cachedTransform = transform;

        foreach (AirNode node in this.neighbors) 
        {
            if (!node.neighbors.Contains(this)) 
            {
                node.neighbors.Add(this);
            }
        }
    }

    public AirNode GetRandomNeighbor(AirNode except = null) 
    {
        List<AirNode> aux = new List<AirNode>(this.neighbors);

        // The excluded node is removed only when another choice remains; the list needs at least
        // one neighbor for the indexing below.
        if (except && aux.Count > 1) 
        {
            aux.Remove(except);
        }

        return aux[Random.Range(0, aux.Count)];
    }

	
}
