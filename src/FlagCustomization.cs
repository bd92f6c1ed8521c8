/*
 * Writes the player avatar's three uniform colors into the renderer's shared material as
 * _ColorTemplate1, _ColorTemplate2 and _ColorTemplate3. Changing sharedMaterial affects every
 * renderer that uses that material.
 */
using UnityEngine;

public class FlagCustomization : MonoBehaviour {

	private Renderer myRenderer;
	
	void Awake() {
		myRenderer = renderer;
	}

	void Start () {
		PlayerData.AvatarData data = PlayerData.Avatar;

		
		// The counter gives the suffixes 1, 2 and 3 in turn; nothing happens without a renderer or
		// shared material.
		int i = 1;
		//will obtain colors from settings and set to material property
		if (myRenderer == null || myRenderer.sharedMaterial == null) return;
			string targetColorString = "_ColorTemplate" + (i++);
		myRenderer.sharedMaterial.SetColor(targetColorString, data.uniformColor1);
			targetColorString = "_ColorTemplate" + (i++);
		myRenderer.sharedMaterial.SetColor(targetColorString, data.uniformColor2);
			targetColorString = "_ColorTemplate" + (i++);
		myRenderer.sharedMaterial.SetColor(targetColorString, data.uniformColor3);			
	}
}
