/*
 * A MonoBehaviour with no members, so adding it changes no behaviour by itself.
 */
using UnityEngine;

public class UIMainSpriteButton : MonoBehaviour {

}
