/*
 * Runs an A* search over GroundNodes, where each step costs a fixed 1.51 and the heuristic is
 * straight-line distance to the goal. Search state lives in static lists and on the nodes
 * themselves, so searches must not run concurrently. The result excludes the start and ends with
 * the goal. It is empty when the goal is obstructed or unreachable, and holds only the goal when
 * it is a direct neighbor. The nodes list must cover every node the search can reach, since only
 * those are reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PathFinding {
    private const float nodeDistance = 1.51f;

    private static List<GroundNode> opened;
    private static List<GroundNode> closed;

    private static GroundNode currentNode;

    public static List<GroundNode> Find(List<GroundNode> nodes, GroundNode fromNode, GroundNode toNode) {
        List<GroundNode> path = new List<GroundNode>();

        // Se o destino for um obstáculo, aborta
        if (toNode.obstructed) 
        {
            return path;
        }

        // Se o destino for um vizinho, aborta
        foreach (GroundNode node in fromNode.neighbors) 
        {
            if (node != toNode) 
            {
                continue;
            }

            path.Add(node);
            return path;
        }

        // Inicializando o algoritmo
        opened = new List<GroundNode>();
        closed = new List<GroundNode>();

        currentNode = fromNode;

        // Clears per-node state from any earlier search and points each node's estimate at the new
        // goal.
        foreach (GroundNode node in nodes) 
        {
            node.NewSearch(toNode);
        }

        AddToOpened(currentNode);

        // while destino não encontrado
        while (currentNode != toNode) 
        {
            // An empty open list before reaching the goal means it is unreachable, so the empty
            // path is returned.
            if (opened.Count == 0)
            {
                return path;
            }

            // Pega o melhor nó adjascênte ao atual
            currentNode = BestNode();

            AddToClosed(currentNode);

            foreach (GroundNode node in currentNode.neighbors) 
            {
                // Não aceita obstáculos
                if (node.obstructed) 
                {
                    continue;
                }

                // Step cost is uniform regardless of real distance: three steps from the start
                // accumulate 4.53.
                float nodeAccumulated = currentNode.Accumulated + PathFinding.nodeDistance;

                if (node.InClosedList || node.InOpenedList) 
                {
                    // A cheaper route to an already seen node relinks its parent to the current
                    // node.
                    if (nodeAccumulated < node.Accumulated) 
                    {
                        node.Accumulated = nodeAccumulated;
                        node.Parent = currentNode;
                    }
                    
                    continue;
                }

                if (!node.InClosedList && !node.InOpenedList) 
                {
                    AddToOpened(node);

                    node.Accumulated = nodeAccumulated;
                    node.Parent = currentNode;
                }
            }
        }

        // Follows parents back from the goal; the start has no parent, so it is left out. For A to
        // B to C this collects C, B and the reverse gives B, C.
        while (currentNode.Parent != null) 
        {
            path.Add(currentNode);
            currentNode = currentNode.Parent;
        }

        path.Reverse();

        return path;
    }

    private static GroundNode BestNode() 
    {
        // Linear scan for the lowest Cost; on ties the earlier node in the open list wins.
        if (opened.Count == 1) 
        {
            return opened[0];
        }

        GroundNode n = opened[0];

        for (int i = 1; i < opened.Count; ++i) 
        {
            GroundNode node = opened[i];
            if (node.Cost < n.Cost) 
            {
                n = node;
            }
        }

        return n;
    }

    private static void AddToClosed(GroundNode node) 
    {
        closed.Add(node);
        node.InClosedList = true;

        // Moving a node to closed takes it out of the open list so BestNode cannot pick it again.
        if (node.InOpenedList) 
        {
            node.InOpenedList = false;
            opened.Remove(node);
        }
    }

    private static void AddToOpened(GroundNode node) 
    {
        opened.Add(node);
        node.InOpenedList = true;

        if (node.InClosedList) 
        {
            node.InOpenedList = false;
            closed.Remove(node);
        }
    }
}
