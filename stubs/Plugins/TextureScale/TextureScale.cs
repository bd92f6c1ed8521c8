// Stand-in for the Unify wiki TextureScale script: resizes the texture (the stand-in textures hold no pixels to filter).
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		tex.Resize(newWidth, newHeight);
		tex.Apply();
	}
}
