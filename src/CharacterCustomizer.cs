/*
 * A lighter avatar editor: hair picks one child of hairParent, the pattern comes from a texture
 * array, and three uniform colors go to template slots on the uniform material, with slots 1 and 2
 * swappable.
 */
using UnityEngine;

public class CharacterCustomizer : MonoBehaviour {
	public GameObject ballPlaceHolder;
	public Transform hairParent;
	public Renderer uniformRenderer;
	public Texture2D[] uniformPatterns;

	int hair;
	int uniformPattern;
	Color uniformColor1;
	Color uniformColor2;
	Color uniformColor3;
	bool invertColors;
	
	public int Hair {
		get {
			return hair;
		}
		set {
			hair = value;
			for (int i = 0; i < hairParent.childCount; i++) {				
				// Unlike CharacterBuilder, Hair is zero-based here: Hair 0 shows the first child
				// and hides every other child.
				hairParent.GetChild(i).gameObject.SetActive(hair == i);
			}
		}
	}
	
	public int UniformPattern {
		get {
			return uniformPattern;
		}
		set {
			uniformPattern = value;

			// The value indexes uniformPatterns directly, so it must lie within that array.
			uniformRenderer.material.mainTexture = uniformPatterns[uniformPattern];

		}
	}
	
	public Color UniformColor1 {
		get {
			return uniformColor1;
		}
		set {
			uniformColor1 = value;
			SetColor(uniformColor1, 0);
		}
	}
	
	public Color UniformColor2 {
		get {
			return uniformColor2;
		}
		set {
			uniformColor2 = value;
			SetColor(uniformColor2, 1);
		}
	}

	public Color UniformColor3 {
		get {
			return uniformColor3;
		}
		set {
			uniformColor3 = value;
			SetColor(uniformColor3, 2);
		}
	}
	
	public bool InvertColors {
		get {
			return invertColors;
		}
		set {
			if (invertColors == value)
				return;
			
			invertColors = value;
			SetColor(UniformColor1, 0);
			SetColor(UniformColor2, 1);
		}
	}
	
	public void StartConfig() {
		ballPlaceHolder.SetActive(false);
	}
	
	void SetColor(Color color, int index) {
		if (invertColors) {
			if (index == 0) index = 1;
			else if (index == 1) index = 0;
		}		
		
		// With invertColors, index 0 writes "_ColorTemplate2" and index 1 writes
		// "_ColorTemplate1"; index 2 always writes "_ColorTemplate3".
		string colorName = "_ColorTemplate" + (index + 1);
		uniformRenderer.material.SetColor(colorName, color);
	}

}
