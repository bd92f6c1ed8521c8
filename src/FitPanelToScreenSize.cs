/*
 * On wake, rescales the UIPanel's clip width by the screen aspect ratio relative to a reference
 * ratio of 1.33.
 */
using UnityEngine;

public class FitPanelToScreenSize : MonoBehaviour
{
	float proportion = 1.33f;

	void Awake()
	{
		UIPanel panel = GetComponent<UIPanel>();
		float currentProportion = (float)Screen.width / (float)Screen.height;
		Vector4 currentSize = panel.clipRange;
		// In NGUI's clipRange, z is the width; x, y and the height in w are left as they are.
		currentSize.z = (currentProportion * currentSize.z) / proportion;
		panel.clipRange = currentSize;
	}
}
