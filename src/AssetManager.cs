/*
 * A singleton that works out which asset bundles are newer on the server than the versions shipped
 * in localAssetVersions, reports whether any of them still have to be downloaded, and serves asset
 * lookups from loaded bundles before falling back to Resources. Awake wires it to DataManager:
 * cache load and save hooks, the arrival of server bundle infos that fills assetsToLoad, and the
 * completion of requests that starts UpdateAssets. Bundle infos are kept across sessions in
 * AssetManager.xml through the nested Data class.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;

// A singleton that manages dynamic assets assurring the loading and availability of the assets maintaining them up to date.
// Local asset versions are provided as a text file with a line per each asset containing its ID separated by a space from the current version, i.e, Resources/BicycleAtlas 2. 
public class AssetManager : MonoBehaviour 
{

	#region Attributes

	/// <summary>
	/// Raised by UpdateAssets right after AllAssetsUpdated becomes true.
	/// </summary>
	public static event Action OnAllAssetsUpdated;
	/// <summary>
	/// The argument is true when at least one outdated bundle is missing from Unity's cache.
	/// </summary>
	public static event Action<bool> OnAssetsNeedToBeDownloaded;
	public static event Action<float> OnTotalDownloadProgressUpdated;
	
	private static AssetManager instance;
	/// <summary>
	/// Falls back to FindObjectOfType before Awake has run; with no AssetManager in the scene it
	/// stays null, and the static members then throw.
	/// </summary>
	private static AssetManager Instance
	{
		get
		{
			if(!instance)
			{
				instance = (AssetManager)FindObjectOfType(typeof(AssetManager));
			}
			
			return instance;
		}
	}
	
	
	//READ ONLY (ASSETMANAGER.TEXT)
	[SerializeField] private TextAsset localAssetVersions;
	/// <summary>
	/// Maps asset id to the version parsed from localAssetVersions.
	/// </summary>
	private Dictionary<string, int> localVersions;
	
	
	
	//WRITE/READ MODE (ASSETMANAGER.XML)
	private Dictionary<string, GameData.AssetBundleInfo> assetBundleInfos;
	private List<GameData.AssetBundleInfo> assetsToLoad;
	private WWW downloadWWW;

	/// <summary>
	/// Counts only outdated bundles that Unity's cache lacks, so it can be lower than
	/// assetsToLoad.Count.
	/// </summary>
	private int totalAssetsToDownload;
    private int totalAssetsDownloaded;

    private float totalDownloadProgress;

	public static bool AllAssetsUpdated 
	{ 
		get;
		private set;
	}
	
	public static float CurrDownloadProgress
	{
		get
		{
			return Instance.downloadWWW != null ? Instance.downloadWWW.progress : 0f;
		}
	}

	public static float TotalDownloadProgress
	{
		get
		{
			return Instance.totalDownloadProgress;
		}
		set
		{
			// Unchanged values return early, so listeners are only notified of real changes.
			if(Instance.totalDownloadProgress == value)
				return;

			Instance.totalDownloadProgress = value;

			if(OnTotalDownloadProgressUpdated != null)
				OnTotalDownloadProgressUpdated(Instance.totalDownloadProgress);
		}
	}
	
	#endregion

	#region Initialization

	void Awake()
	{
		instance = this;
		AllAssetsUpdated = false;

		DataManager.OnLoadData += LoadFromCache;
		DataManager.OnSaveData += SaveInCache;

		DataManager.OnAssetBundleInfosDownloaded += ((List<GameData.AssetBundleInfo> list) =>
		{ 
			// ToDictionary throws on a duplicate id.
			assetBundleInfos = list.ToDictionary(i => i.id, i => i);
		
			assetsToLoad = new List<GameData.AssetBundleInfo>();
			foreach(KeyValuePair<string, GameData.AssetBundleInfo> pair in assetBundleInfos) 
			{
				// Example: local line "Resources/BicycleAtlas 2" with a server version of 3 is
				// queued, a server version of 2 is skipped, and an id absent locally is always
				// queued.
				if(!localVersions.ContainsKey(pair.Key) || pair.Value.version > localVersions[pair.Key])
				{
					assetsToLoad.Add(pair.Value);
				}
			}

			totalAssetsToDownload = assetsToLoad.FindAll(a => !Caching.IsVersionCached(a.url, a.version)).Count;

			if(OnAssetsNeedToBeDownloaded != null)
				OnAssetsNeedToBeDownloaded(totalAssetsToDownload > 0);
		});
		DataManager.OnRequestsCompleted += () => StartCoroutine(UpdateAssets());
		
			
		// The handler above reads localVersions, so it relies on the event firing after Awake
		// returns.
		localVersions = new Dictionary<string, int>();
		StringToDictionary(localAssetVersions.text, localVersions);
	}
	
	void OnDestroy () 
	{
		instance = null;
	}

    void OnLevelWasLoaded(int level)
    {
        StartCoroutine(WaitAndUnloadUnusedAssets());
    }

    IEnumerator WaitAndUnloadUnusedAssets()
    {
        // Waits two frames before unloading, so objects from the previous scene have been
        // released.
        yield return null;
        yield return null;
        Resources.UnloadUnusedAssets();
    }
	#endregion

	#region Download Methods
	
	private IEnumerator UpdateAssets() 
	{
        yield return null;

		AllAssetsUpdated = true;

		if(OnAllAssetsUpdated != null)
			OnAllAssetsUpdated();
	}
	
	private void StringToDictionary(string data, Dictionary<string, int> dic)
	{
		dic.Clear();

		// Each line is "id version"; removing \r allows CRLF files, blank lines are skipped, extra
		// tokens are ignored, and a line without a space, a non-numeric version or a repeated id
		// throws.
		string[] infos = data.Split('\n');
		foreach(string file in infos) 
		{
			string fileData = file.Replace("\r", string.Empty);
			if(fileData.Trim() == string.Empty)
				continue;
			string[] split = fileData.Split(' ');
			dic.Add(split[0], int.Parse(split[1]));
		}
	}
	
	public static object GetAsset(string id, Type type) 
	{
		// The bundle lookup uses only the last path segment, so "Resources/BicycleAtlas" searches
		// bundles for "BicycleAtlas", while Resources.Load receives the full id.
		string[] split = id.Split('/');
		string name = split.Last();

        // Until bundle infos are known, null is returned even for assets that exist in Resources.
        if(Instance.assetBundleInfos == null)
            return null;

		foreach(KeyValuePair<string, GameData.AssetBundleInfo> pair in Instance.assetBundleInfos) 
		{
            // The first bundle in dictionary order that contains the name wins.
            if(pair.Value.assetBundle != null && pair.Value.assetBundle.Contains(name))
			{
				return pair.Value.assetBundle.Load(name, type);
			}
		}

		return Resources.Load(id, type);
	}

	public static object GetAsset(string id)
	{
		string[] split = id.Split('/');
		string name = split.Last();

        if(Instance.assetBundleInfos == null)
            return null;

		// Same search as the typed overload, loading without a type filter.
		foreach(KeyValuePair<string, GameData.AssetBundleInfo> pair in Instance.assetBundleInfos) 
		{
			if(pair.Value.assetBundle != null && pair.Value.assetBundle.Contains(name))
			{
				return pair.Value.assetBundle.Load(name);
			}
		}

		return Resources.Load(id);
	}
	
	#endregion

	#region Save/Load from Cache
	
	public void SaveInCache() 
	{
		// Create and serialize content
        AssetManager.Data data = new AssetManager.Data();
		
		// Serialize asset infos
		foreach (KeyValuePair<string, GameData.AssetBundleInfo> pair in assetBundleInfos)
		{
			// Each info is stored as its object[] form, which LoadFromCache turns back into
			// AssetBundleInfo.
			data.assetBundleInfos.Add(pair.Value.Data);
		}

		data.Save();
	}
	
	public void LoadFromCache() 
	{
		//Deserialize content
		AssetManager.Data data = AssetManager.Data.Load();
        // Without a cached file the current state is kept.
        if(data == null)
            return;
		
		// Deserialize asset infos
        assetBundleInfos = new Dictionary<string, GameData.AssetBundleInfo>();
		foreach (object[] c in data.assetBundleInfos)
		{
			GameData.AssetBundleInfo info = new GameData.AssetBundleInfo(c);
			assetBundleInfos.Add(info.id, info);
		}
	}
	
	#endregion

	/// <summary>
	/// Persisted to AssetManager.xml through PersistentData.
	/// </summary>
	public class Data : PersistentData
	{
        public List<object[]> assetBundleInfos;
		
		private static string fileName = "AssetManager.xml";
        public Data() : base(fileName)
        {
			assetBundleInfos 	= new List<object[]>();
		}

        public static AssetManager.Data Load()
        {
			// The as cast yields null when ReadXML returns something other than AssetManager.Data.
			AssetManager.Data instance = new AssetManager.Data().ReadXML() as AssetManager.Data;
			return instance;
		}
	}
}
