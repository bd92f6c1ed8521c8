/*
 * Three seconds after start, replaces this object's UILabel font with dynamicFont.
 */
using UnityEngine;
using System.Collections;


public class ChangeFont : MonoBehaviour 
{
	public UIFont dynamicFont;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(3f);
		
        var label = GetComponent<UILabel>();
        label.font = dynamicFont;
    }
}
