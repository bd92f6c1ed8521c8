/*
 * Applies crest pattern and colours to the material of this object's renderer, or of the first
 * child renderer when it has none.
 */
using UnityEngine;

public class TextureShieldBuilder : ShieldBuilder
{
	public override int CrestPattern 
	{
		get
		{
			return crestPattern;
		}
		set
		{
			crestPattern = value;
			if (renderer != null)
			{
				// Indexes the shared name list, so values outside 0 to 20 throw.
				renderer.material.mainTexture = (Texture)Resources.Load(crestPatternNames[crestPattern]);
			}
			else
			{
				this.GetComponentInChildren<Renderer>().material.mainTexture = (Texture)Resources.Load(crestPatternNames[crestPattern]);
			}
		}
	}
	
	protected override void SetColor(Color color, int index)
	{
		// Index 0 sets _ColorTemplate1, 1 sets _ColorTemplate2, 2 sets _ColorTemplate3.
		string propertyName = "_ColorTemplate" + (index + 1);
		if (renderer != null)
		{
			renderer.material.SetColor(propertyName, color);
		}
		else
		{
			this.GetComponentInChildren<Renderer>().material.SetColor(propertyName, color);
		}
	}
}
