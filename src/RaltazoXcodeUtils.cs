/*
 * Declares an empty plain class with no members, not a MonoBehaviour.
 */
using UnityEngine;

public class RaltazoXcodeUtils
{
}
