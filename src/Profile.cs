/*
 * An empty MonoBehaviour with no members, so it adds no behaviour.
 */
using UnityEngine;
using SimpleJSON;

public class Profile : MonoBehaviour
{

}
