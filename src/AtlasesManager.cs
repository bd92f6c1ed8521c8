using UnityEngine;

/// <summary>
/// Keeps the quality of the texture atlases in use; it must not change while materials are loaded.
/// </summary>
public class AtlasesManager : MonoBehaviour
{
	static AtlasesManager instance;

	public static AtlasesManager Instance
	{
		get
		{
			if (!instance)
				instance = (AtlasesManager)FindObjectOfType(typeof(AtlasesManager));
			if (!instance)
				instance = new GameObject("AtlasesManager").AddComponent<AtlasesManager>();
			return instance;
		}
	}

	public AtlasQualityModes AtlasQualityMode = AtlasQualityModes.High;

	void Awake()
	{
		instance = this;
	}
}
