/*
 * A ScriptableObject asset listing name-object pairs that References indexes by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReferencesHolder : ScriptableObject
{
	[System.Serializable]
	public class ObjectReference
	{
		public string name;
		public UnityEngine.Object obj;
	}
	
	public List<ObjectReference> objects;
}
