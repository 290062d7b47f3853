// Stand-in for Unity's engine: UnityEngine.RenderSettings and FogMode (the scene's ambient light, fog and
// skybox, held; they start at the values of a new Unity scene).
namespace UnityEngine
{
	/// <summary>
	/// Holds ambient light, fog and skybox values that affect nothing; the static constructor and
	/// Reset restore the defaults.
	/// </summary>
	public static class RenderSettings
	{
		static Color s_ambientLight;
		static bool s_fog;
		static Color s_fogColor;
		static FogMode s_fogMode;
		static float s_fogDensity;
		static float s_fogStartDistance;
		static float s_fogEndDistance;
		static Material s_skybox;

		static RenderSettings()
		{
			Reset();
		}

		public static Color ambientLight
		{
			get { return s_ambientLight; }
			set { s_ambientLight = value; }
		}

		public static bool fog
		{
			get { return s_fog; }
			set { s_fog = value; }
		}

		public static Color fogColor
		{
			get { return s_fogColor; }
			set { s_fogColor = value; }
		}

		public static FogMode fogMode
		{
			get { return s_fogMode; }
			set { s_fogMode = value; }
		}

		public static float fogDensity
		{
			get { return s_fogDensity; }
			set { s_fogDensity = value; }
		}

		public static float fogStartDistance
		{
			get { return s_fogStartDistance; }
			set { s_fogStartDistance = value; }
		}

		public static float fogEndDistance
		{
			get { return s_fogEndDistance; }
			set { s_fogEndDistance = value; }
		}

		public static Material skybox
		{
			get { return s_skybox; }
			set { s_skybox = value; }
		}

		internal static void Reset()
		{
			s_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			s_fog = false;
			s_fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			s_fogMode = FogMode.ExponentialSquared;
			s_fogDensity = 0.01f;
			s_fogStartDistance = 0f;
			s_fogEndDistance = 300f;
			s_skybox = null;
		}
	}

	/// <summary>
	/// Unity also has Exponential = 2; this stub lacks it.
	/// </summary>
	public enum FogMode
	{
		Linear = 1,
		ExponentialSquared = 3
	}
}
