// Stand-in for Unity's engine: UnityEngine.Graphics and GL. Nothing is drawn; drawing into a render texture sets
// it as the active target and creates it, as in Unity.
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
		}

		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets)
		{
			RenderTexture.active = dest;
		}
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}
	}
}
