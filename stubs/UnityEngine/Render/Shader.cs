// Stand-in for Unity's engine: UnityEngine.Shader (a named shader; one instance per name, no program behind it).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader()
		{
		}

		internal Shader(string name)
		{
			this.name = name;
		}

		// The queue the shader's tags would give; without the shader's source it is the Geometry queue.
		internal int renderQueue
		{
			get { return 2000; }
		}

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader(name);
				s_shaders[name] = s;
			}
			return s;
		}

		public static void WarmupAllShaders()
		{
		}
	}
}
