/*
 * Applies the crest to a UITexture's material, or to a private copy when createOwnMaterial is set.
 * After each change it reassigns the copy and can toggle the UITexture off for one frame so the
 * change shows.
 */
using System.Collections;
using UnityEngine;

public class UIShieldBuilder : ShieldBuilder
{
	public bool swapStateToUpdate;
	public bool createOwnMaterial = false;
	
	private UITexture uiTexture;
	private Material materialRef;
	private bool updating;
	
	private Material MaterialToUse
	{
		get 
		{
			if (uiTexture == null) return null;
			// The private copy wins over the texture's own material.
			return materialRef? materialRef: uiTexture.material;
		}
	}
	
	public override int CrestPattern 
	{
		get
		{
			return crestPattern;
		}
		set
		{
			crestPattern = value;
			
			// Without a UITexture the value is only stored.
			if (MaterialToUse == null) return;
			
			MaterialToUse.mainTexture = (Texture)Resources.Load(crestPatternNames[crestPattern]);
			MaterialWasChanged();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		uiTexture = GetComponent<UITexture>();
		if (uiTexture == null)
		{
			uiTexture = GetComponentInChildren<UITexture>();
		}
		
		if (createOwnMaterial)
		{
			// The copy keeps changes off other UITextures sharing the material; OnDestroy destroys
			// it.
			materialRef = new Material(uiTexture.material);
		}
	}
	
	private void OnDestroy()
	{
		if (materialRef)
		{
			Destroy(materialRef);
		}
	}
	
	protected override void SetColor(Color color, int index)
	{
		string propertyName = "_ColorTemplate" + (index + 1);
		
		if (MaterialToUse == null) return;
		
		MaterialToUse.SetColor(propertyName, color);
		MaterialWasChanged();
	}
	
	private void MaterialWasChanged()
	{
		if (materialRef)
		{
			uiTexture.material = materialRef;
		}
		
		// The updating flag keeps it to one swap at a time, so SetWithGuildInfo's four changes
		// start a single coroutine.
		if (swapStateToUpdate && !updating)
		{
			StartCoroutine(SwapState());
		}
	}
	
	private IEnumerator SwapState()
	{
		updating = true;
		
		uiTexture.enabled = false;
		// Waits one frame with the texture disabled.
		yield return null;
		uiTexture.enabled = true;
		
		updating = false;
	}
}
