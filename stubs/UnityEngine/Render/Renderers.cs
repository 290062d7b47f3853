// Stand-in for Unity's engine: the kinds of Renderer the scripts use: UnityEngine.MeshRenderer,
// SkinnedMeshRenderer, TrailRenderer and ParticleRenderer (they hold their settings; they draw nothing).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		internal override Bounds worldBounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : null;
				if (m == null)
					return base.worldBounds;
				return TransformBounds(m.localBounds, transform.localToWorldMatrix);
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		bool m_updateWhenOffscreen;

		public bool updateWhenOffscreen
		{
			get { return m_updateWhenOffscreen; }
			set { m_updateWhenOffscreen = value; }
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleRenderer : Renderer
	{
	}
}
