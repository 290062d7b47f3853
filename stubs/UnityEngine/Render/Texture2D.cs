// Stand-in for Unity's engine: UnityEngine.Texture2D. A texture made here or loaded as a placeholder is blank
// (opaque white); pixels put in by the engine's loaders are sampled for real.
using System;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		// Row by row from the bottom, as Unity orders them; null for a blank texture.
		internal Color[] m_pixels;

		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			if (width < 0 || height < 0)
				throw new ArgumentException("Texture size must not be negative.");
			m_width = width;
			m_height = height;
		}

		Color Texel(int x, int y)
		{
			// Repeat wrapping, Unity's default.
			x %= m_width;
			if (x < 0)
				x += m_width;
			y %= m_height;
			if (y < 0)
				y += m_height;
			return m_pixels[y * m_width + x];
		}

		// Samples at normalised coordinates (0..1 across the texture) with bilinear filtering.
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_pixels == null || m_width == 0 || m_height == 0 || m_pixels.Length < m_width * m_height)
				return new Color(1f, 1f, 1f, 1f);
			float fx = u * m_width - 0.5f;
			float fy = v * m_height - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color bottom = Color.Lerp(Texel(x0, y0), Texel(x0 + 1, y0), tx);
			Color top = Color.Lerp(Texel(x0, y0 + 1), Texel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}
	}
}
