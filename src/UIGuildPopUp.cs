/*
 * Declares a guild pop-up type that adds nothing to UIPopUp and inherits all of its behaviour.
 */
using UnityEngine;

public class UIGuildPopUp : UIPopUp 
{

}
