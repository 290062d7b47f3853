// Stand-in for Unity's engine: UnityEngine.Animator, UnityEngine.AnimatorCullingMode, UnityEngine.AnimatorUpdateMode and
// UnityEngine.RuntimeAnimatorController (Mecanim: holds its controller, settings and the state it was told to play; moves no bones).
using System;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public sealed class Animator : Behaviour
	{
		RuntimeAnimatorController m_controller;
		AnimatorCullingMode m_cullingMode = AnimatorCullingMode.AlwaysAnimate;
		AnimatorUpdateMode m_updateMode = AnimatorUpdateMode.Normal;
		[NonSerialized] float m_speed = 1f;
		// The state last asked for by Play, its layer and the normalized time it was to start at.
		[NonSerialized] string m_stateName;
		[NonSerialized] int m_stateLayer;
		[NonSerialized] float m_stateNormalizedTime;

		public Animator()
		{
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_controller; }
			set { m_controller = value; }
		}

		public bool applyRootMotion { get; set; }

		public float speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		public AnimatorCullingMode cullingMode
		{
			get { return m_cullingMode; }
			set { m_cullingMode = value; }
		}

		public AnimatorUpdateMode updateMode
		{
			get { return m_updateMode; }
			set { m_updateMode = value; }
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		// layer -1 is the first layer with that state; a normalizedTime of -infinity keeps the state's own start.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_stateName = stateName;
			m_stateLayer = layer;
			m_stateNormalizedTime = normalizedTime;
		}
	}
}
