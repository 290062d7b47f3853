/*
 * Drives a dropped item in the world. It first slides on the force it was thrown with, then after
 * 1.5 seconds flies to the character it was dropped for, reports the pickup and destroys itself.
 * It fades in on spawn and, when closed or after 15 seconds, fades out and is destroyed. Live
 * items sit in the static _listItemBase, which the lookups search by drop id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class itemBase : MonoBehaviour
{
	public const int _timeOut = 15;

	[NonSerialized]
	public int _dropID;
	[NonSerialized]
	public protoRItem _protoRItem;

	charBase _attObj;
	float _accSpeed;
	Vector3 _force;
	[NonSerialized]
	public bool _isPickUp;
	/// <summary>
	/// When this runs out, the physics slide stops and the item homes on _attObj.
	/// </summary>
	float _autoGetTime = 1.5f;

	float _advTime;
	/// <summary>
	/// 0 while live, 1 after Close (fast fade), -1 after the timeout (slow fade, then removal from
	/// the list).
	/// </summary>
	int _close;

	Vector3 _AddPos;
	Color _curColor = gu._colorWhiteA0;

	[NonSerialized]
	public objVisible[] _RenderEle;
	Animation[] _anim;

	public static List<itemBase> _listItemBase = new List<itemBase>();

	void Awake()
	{
		var rend = GetComponentsInChildren<Renderer>();
		foreach (var v in rend)
		{
			if (v.gameObject.activeSelf)
			{
				objVisible vis = v.gameObject.AddComponent<objVisible>();
				vis.Init();
			}
		}
		_RenderEle = GetComponentsInChildren<objVisible>();
		_anim = GetComponentsInChildren<Animation>();
	}

	public void Init(int attID, int dropID, protoRItem protoRItem, Quaternion q, float force)
	{
		gameObject.layer = 16;
		_dropID = dropID;
		_protoRItem = protoRItem;
		_force = (q * gu._v3forward) * force;
		_attObj = SceneGame.GetChar(attID);
		ColoredUpdate();
		_listItemBase.Add(this);
	}

	public void InitPreLoad()
	{
		gameObject.layer = 16;
		// Leaves half a second before the timeout, so a preloaded copy fades out soon.
		_advTime = _timeOut - 0.5f;
	}

	void Update()
	{
		_autoGetTime -= gu._deltaTime;
		if (_autoGetTime < 0 && _attObj != null)
		{
			if (collider.enabled)
			{
				// The offset is chosen on the first homing frame only, while the collider is still
				// enabled: y in 0 to 0.7, x in -0.2 to 0.2.
				_AddPos.y = UnityEngine.Random.value * 0.7f;
				_AddPos.x = UnityEngine.Random.value * 0.4f - 0.2f;
			}
			rigidbody.Sleep();
			collider.enabled = false;

			// Speed grows by 12 per second up to 12; animations follow it once it passes 1.
			_accSpeed += gu._deltaTime * 12;
			if (_accSpeed > 12)
			{
				_accSpeed = 12;
			}
			if (_accSpeed > 1)
			{
				foreach (var v in _anim)
				{
					if (v.clip != null)
					{
						v[v.clip.name].speed = _accSpeed;
					}
				}
			}

			gu._tmpV3 = _attObj._bipRoot.transform.position + _AddPos - transform.position;
			// The reach radius is 0.25 units (0.0625 squared) above 25 fps and 1 unit otherwise.
			if (gu._tmpV3.sqrMagnitude < (SceneBase._base != null && SceneBase._base._fps > 25 ? 0.0625f : 1.0f))
			{
				if (netPeer._soloPlay)
				{
					netPeer._this.SendPickUpItemSolo(_dropID);
				}
				else if (_attObj.IsManaged())
				{
					netPeer._this.SendPickUpItem(_dropID);
				}

				// pickup effect
				if (SceneBase._base != null && SceneBase._base._fps > 25)
				{
					GameObject g = (GameObject)Instantiate(UIManagerGame._this._prefabItemEffect, transform.position, gu._qIdentity);
					g.transform.parent = _attObj.transform;
				}

				// The entry stays in _listItemBase; Clear and GetNearItem skip it through Unity's
				// null check on destroyed objects.
				DestroyImmediate(gameObject);
				return;
			}
			transform.position += gu._tmpV3.normalized * _accSpeed * gu._deltaTime;
		}

		if (_close == 0)
		{
			_advTime += gu._deltaTime;
			if (_advTime > _timeOut)
			{
				_close = -1;
			}
			else if (SceneGame._game != null && SceneGame._game._appManager != null && SceneGame._game._appManager._isEndGame != 0)
			{
				// After the game has ended, an item younger than 1 second is aged to 1.
				if (_advTime < 1)
				{
					_advTime = 1;
				}
			}
			if (_curColor.a < 1)
			{
				_curColor.a += gu._deltaTime * 3;
				if (_curColor.a > 1)
				{
					_curColor.a = 1;
				}
			}
		}
		else
		{
			// Close fades out in 0.2 seconds, the timeout in 1 second.
			_curColor.a -= gu._deltaTime * ((_close==1) ? 5 : 1);
			if (_curColor.a <= 0)
			{
				DestroyImmediate(gameObject);
				if (_close == -1)
				{
					RemoveDropItem(_dropID);
				}
				return;
			}
		}
		ColoredUpdate();
	}

	void ColoredUpdate()
	{
		if (uim._graphicsShaderLevel < 20) return;
		if (_curColor == gu._colorWhite)
		{
			foreach (var v in _RenderEle)
			{
				v.Alphad2DefaultShader();
				v.Colored2DefaultShader();
			}
		}
		else
		{
			if (_curColor.a < 1)
			{
				foreach (var v in _RenderEle)
				{
					v.Default2AlphadShader();
				}
				foreach (var v in _RenderEle)
				{
					foreach (var m in v._mtrl)
					{
						if (m._shaderType != shaderType.UnlitTexture)
						{
							m.UpdateAlpha(_curColor);
						}
						else
						{
							// Color times color squares each component, so alpha 0.5 becomes 0.25
							// for unlit textures.
							m.UpdateAlpha(_curColor * _curColor);
						}
					}
				}
			}
			else
			{
				foreach (var v in _RenderEle)
				{
					v.Default2ColoredShader();
				}
				foreach (var v in _RenderEle)
				{
					foreach (var m in v._mtrl)
					{
						if (m._shaderType != shaderType.UnlitTexture)
						{
							m.UpdateAlpha(_curColor);
						}
						else
						{
							m.UpdateAlpha(_curColor * _curColor);
						}
					}
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (_autoGetTime < 0)
		{
			return;
		}

		gu._tmpV3 = rigidbody.velocity;
		gu._tmpV3.x = _force.x;
		gu._tmpV3.z = _force.z;
		// Below 0.02 the item stops outright, vertical speed included. Otherwise vertical speed
		// may fall but never rise. With a 0.02 fixed step and time scale 1, the force shrinks 11%
		// per step.
		if (_force.sqrMagnitude < 0.02f * 0.02f)
		{
			rigidbody.velocity = gu._v3zero;
		}
		else
		{
			if (gu._tmpV3.y > 0)
			{
				gu._tmpV3.y = 0;
			}
			rigidbody.velocity = gu._tmpV3 * gu._timeScale;
			_force *= 1.0f - (gu._curFixedUpdate * gu._timeScale * 5.5f);
		}
	}

	public void Close()
	{
		_close = 1; // disappear effect
	}

	public void Pickup()
	{
		_isPickUp = true;

		if (netPeer.IsEnabled())
		{
			if (netPeer._soloPlay)
			{
				netPeer._this.SendPickUpItemSolo(_dropID);
			}
			else
			{
				netPeer._this.SendPickUpItem(_dropID);
			}
		}

		RemoveDropItem(_dropID);
	}

	public static itemBase GetDropItem(int dropID)
	{
		foreach (var v in _listItemBase)
		{
			if (dropID == v._dropID) return v;
		}
		return null;
	}

	public static void RemoveDropItem(int dropID)
	{
		foreach (var v in _listItemBase)
		{
			if (dropID == v._dropID)
			{
				v.Close();
				// The break is needed, since continuing the foreach after Remove would throw.
				_listItemBase.Remove(v);
				break;
			}
		}
	}

	public static void Clear()
	{
		foreach (var v in _listItemBase)
		{
			if (v != null)
				v.Close();
		}
		// Closed items still fade and destroy themselves; with _close 1 they don't call
		// RemoveDropItem.
		_listItemBase.Clear();
	}

	/// <summary>
	/// sqrtl is compared with squared distances, so pass the squared radius. The method returns the
	/// nearest item strictly inside it, or null.
	/// </summary>
	public static itemBase GetNearItem(charBase obj, float sqrtl)
	{
		float lmin = float.MaxValue;
		itemBase chkItem = null;
		foreach (var v in _listItemBase)
		{
			if (v == null) continue;
			Vector3 d = (v).transform.position - obj.transform.position;
			float l = d.sqrMagnitude;
			if (l < sqrtl && l < lmin)
			{
				lmin = l;
				chkItem = v;
			}
		}
		return chkItem;
	}

}
