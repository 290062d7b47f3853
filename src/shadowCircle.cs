/*
 * Places a shadow object under a character on each physics step and tilts it to the ground normal.
 * A grounded non-player without _statPos uses its own position; any other character uses the point
 * where a downward raycast hits. The same step fades the shadow material's "_shadow" value in
 * while the character lies dead and out afterwards. Init must run first, since it sets the tracked
 * body, scale and height offset.
 */
using UnityEngine;

public class shadowCircle : MonoBehaviour
{
		public GameObject _shadow;

		/// <summary>
		/// Rotation used when the surface normal's y is 0.5 or less.
		/// </summary>
		private static Quaternion _qup = Quaternion.LookRotation(gu._v3up);
		private moveRigidEle _moveRigid;
		/// <summary>
		/// Static scratch for the ray origin, shared by every instance.
		/// </summary>
		private static Vector3 _raypos;
		/// <summary>
		/// Fade value; while it is at or below 0 and the character is not dead, the fade code does
		/// nothing.
		/// </summary>
		private float _intensity;
		private float _floatY;
		private const float _floatY1 = 0.05f;
		private const float _floatY2 = 0.10f;

		/// <summary>
		/// Sets all three scale axes to twice the radius times _shadowC_Scale, so radius 0.5 and
		/// scale 1 give 1. In inventory view the shadow sits just above the character and is
		/// parented to it, and FixedUpdate skips it afterwards.
		/// </summary>
		public void Init(charBase obj, Transform parent)
		{
				_moveRigid = obj._moveRigid;
				if ((obj._invenView == false)&&(parent != null))
				{
						transform.parent = parent;
				}
				// A negative _dissolveDir starts at 2; the fade-out branch then clamps it to 1 and
				// fades it to 0.
				if (obj._dissolveDir < 0)
				{
						_intensity = 2.0f;
				}
				else
				{
						_intensity = 0.0f;
				}

				gu._tmpV3.x = obj._radius * 2.0f * obj._shadowC_Scale;
				gu._tmpV3.y = gu._tmpV3.z = gu._tmpV3.x;
				transform.localScale = gu._tmpV3;
				if (obj._invenView == true)
				{
						gu._tmpV3 = obj.transform.position;
						gu._tmpV3.y += _floatY1;
						transform.position = gu._tmpV3;
						_shadow.transform.rotation = gu._qIdentity;
						_shadow.layer = 10;
						transform.parent = obj.gameObject.transform;
				}
				if (obj.gameObject.activeInHierarchy == false)
				{
						gameObject.SetActive(false);
				}
				if ((SceneGame._game != null) && (SceneGame._game._fallTypeMap == true))
				{
					_floatY = _floatY2;
				}
				else
				{
					_floatY = _floatY1;
				}
				// Runs one step now so the shadow is placed before the first physics update.
				FixedUpdate();
		}

		void FixedUpdate()
		{
				if ((_moveRigid == null)||(_moveRigid._obj == null)||(_moveRigid._obj._invenView == true))
						return;
				if ((_moveRigid._obj.IsPlayer() == false)&&(_moveRigid._grounded == true)&&(_moveRigid._obj._statPos == null))
				{
						gu._tmpV3 = _moveRigid._obj.transform.position;
						gu._tmpV3.y += _floatY;
						transform.position = gu._tmpV3;
						if (_moveRigid._groundNormal.y > 0.5f)
						{
								transform.rotation = Quaternion.LookRotation(_moveRigid._groundNormal);
						}
						else
						{
								transform.rotation = _qup;
						}
				}
				else
				{
						// The ray starts half a unit above _statPos, or above the character, and
						// reaches 8 units down.
						_raypos = (_moveRigid._obj._statPos != null) ? _moveRigid._obj._statPos.position : _moveRigid._obj.transform.position;
						_raypos.y += 0.5f;
						if (Physics.Raycast(_raypos, gu._v3down, out moveRigidEle._hitInfo, 8.0f, 102764545))
						{
								gu._tmpV3 = moveRigidEle._hitInfo.point;
								gu._tmpV3.y += _floatY;
								transform.position = gu._tmpV3;
								if (moveRigidEle._hitInfo.normal.y > 0.5f)
								{
										transform.rotation = Quaternion.LookRotation(moveRigidEle._hitInfo.normal);
								}
								else
								{
										transform.rotation = _qup;
								}
						}
						else
						{
								// With no ground in reach, the shadow moves far below the scene.
								gu._tmpV3.y = -10000.0f;
								transform.position = gu._tmpV3;
						}
				}
				// While dead, the value rises by twice the step time up to 1; from -2 with a 0.02
				// step it reaches 0 after 50 steps and 1 after 25 more, and the material is set
				// only once it is above 0.
				if (_moveRigid._obj._isDieLie == true)
				{
						_intensity += (_moveRigid._obj.getFixedDeltaTime() * 2.0f);
						if (_intensity > 1.0f)
						{
								_intensity = 1.0f;
						}
						if (_intensity > 0.0f)
						{
								_shadow.renderer.material.SetFloat("_shadow", _intensity);
						}
				}
				else if (_intensity > 0)
				{
						_intensity -= (_moveRigid._obj.getFixedDeltaTime() * 2.0f);
						if (_intensity < 0.0f)
						{
								_intensity = 0.0f;
						}
						if (_intensity > 1.0f)
						{
								_intensity = 1.0f;
						}
						_shadow.renderer.material.SetFloat("_shadow", _intensity);
						// Parking at -2 stops the fade branch once it has faded, except in air
						// mode, where the value stays at 0.
						if ((_intensity == 0.0f)&&(_moveRigid._obj._airMode == false))
						{
								_intensity = -2.0f;
						}
				}
		}
}
