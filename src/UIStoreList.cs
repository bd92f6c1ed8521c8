/*
 * A UIList for one item Category that instantiates store entries from a set of prefabs, using them
 * in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStoreList : UIList 
{
	public Item.Category category;
	public List<GameObject> prefabs;

    int count;

	public Item.Category Category {
		get {
			return category;
		}
	}
	
	public GameObject CreateItem() {
		GameObject go = (GameObject) GameObject.Instantiate(GetPrefab(), Vector2.zero, Quaternion.identity);
		Init(go);
		return go;
	}
	
	protected GameObject GetPrefab() {
        // count keeps rising across calls, so with three prefabs successive items use indices 0,
        // 1, 2, 0.
        return prefabs[count++ % prefabs.Count];
	}
}
