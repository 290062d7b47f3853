// Stand-in for Unity's engine: UnityEngine.RenderTexture and RenderTextureFormat (a render target's size,
// format and created state, the pool of temporary targets, the active target; it holds no pixels).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class RenderTexture : Texture
	{
		static List<RenderTexture> s_freeTemporaries = new List<RenderTexture>();
		static RenderTexture s_active;

		int m_depth;
		RenderTextureFormat m_format;
		[NonSerialized] bool m_created;

		RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			m_depth = depth;
			m_format = format;
		}

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public override int width
		{
			get { return m_width; }
		}

		public override int height
		{
			get { return m_height; }
		}

		public int depth
		{
			get { return m_depth; }
		}

		public RenderTextureFormat format
		{
			get { return m_format; }
		}

		// The target drawing goes to (null: the screen). Making a texture active creates it, as in Unity.
		public static RenderTexture active
		{
			get { return s_active; }
			set
			{
				if (value != null)
					value.Create();
				s_active = value;
			}
		}

		public bool Create()
		{
			m_created = true;
			return true;
		}

		public bool IsCreated()
		{
			return m_created;
		}

		public void Release()
		{
			m_created = false;
			if (s_active == this)
				s_active = null;
		}

		// A target from the pool with this size and format, or a new one.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_freeTemporaries.Count; ++i)
			{
				RenderTexture rt = s_freeTemporaries[i];
				if (rt == null)
				{
					s_freeTemporaries.RemoveAt(i--);
					continue;
				}
				if (rt.m_width == width && rt.m_height == height && rt.m_depth == depthBuffer && rt.m_format == format)
				{
					s_freeTemporaries.RemoveAt(i);
					return rt;
				}
			}
			RenderTexture n = new RenderTexture(width, height, depthBuffer, format);
			n.name = "TempBuffer";
			return n;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp == null || s_freeTemporaries.Contains(temp))
				return;
			s_freeTemporaries.Add(temp);
		}

		// No active target and an empty pool, for a new run of the engine (tests).
		internal static void Reset()
		{
			s_active = null;
			s_freeTemporaries.Clear();
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		ARGBHalf = 2,
		ARGB4444 = 5,
		Default = 7
	}
}
