using UnityEngine;
using System;

/// <summary>
/// Spawns club objects from their asset ids through the asset manager. OnSpawnerInitialized is
/// raised once the assets are up to date (at Start if they already are).
/// </summary>
public class Spawner : MonoBehaviour
{
	public static event Action OnSpawnerInitialized;

	static Spawner instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (AssetManager.AllAssetsUpdated)
			Initialized();
		else
			AssetManager.OnAllAssetsUpdated += Initialized;
	}

	void OnDestroy()
	{
		AssetManager.OnAllAssetsUpdated -= Initialized;
		if (instance == this)
			instance = null;
	}

	void Initialized()
	{
		AssetManager.OnAllAssetsUpdated -= Initialized;
		if (OnSpawnerInitialized != null)
			OnSpawnerInitialized();
	}

	/// <summary>
	/// A new instance of the asset at the given place; with asChild it is parented to the spawner.
	/// Returns null when the asset cannot be found.
	/// </summary>
	public static GameObject Spawn(string assetId, Vector3 position, Quaternion rotation, bool asChild)
	{
		UnityEngine.Object original = AssetLoader.Load(assetId);
		if (original == null)
		{
			Debug.LogError("Spawner: no asset " + assetId);
			return null;
		}

		GameObject spawned = (GameObject)Instantiate(original, position, rotation);
		if (asChild && instance != null)
			spawned.transform.parent = instance.transform;
		return spawned;
	}
}
