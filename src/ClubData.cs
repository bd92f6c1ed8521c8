/*
 * Keeps the club's runtime state as a scene singleton: built structures, the marketing center,
 * club level, owned slot ids and slot prices. DataManager events fill this state, either from the
 * XML cache or from server downloads, and ask for it to be saved back to the cache. Static methods
 * check and perform structure builds against PlayerData currency and fame. Fame-up events from
 * PlayerData may raise the club level, and listeners learn of it through OnLevelUp. Most static
 * accessors go through Instance, so a ClubData must exist in the scene before they are used.
 */
using GameData;
using System;
using System.Collections.Generic;
using UnityEngine;


public class ClubData : MonoBehaviour
{
	/// <summary>
	/// Price and fame requirement for one structure slot, as delivered by the slot-info download.
	/// </summary>
	public struct SlotStruct
	{
		public int id;
		public StructureSlotType type;
		public int requiredFame;
		public int softCurrencyPrice;
		public int hardCurrencyPrice;
		
		public SlotStruct(int id, StructureSlotType type, int requiredFame, int softCurrencyPrice, int hardCurrencyPrice)
		{
			this.id = id;
			this.type = type;
			this.requiredFame = requiredFame;
			this.softCurrencyPrice = softCurrencyPrice;
			this.hardCurrencyPrice = hardCurrencyPrice;
		}
	}
	
	/// <summary>
	/// One row of the club level-up table: the player level (compared with PlayerData.Fame) at
	/// which clubLevel applies.
	/// </summary>
	public class ClubLevelStruct
	{
		public int clubLevel;
		public int playerLevel;
		public string upgradeId;
		
		public ClubLevelStruct(int clubLevel, int playerLevel, string upgradeId)
		{
			this.clubLevel = clubLevel;
			this.playerLevel = playerLevel;
			this.upgradeId = upgradeId;
		}
	}

	/// <summary>
	/// Serializable cache snapshot written to ClubData.xml; each builtStructures entry is the raw
	/// object[] that a BuiltStructure was built from.
	/// </summary>
	public class Data : PersistentData
	{
		public List<object[]> builtStructures;
		public object[] 	  marketingCenter;
		public int 			  clubLevel;
		
		static string fileName = "ClubData.xml";
				
		public Data() : base (fileName)
		{
			builtStructures = new List<object[]>();
		}
		
		/// <summary>
		/// ReadXML runs on a fresh Data, so the file name from the constructor decides which file
		/// is read.
		/// </summary>
		public static Data Load()
		{
			Data loadedData = (Data)(new Data()).ReadXML();
			return loadedData;
		}
	}

	static   ClubData      instance;
	/// <summary>
	/// Returns -1 instead of throwing when no ClubData is in the scene; the setter has no such
	/// guard.
	/// </summary>
	public static int             Level                   { get { return Instance == null ? -1 : Instance.level; } private set { Instance.level = value; } }
	public static List<BuiltStructure> BuiltStructures	  { get { return Instance == null ? null : Instance.builtStructures; }}
	public static MarketingCenter MarketingCenter         { get { return Instance == null ? null :Instance.marketingCenter; }}
	List<ClubLevelStruct> clubLevelUpInfos;
	public static 	List<ClubLevelStruct>		ClubLevelUpInfos		{ get { return Instance.clubLevelUpInfos; } private set { Instance.clubLevelUpInfos = value; } }
	public static 	List<int>					OwnedSlotsIds			{ get; private set; }
	public static 	List<SlotStruct>			SlotsInfo				{ get; private set; }

	int 			  level;
	int 			  maxLevel = 5;
	List<BuiltStructure>   		builtStructures;
	MarketingCenter 	  marketingCenter;
	
	public static event Action OnFameUp;
	public static event Action<int> OnLevelUp;
	public static event Action<BuiltStructure> OnBuildStructure;
	
	/// <summary>
	/// Awake normally sets instance; the scene search only runs when something asks before Awake or
	/// after OnDestroy.
	/// </summary>
	static ClubData Instance
	{
		get
		{
			if(instance == null) instance = (ClubData) FindObjectOfType(typeof(ClubData));
			return instance;
		}
	}
	
	void Awake()
	{
     	instance = this;
		DataManager.OnLoadData += LoadFromCache;
		DataManager.OnSaveData += SaveInCache;
		DataManager.OnBuiltStructuresDownloaded += (List<BuiltStructure> list) => 
		{
			builtStructures = list;
		};
		DataManager.OnMarketingCenterDownloaded += (MarketingCenter obj) => 
		{
			marketingCenter = obj;
		};
		DataManager.OnOwnedSlotsDownloaded += (List<int> obj) =>
		{
			// The downloaded lists are copied, so later changes the sender makes to its own list
			// do not reach these properties.
			OwnedSlotsIds = new List<int>(obj);
		};
		DataManager.OnSlotsInfoDownloaded += (List<SlotStruct> obj) =>
		{
			SlotsInfo = new List<SlotStruct>(obj);
		};
		DataManager.OnClubLevelUpsDownloaded += OnClubLevelUpsDownloaded;
		PlayerData.OnFameUp += Upgrade;

	}
	
	void OnDestroy()
	{
		instance = null;
		DataManager.OnLoadData -= LoadFromCache;
		DataManager.OnSaveData -= SaveInCache;
		DataManager.OnClubLevelUpsDownloaded -= OnClubLevelUpsDownloaded;
		PlayerData.OnFameUp -= Upgrade;
	}

	/// <summary>
	/// The table must be non-empty, because its last row is read first as the default. The loop
	/// picks the first row whose next row needs more fame than the player has. With playerLevel
	/// [0,10,20], clubLevel [0,1,2] and Fame 15, it stops at i=1 and sets Level 1. With Fame 25
	/// nothing breaks, so Level stays 2.
	/// </summary>
	void OnClubLevelUpsDownloaded(List<ClubLevelStruct> clubLevelStructs)
	{
		clubLevelUpInfos = new List<ClubLevelStruct>(clubLevelStructs);

		Level = clubLevelUpInfos[clubLevelUpInfos.Count - 1].clubLevel;

		for(int i = 0; i < clubLevelUpInfos.Count - 1; ++i)
		{
			if(PlayerData.Fame < clubLevelUpInfos[i+1].playerLevel)
			{
				Level = clubLevelUpInfos[i].clubLevel;
				break;
			}
		}
		Debug.Log("Club Level: " + Instance.level);
	}
		
	/// <summary>
	/// An empty result means the build may go ahead. A slot counts as taken only when both the
	/// position and the slot type match, so the same position number can hold one structure of each
	/// slot type.
	/// </summary>
	public static List<ActionPendency> BuildStructurePending(Structure structure, int slotPosition)
	{
		List<ActionPendency> pendencies = new List<ActionPendency>();
		
		foreach(BuiltStructure structureBuilt in BuiltStructures)
		{
			if(structureBuilt.SlotPosition == slotPosition && structureBuilt.Structure.SlotType == structure.SlotType)
			{
				pendencies.Add(new ActionPendency(ActionPendency.Type.SlotOcupied, slotPosition));
				break;
			}
		}

		if(PlayerData.SoftCurrency < structure.SoftCurrencyCost)
			pendencies.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, structure.SoftCurrencyCost));
		
		if(PlayerData.Fame < structure.FameRequired)
			pendencies.Add(new ActionPendency(ActionPendency.Type.FameNotEnough, structure.FameRequired));
		
		return pendencies;
	}
	
	/// <summary>
	/// Same checks without the slot test, for callers that have no position yet.
	/// </summary>
	public static List<ActionPendency> BuildStructurePending(Structure structure)
	{
		List<ActionPendency> pendencies = new List<ActionPendency>();
		
		if(PlayerData.SoftCurrency < structure.SoftCurrencyCost)
			pendencies.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, structure.SoftCurrencyCost));
		
		if(PlayerData.Fame < structure.FameRequired)
			pendencies.Add(new ActionPendency(ActionPendency.Type.FameNotEnough, structure.FameRequired));
		
		return pendencies;
	}
	
	/// <summary>
	/// The club levels up only when the trigger value matches some row's playerLevel. The level is
	/// capped at maxLevel-1, so with maxLevel 5 it stops at 4. OnFameUp fires in every case.
	/// </summary>
	public static void Upgrade(int playerTriggerLevel)
	{
		if(ClubLevelUpInfos.Find(x => x.playerLevel == playerTriggerLevel) != null)
		{
			if(Instance.level < Instance.maxLevel-1)
			{
				Instance.level++;
				if(OnLevelUp != null)
					OnLevelUp(Instance.level);
			}
		}
		if(OnFameUp != null)
			OnFameUp();
	}
	
	/// <summary>
	/// Nothing is validated here; callers are expected to check BuildStructurePending first. The
	/// new structure starts in Upgrading at level -1, so its construction runs as the upgrade to
	/// level 0.
	/// </summary>
	public static BuiltStructure BuildStructure(Structure structure, int position)
	{
		BuiltStructure newBuilt = new BuiltStructure(structure.ID, position);
		BuiltStructures.Add(newBuilt);
		PlayerData.SoftCurrency -= structure.SoftCurrencyCost;
		
		Server.Request(RequestType.BuildStructure, (uint)position, (uint)structure.ID);
		
		if(OnBuildStructure != null)
			OnBuildStructure(newBuilt);
		
		return newBuilt;
	}
	
	void SaveInCache()
	{
		// Nothing is cached until structures and a marketing center have been loaded or downloaded.
		if (builtStructures == null || marketingCenter == null) return;
		Data cD = new Data();
		foreach (BuiltStructure builtStructure in builtStructures)
			cD.builtStructures.Add(builtStructure.Data);

		cD.marketingCenter = marketingCenter.Data;
		cD.clubLevel = Level;
		cD.Save();
	}

	/// <summary>
	/// A null load leaves the current state untouched; otherwise structures, marketing center and
	/// level are all replaced.
	/// </summary>
	void LoadFromCache()
	{
		Data loadedData = Data.Load();
		if(loadedData == null) return;
		builtStructures = new List<BuiltStructure>();
		foreach(var builtStructureData in loadedData.builtStructures)
			builtStructures.Add(new BuiltStructure(builtStructureData));
		marketingCenter = new MarketingCenter(loadedData.marketingCenter);
		Level = loadedData.clubLevel;
	}
}
