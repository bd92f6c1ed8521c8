/*
 * On wake, computes how wide the screen is compared with 4:3 and scales this object uniformly by
 * that ratio. It divides every descendant's local z by the ratio, so their depth stays the same
 * after scaling. It then gives each draggable panel a fixed clip rectangle whose height and centre
 * depend on the ratio.
 */
using UnityEngine;

public class FitToScreenSize : MonoBehaviour {

	float xProportion = 4f;
	float yProportion = 3f;
	public UIPanel[] draggablePanels;

    void Awake()
    {
		// The ratio is 1 at 4:3; at 16:9 it is 1.778 / 1.333, about 1.333.
		float currentProportion = (float)Screen.width / (float)Screen.height /  (xProportion/yProportion);

		updateChildren( transform, currentProportion );

		
		Vector3 currentScale = new Vector3(currentProportion,currentProportion,currentProportion);
		transform.localScale = currentScale;

		// At ratio 1.333, extra is 150 * (1 - 1.333) = -50, so the clip centre y becomes 261 and
		// the height becomes 550.
		float extra = (150f * (1.0f-currentProportion));

		Vector4 currentSize = new Vector4(0, 286 + extra/2, 1364f, 600 + extra);
		foreach( UIPanel panel in draggablePanels ){
			panel.clipRange = currentSize;
		}
	}



	/// <summary>
	/// Recurses through all descendants, not just direct children.
	/// </summary>
	private void updateChildren( Transform transform, float scale )
	{
		foreach(Transform child in transform)
		{
			Vector3 offset = child.localPosition;
			offset.z = offset.z / scale;
			child.localPosition = offset;
			
			updateChildren(child, scale);
		}
	}
}
