// Stand-in for Unity's engine: UnityEngine.Rect (real maths).
using System;
using System.Globalization;

namespace UnityEngine
{
	// A rectangle from (x, y) with width and height; y grows downwards in GUI space.
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			this.x = left;
			this.y = top;
			this.width = width;
			this.height = height;
		}

		// Setting xMin moves the left edge and keeps the right edge (width changes).
		public float xMin
		{
			get { return x; }
			set
			{
				float right = xMax;
				x = value;
				width = right - x;
			}
		}

		// Setting yMin moves the top edge and keeps the bottom edge (height changes).
		public float yMin
		{
			get { return y; }
			set
			{
				float bottom = yMax;
				y = value;
				height = bottom - y;
			}
		}

		// Setting xMax moves the right edge only (width changes).
		public float xMax
		{
			get { return width + x; }
			set { width = value - x; }
		}

		// Setting yMax moves the bottom edge only (height changes).
		public float yMax
		{
			get { return height + y; }
			set { height = value - y; }
		}

		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set
			{
				x = value.x - width / 2f;
				y = value.y - height / 2f;
			}
		}

		// True when the point lies inside, the left/top edges included, the right/bottom excluded.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}

		public static bool operator !=(Rect lhs, Rect rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Rect))
			{
				return false;
			}
			Rect r = (Rect)other;
			return x.Equals(r.x) && y.Equals(r.y) && width.Equals(r.width) && height.Equals(r.height);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(left:{0:F2}, top:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
