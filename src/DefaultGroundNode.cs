/*
 * Ground-node subtype for ordinary characters, reusing GroundNode's Awake linking.
 */
using UnityEngine;

public class DefaultGroundNode : GroundNode
{
    private void Awake()
    {
        base.Awake();
    }
}
