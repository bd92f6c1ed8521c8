/*
 * Ground-node subtype for runner routes, reusing GroundNode's Awake linking.
 */
using UnityEngine;

public class RunnersGroundNode : GroundNode
{
    private void Awake()
    {
        base.Awake();
    }
}
