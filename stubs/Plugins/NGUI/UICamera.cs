// Stand-in for NGUI 2.x UICamera and NGUITools: no raycasts; input is delivered as messages (Notify) by the host or tests.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>
	/// Sends funcName (OnClick, OnPress, OnHover, OnInput...) to go, as NGUI does for a touch that hits it;
	/// like the raycast, an inactive object or one whose collider is off gets nothing.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.collider;
		if (col != null && !col.enabled) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	/// <summary>The first camera whose culling mask contains the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = (Camera)o;
			if ((cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}
}
