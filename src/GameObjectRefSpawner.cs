/*
 * Spawns the References entry named referenceName as a child when it is a GameObject.
 */
using UnityEngine;

public class GameObjectRefSpawner : MonoBehaviour {
	[SerializeField]
	string referenceName;

	void Awake() {
		GameObject go = References.Instance.Get(referenceName) as GameObject;
		if(go != null) SolriMex.InstantiateAsChild(transform, go);
	}
}
