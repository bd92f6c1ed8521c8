using UnityEngine;

/// <summary>
/// Scrolls a texture over a sheet of columnSize x rowSize frames.
/// </summary>
public class AnimatedSprite : MonoBehaviour {
	public int columnSize;
	public int rowSize;
	public int colFrameStart;
	public int rowFrameStart;
	public int totalFrames;
	public float framesPerSecond;

	void FixedUpdate () {
		PlayAnimation ();
	}

	void PlayAnimation() {
		/// <summary>
		/// Limita o texOffset ao componente widthOfFrame (nosso caso: 0.25 - ou seja, 1/4). 
		/// Logo, apenas 1/4 da textura pode ser vista por vez, sendo que este valor varia com o passar do tempo.
		/// Multiplicando-se cada um dos componentes pela quantidade de colunas (nossa escala: (4, 2)), conseguimos
		/// uma variacao entre 0.0f, 0.25f, 0.5f, 0.75f, 1.0f, 1.25f,.... respectivamente, caracterizando um loop
		/// que roda pela primeira linha, e apos zerar, pela segunda;
		/// <summary>

		//calcula quantos frames ja se passaram desde a inicializacao da cena (tempo ja somado com o deltaTime, conforme Update me informou tempo passado no frame atual);
		//(int) typecast evita o arredondamento 
		int animFrame = (int) (Time.time * framesPerSecond);
				
		//resto de animFrame / totalFrames, para limitar a animacao ao total de frames;
		animFrame %= totalFrames;

		//representa o tamanho de um frame em relacao ao tamanho da textura completa
		Vector2 widthOfFrames = new Vector2 (1.0f/columnSize, 1.0f/rowSize);

		//calcula respectivamente as coordenadas da coluna e linha atuais
		float colFrame = animFrame % columnSize;
		// Example: 4 columns, animFrame 5 gives column 1, row 1; rows count down from the top
		// since UV y starts at the bottom.
		float rowFrame = animFrame / columnSize;

		//calcula respectivamente os valores dos offsets em x e y
		Vector2 texOffset = new Vector2((colFrame + colFrameStart) * widthOfFrames.x, 1.0f - widthOfFrames.y - (rowFrame + rowFrameStart) * widthOfFrames.y);

		//renderer nesse caso esta se referindo ao MeshRenederer, que já tem esse material;
		renderer.material.mainTextureOffset = texOffset;
		// totalFrames, columnSize and rowSize must be nonzero or the modulo and divisions fail.
		renderer.material.mainTextureScale = widthOfFrames;


	}		
}
