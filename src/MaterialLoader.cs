/*
 * Loads textures into tutorial materials from Resources, picking the high or low list by atlas
 * quality, and unloads them again. Each setup fills _MainTex and _MyAlphaTex from resource paths.
 * Awake and OnDestroy clear both lists, so the materials start and end with those slots empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialLoader : MonoBehaviour 
{
	#region Internal Classes
	// Because inspector doesn't show Dictionary
	[System.Serializable]
	public class MaterialSetup
	{
		public Material		material;
		public string		tex;
		public string		alpha;
		
		public MaterialSetup(){}
		
		public MaterialSetup( string m , string t , string a )
		{
			tex = t; alpha = a;	
		}
		
		public void DoSetup()
		{
			if( material == null ) { return; }
			if( tex.Length > 0 ) { material.SetTexture("_MainTex" , Resources.Load(tex ) as Texture ); }
			if( alpha.Length > 0 ) { material.SetTexture("_MyAlphaTex" , Resources.Load(alpha) as Texture ); }
		}
		
		public void DoUnSetup()
		{
			if( material == null ) { return; }
			
			if( tex.Length > 0 )
			{
				// Unloads whatever texture currently sits in the slot, then clears it.
				Resources.UnloadAsset( material.GetTexture("_MainTex") );
				material.SetTexture("_MainTex" , null );
			}
			if( alpha.Length > 0 )
			{
				Resources.UnloadAsset( material.GetTexture("_MyAlphaTex") );
				material.SetTexture("_MyAlphaTex" , null );
			}			
		}
	}
	#endregion	
	
	#region Static Members
	private static MaterialLoader instance;
	#endregion
	
	#region Inspector Interface
	public List<MaterialSetup> TutorialMaterialsHigh = new List<MaterialSetup>();
	public List<MaterialSetup> TutorialMaterialsLow = new List<MaterialSetup>();
	#endregion
	
	#region Accessors
	public static MaterialLoader Instance
	{
		get
		{
			if( instance == null ) { instance = FindObjectOfType( typeof(MaterialLoader) ) as MaterialLoader; }
			return instance;
		}
	}
	#endregion
	#region Unity Interface														                      
	void Awake()												                                            
	{                                                           
		instance = this;    
		UnloadAll();                                            
	}                                                             
	
	void OnDestroy()                                            
	{                                                           
		UnloadAll();
		instance = null;
	}   
	#endregion
	#region EDITOR DEBUG

	/// <summary>
	/// Context-menu entry; it works on this component directly, without going through Instance.
	/// </summary>
	[ContextMenu("_ResetMaterials(-)")]
	public void ForceMaterialsToNone()
	{
		foreach( MaterialSetup m in TutorialMaterialsLow )
			m.DoUnSetup();
		foreach( MaterialSetup m in TutorialMaterialsHigh )
			m.DoUnSetup();
	}
	
	#endregion
	#region Public Interface
	
	public static void LoadTutorialMaterials()
	{
		// High quality selects TutorialMaterialsHigh; any other mode selects the low list.
		List<MaterialSetup> ml = (AtlasesManager.Instance.AtlasQualityMode == AtlasQualityModes.High) ? Instance.TutorialMaterialsHigh : Instance.TutorialMaterialsLow;
		foreach( MaterialSetup m in ml )
			m.DoSetup();	
	}
	
	public static void UnloadTutorialMaterials()
	{
		// Picks the list by the current quality mode, so the mode must match the one used at load,
		// or the loaded list stays filled.
		List<MaterialSetup> ml = (AtlasesManager.Instance.AtlasQualityMode == AtlasQualityModes.High) ? Instance.TutorialMaterialsHigh : Instance.TutorialMaterialsLow;
		foreach( MaterialSetup m in ml )
			m.DoUnSetup();		
	}

	/// <summary>
	/// Clears both lists regardless of the quality mode.
	/// </summary>
	public static void UnloadAll()
	{
		foreach( MaterialSetup m in Instance.TutorialMaterialsHigh )
			m.DoUnSetup();
		foreach( MaterialSetup m in Instance.TutorialMaterialsLow )
			m.DoUnSetup();		
	}		
	
	#endregion
}
