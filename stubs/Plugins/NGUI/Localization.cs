// Stand-in for NGUI 2.x Localization: no language files are shipped, so every key is returned as it is.
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	public static Localization instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = (Localization)Object.FindObjectOfType(typeof(Localization));
				if (mInst == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInst = go.AddComponent<Localization>();
				}
			}
			return mInst;
		}
	}

	public string Get(string key) { return key; }

	/// <summary>Same answer as instance.Get(key); safe from any thread since it touches no object.</summary>
	public static string Localize(string key) { return key; }
}
