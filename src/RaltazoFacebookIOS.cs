/*
 * Declares a MonoBehaviour with no members.
 */
using System;
using Prime31;
using UnityEngine;
using Random = UnityEngine.Random;

public class RaltazoFacebookIOS : MonoBehaviour
{
}
