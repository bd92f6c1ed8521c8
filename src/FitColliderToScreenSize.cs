/*
 * On wake, rescales the BoxCollider's x size by the screen aspect ratio relative to a reference
 * ratio of 1.33.
 */
using UnityEngine;

public class FitColliderToScreenSize : MonoBehaviour
{
	float proportion = 1.33f;
	
    void Awake()
    {
		BoxCollider collider = GetComponent<BoxCollider>();
		float currentProportion = (float)Screen.width / (float)Screen.height;
		Vector3 currentSize = collider.size;
		// For a 16:9 screen (about 1.78), an x size of 100 becomes 1.78 * 100 / 1.33, about 134.
		currentSize.x = (currentProportion * currentSize.x) / proportion;
		collider.size = currentSize;
	}
}
