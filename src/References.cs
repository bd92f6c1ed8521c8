/*
 * Looks up scene objects by name from a ReferencesHolder asset, building the lookup dictionary on
 * the first Get.
 */
using UnityEngine;
using System.Collections.Generic;

public class References : MonoBehaviour
{
	private static References instance;

	[SerializeField]
	private ReferencesHolder holder;

	private Dictionary<string,object> dictionary;
	
	public static References Instance
	{
		get
		{
			if (!instance)
			{
				instance = (References)FindObjectOfType(typeof(References));
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	public object Get(string name)
	{
		if (dictionary == null)
		{
			Initialize();
		}
		
		// An unknown name throws KeyNotFoundException.
		return dictionary[name];
	}

	private void Initialize()
	{
		dictionary = new Dictionary<string, object>();
		
		foreach (ReferencesHolder.ObjectReference objRef in holder.objects)
		{
			// Add throws ArgumentException if two entries share a name.
			dictionary.Add(objRef.name, objRef.obj);
		}
	}
}
