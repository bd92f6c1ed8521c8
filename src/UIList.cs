using UnityEngine;

/// <summary>
/// Base of a list of UI items: Init places a new item under the list.
/// </summary>
public class UIList : MonoBehaviour
{
	/// <summary>
	/// Parents the item to this list with unit scale and lays out the grid, if there is one.
	/// </summary>
	public void Init(GameObject item)
	{
		item.transform.parent = transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.layer = gameObject.layer;

		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();
	}
}
