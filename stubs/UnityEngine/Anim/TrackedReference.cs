// Stand-in for Unity's engine: UnityEngine.TrackedReference (a reference to engine data that reads as null once that data is gone).
namespace UnityEngine
{
	public class TrackedReference
	{
		// Is the engine data behind the reference still there?
		internal virtual bool IsAlive
		{
			get { return true; }
		}

		static bool IsNull(TrackedReference r)
		{
			return ReferenceEquals(r, null) || !r.IsAlive;
		}

		public static implicit operator bool(TrackedReference exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !(x == y);
		}

		public override bool Equals(object o)
		{
			if (o == null)
				return IsNull(this);
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}
}
