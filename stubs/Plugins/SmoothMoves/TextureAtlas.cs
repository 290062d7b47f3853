// Stand-in for the SmoothMoves 2D animation asset: SmoothMoves.TextureAtlas, TextureSelect and TextureFunctionMonoBehaviour.
// An atlas is data loaded from its file (public serialisable fields, one entry per texture in each list); it draws
// nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class TextureAtlas : ScriptableObject
	{
		public Material material;
		public List<string> textureNames = new List<string>();
		public List<string> textureGUIDs = new List<string>();
		public List<Rect> uvs = new List<Rect>();
		public List<Vector2> defaultPivotOffsets = new List<Vector2>();

		// The index of the texture with that GUID (the scripts pass textureGUIDs entries and TextureSelect.textureGUID);
		// -1 when the atlas has none.
		public int GetTextureIndex(string textureGUID)
		{
			return textureGUIDs.IndexOf(textureGUID);
		}
	}

	// One texture picked from an atlas.
	[Serializable]
	public class TextureSelect
	{
		public TextureAtlas atlas;
		public string textureGUID = "";
	}

	// A script holding a list of textures picked from atlases.
	public class TextureFunctionMonoBehaviour : MonoBehaviour
	{
		public List<TextureSelect> textureSelectList = new List<TextureSelect>();
	}
}
