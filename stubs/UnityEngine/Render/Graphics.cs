// Stand-in for Unity's engine: UnityEngine.Graphics and GL. Nothing is drawn but the texts a texture holds
// (GUI.cs); drawing into a render texture sets it as the active target and creates it, as in Unity.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt)
		{
			RenderTexture.active = rt;
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			GUI.DrawnTexture(texture);
		}

		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets)
		{
			RenderTexture.active = dest;
			GUI.DrawnTexture(source);
		}
	}

	public static class GL
	{
		// Clearing the colour of the active render texture clears the texts drawn into it.
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			if (clearColor && RenderTexture.active != null)
				RenderTexture.active.m_texts = null;
		}
	}
}
