/*
 * On Awake, instantiates each prefab in gameObjectPrefabsToInstantiate. With useAsParent, each
 * copy becomes a child of this object at the local origin, with unit scale and no rotation;
 * otherwise it becomes a sibling and keeps the prefab's own local pose.
 */
using UnityEngine;

public class PrefabInstantiator : MonoBehaviour
{
	public string[] prefabsToInstantiate;
	public GameObject[] gameObjectPrefabsToInstantiate;
	public bool useAsParent;

	private void Awake()
	{
		if (prefabsToInstantiate == null)
		{
			return;
		}

		for(int i = 0; i < gameObjectPrefabsToInstantiate.Length; ++i)
		{
			// Note: For controll what we want with intantiated object //////////////////////////////////////////
 			GameObject createdObject = (GameObject)Instantiate(gameObjectPrefabsToInstantiate[i]);
			Vector3 position = Vector3.zero;
			Vector3 scale = Vector3.one;
			Quaternion rotation = Quaternion.identity;
			if (useAsParent)
			{
				position = Vector3.zero;
				scale = Vector3.one;

				createdObject.transform.parent = transform;
			}
			else
			{
				// These are read before reparenting because assigning parent keeps the world pose
				// and changes the local values; they are written back after the branch.
				position = createdObject.transform.localPosition;
				scale = createdObject.transform.localScale;
				rotation = createdObject.transform.localRotation;

				createdObject.transform.parent = transform.parent;
			}
			//////////////////////////////////////////////////////////////////////////////////////////////////////

			createdObject.transform.localPosition = position;
			createdObject.transform.localScale = scale;
			createdObject.transform.localRotation = rotation;
		}
	}
}
