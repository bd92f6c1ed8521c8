/*
 * Shows a guild crest: an index picks the crest texture, and three colors fill the material's
 * template color slots.
 */
using UnityEngine;

public class CrestCustomizer : MonoBehaviour {
	public Renderer myRenderer;
	public Texture2D[] crestPatterns;

	int crestPattern;
	Color crestColor1;
	Color crestColor2;
	Color crestColor3;
	
	public int CrestPattern {
		get {
			return crestPattern;
		}
		set {
			crestPattern = value;
			
			// Writes to the Renderer on this same GameObject; the value must be a valid
			// crestPatterns index.
			renderer.material.mainTexture = crestPatterns[crestPattern];
		}
	}

	public Color CrestColor1 {
		get {
			return crestColor1;
		}
		set {
			crestColor1 = value;
			SetColor(crestColor1, 0);
		}
	}
	
	public Color CrestColor2 {
		get {
			return crestColor2;
		}
		set {
			crestColor2 = value;
			SetColor(crestColor2, 1);
		}
	}
	
	public Color CrestColor3 {
		get {
			return crestColor3;
		}
		set {
			crestColor3 = value;
			SetColor(crestColor3, 2);
		}
	}

	public void SetWithGuildInfo(GameData.GuildInfo guildInfo) {
		// ShieldShape is used directly as the crestPatterns index.
		CrestPattern = guildInfo.ShieldShape;
		CrestColor1 = guildInfo.Color1;
		CrestColor2 = guildInfo.Color2;
		CrestColor3 = guildInfo.Color3;
	}
	
	void SetColor(Color color, int index) {
		// Index 0 maps to "_ColorTemplate1" and index 2 to "_ColorTemplate3".
		string colorName = "_ColorTemplate" + (index + 1);
		renderer.material.SetColor(colorName, color);
	}
}
