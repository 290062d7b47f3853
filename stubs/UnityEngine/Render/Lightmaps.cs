// Stand-in for Unity's engine: UnityEngine.LightmapData and LightmapSettings (the scene's lightmap textures,
// held; nothing is lit by them).
namespace UnityEngine
{
	public sealed class LightmapData
	{
		Texture2D m_lightmapFar;

		public Texture2D lightmapFar
		{
			get { return m_lightmapFar; }
			set { m_lightmapFar = value; }
		}
	}

	public static class LightmapSettings
	{
		static LightmapData[] s_lightmaps = new LightmapData[0];

		// As in Unity, the array is copied in and out.
		public static LightmapData[] lightmaps
		{
			get { return (LightmapData[])s_lightmaps.Clone(); }
			set { s_lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
		}

		internal static void Reset()
		{
			s_lightmaps = new LightmapData[0];
		}
	}
}
