/*
 * Sets up a player model's look (hair, beard, uniform pattern and colors, skin material and the
 * ball) by switching renderers on or off and writing textures and shader colors. Each property
 * setter stores its value and applies it at once, so StartConfig, Randomize and
 * SetVisualWithoutUniform are ordered runs of setters. Keeper mode blocks uniform and skin
 * changes. Each instance also listens to PlayerData.OnAvatarUpdated to refresh only its uniform.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterBuilder : MonoBehaviour {
	public bool enableBall = true;
	public bool isGuildCharacter;
	public GameObject ballPlaceHolder;
	public Renderer beardRenderer;
	public Renderer[] hairRenderers;
	public Renderer uniformRenderer;
	public Renderer skinRenderer;
	public Material[] skinMaterials;
	/// <summary>
	/// Shared by every builder and filled once by the first Awake; the UniformPattern setter
	/// indexes it, so it must exist before that setter runs.
	/// </summary>
	static List<string> uniformPatternNames;
	GameObject ballShadow;

	int hair;
	int uniformPattern;
	int shieldPattern;
	Color uniformColor1;
	Color uniformColor2;
	Color uniformColor3;
	bool invertColors;
	Color hairColor;
	Color bandanaColor;
	Color skinColor;
	bool beard;
	bool keeper;

	public bool Keeper {
		get {
			return keeper;
		}
		set {
			keeper = value;
		}
	}

	public int Hair {
		get {
			return hair;
		}
		set {
			hair = value;
			for (int i = 0; i < hairRenderers.Length; i++) {
				// Hair is one-based against the array: Hair 3 turns on hairRenderers[2] only, and
				// Hair 0 hides every hair renderer.
				hairRenderers[i].gameObject.SetActive(hair - 1 == i);
			}
		}
	}

	public int UniformPattern {
		get {
			return uniformPattern;
		}
		set {
			// For keepers the stored value stays as it was.
			if(keeper) return;

			uniformPattern = value;
				// With more than one material the pattern goes to the second slot, otherwise to
				// the only material; SetColor uses the same slot rule.
				if (uniformRenderer.materials.Length > 1) {
					// Index 0 loads "UniformPatterns/pattern_1", so valid values run 0 to 30.
					uniformRenderer.materials[1].mainTexture = (Texture2D)Resources.Load(uniformPatternNames[uniformPattern]);
				} else {
					uniformRenderer.material.mainTexture = (Texture2D)Resources.Load(uniformPatternNames[uniformPattern]);
				}
		}
	}

	public int ShieldPattern {
		get {
			return shieldPattern;
		}
		set {
			shieldPattern = value;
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
			// Skipping the unchanged case avoids rewriting both colors. Otherwise colors 1 and 2
			// are reapplied because SetColor swaps their slots while inverted, and color 3 keeps
			// its slot.
			if (invertColors == value)
				return;
			
			invertColors = value;
			SetColor(UniformColor1, 0);
			SetColor(UniformColor2, 1);
		}
	}

	public Color HairColor {
		get {
			return hairColor;
		}
		set {
			hairColor = value;
			SetHairColor(hairColor);
		}
	}

	public Color SkinColor {
		get {
			return skinColor;
		}
		set {
			if(keeper) return;

			skinColor = value;			
			// Only the red channel picks one of three prepared materials, and the color itself is
			// not written. Red 0.45 falls in the middle band and gets skinMaterials[1].
			if(skinColor.r <= 0.3f){
				skinRenderer.material = skinMaterials[2];
			}else if(skinColor.r > 0.3f && skinColor.r <= 0.6f){
				skinRenderer.material = skinMaterials[1];
			}
			else{
				skinRenderer.material = skinMaterials[0];
			}
		}
	}

	public Color BandanaColor {
		get {
			return bandanaColor;
		}
		set {
			bandanaColor = value;
			SetBandanaColor(bandanaColor);
		}
	}

	public bool Beard {
		get {
			return beard;
		}
		set {
			beard = value;
			beardRenderer.enabled = beard;
		}
	}

	void Awake() {
		// The event is static, so OnDestroy must remove this handler or the event keeps calling a
		// destroyed builder.
		PlayerData.OnAvatarUpdated += OnAvatarUpdated;

		if (uniformPatternNames == null) {
			uniformPatternNames = new List<string>();
			string uniformName = "UniformPatterns/pattern_";
			for (int i = 1; i <= 31; i++) {
				uniformPatternNames.Add(uniformName + i);
			}
		}


		if (transform.FindChild("Main") != null) {
			Transform sha = transform.FindChild("Main").FindChild("shadow_ball");
			if (sha != null) ballShadow = sha.gameObject;
		}
		

		if (ballPlaceHolder) ballPlaceHolder.SetActive(enableBall);
		if (ballShadow) ballShadow.SetActive(enableBall);		
	}		

	void OnDestroy() {
		PlayerData.OnAvatarUpdated -= OnAvatarUpdated;
	}

	public void StartConfig() {
		if (ballPlaceHolder) ballPlaceHolder.SetActive(false);
	}
	
	/// <summary>
	/// The enableBall parameter hides the field and defaults to false, so a call without it hides
	/// the ball and its shadow.
	/// </summary>
	public void StartConfig(PlayerData.AvatarData avatar, bool enableBall = false) {		
		Hair = avatar.hair;
		Beard = avatar.beard;
		UniformPattern = avatar.uniform;
		HairColor = avatar.hairColor1;
		BandanaColor = avatar.hairColor2;
		UniformColor1 = avatar.uniformColor1;
		UniformColor2 = avatar.uniformColor2;
		UniformColor3 = avatar.uniformColor3;
		SkinColor = avatar.skinColor;
		if (ballPlaceHolder) ballPlaceHolder.SetActive(enableBall);
		if (ballShadow) ballShadow.SetActive(enableBall);
	}

	public void Randomize() {
		// Random.Range with ints excludes the upper bound: Hair is 0 to 10, UniformPattern 1 to
		// 29, ShieldPattern 1 to 20.
		Hair = Random.Range (0, 11);
		UniformPattern = Random.Range (1, 30);
		ShieldPattern = Random.Range (1, 21);

		int colorOption = UnityEngine.Random.Range(0, 3);
		switch(colorOption){
		case 0: //color 1
			HairColor = new Color(0.255f, 0.165f, 0.102f); break;
		case 1: //color 2
			HairColor = new Color(0.996f, 0.820f, 0.420f); break;
		case 2: //color 3
			HairColor = new Color(0.000f, 0.027f, 0.180f); break;
		default: //color 0
			HairColor = new Color(0.961f, 0.424f, 0.078f); break;
		}
		
		
		// Beard follows the hair pick: options 0 and 2 get one, option 1 does not.
		Beard = colorOption % 2 == 0;
		
		BandanaColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		UniformColor1 = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		UniformColor2 = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		UniformColor3 = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		
		float randomSkinColor = Random.Range(0f, 0.9f);
		SkinColor = new Color(randomSkinColor, randomSkinColor, randomSkinColor);
	}

	//Este método foi criado especificamente para o PlayerRetirement, que pode ter uniformes diferentes, mas mantém a caracterização visual do jogador;
	public void SetVisualWithoutUniform(PlayerData.AvatarData avatar){
		Hair = avatar.hair;
		Beard = avatar.beard;
		HairColor = avatar.hairColor1;
		BandanaColor = avatar.hairColor2;
		SkinColor = avatar.skinColor;
	}

	void SetColor(Color color, int index) {		
		if(keeper) return;

		if (invertColors) {
			if (index == 0) index = 1;
			else if (index == 1) index = 0;
		}		

		// Index 0 writes "_ColorTemplate1"; with invertColors, index 0 is first swapped to 1 and
		// writes "_ColorTemplate2".
		string colorName = "_ColorTemplate" + (index + 1);
		if (uniformRenderer.materials.Length > 1) {
			uniformRenderer.materials[1].SetColor(colorName, color);
		} else {
			uniformRenderer.material.SetColor(colorName, color);
		}

	}

	void SetHairColor(Color color) {
		// Hair and beard share the first template color; SetBandanaColor writes the second
		// template color on the same hair renderers.
		string colorName = "_ColorTemplate1";
		foreach (Renderer renderer in hairRenderers) {			
			renderer.material.SetColor(colorName, color);
		}
		beardRenderer.material.SetColor(colorName, color);
	}

	void SetBandanaColor(Color color) {
		string colorName = "_ColorTemplate2";
		foreach (Renderer renderer in hairRenderers) {			
			renderer.material.SetColor(colorName, color);
		}
	}

	void OnAvatarUpdated() {
		// Guild characters and keepers ignore avatar updates. Others take only the uniform from
		// the global avatar and keep their hair and skin.
		if(isGuildCharacter || keeper) return;

		UniformPattern = PlayerData.Avatar.uniform;
		UniformColor1 = PlayerData.Avatar.uniformColor1;
		UniformColor2 = PlayerData.Avatar.uniformColor2;
		UniformColor3 = PlayerData.Avatar.uniformColor3;
	}
}
