/*
 * Shows a bone-animated popup at a screen position and destroys itself once its longest animation
 * clip has played through at _speed. Init reads the clips, turns marker coordinates into pixels,
 * places and scales the object and registers GUIDraw with uim._this. Init2 instead scales raw
 * coordinates and sets an endless length, so only Close ends that popup. LateUpdate sets every
 * clip's time by hand from _advTime, and GUIDraw hides the animation while the GUI camera is off.
 */
using System;
using UnityEngine;
using SmoothMoves;

public class popupEffect: MonoBehaviour {
	private const	float	_scale	= 0.7f;

	[NonSerialized] public	BoneAnimation	_bg;
	public	float	_speed		= 1.0f;
	public	UILayer	_layer		= UILayer.Layer05;

	private	float	_advTime;
	private	float	_length;
	private	GUIDrawType	_GUIDraw;
	private	bool	_activeBG	= true;

	public	void		Close	()	{
		// Zeroing the length makes the next LateUpdate see _advTime >= _length and run SetDestroy.
		_length	= 0.0f;
	}
	
	public	void		Init	( float	x, float	y )	{
		_bg			= GetComponent<BoneAnimation>();
		// _length ends up as the longest clip, so the popup lasts until every clip has finished.
		foreach ( var _anim in _bg )	{
			_anim.speed	= _speed;
			if( _length < _anim.length )	_length	= _anim.length;
		}

		// Marker coordinates: 10000 gives the screen centre, 20000 the far edge, and values above
		// 30000 scale the excess; e.g. x = 30500 gives _screenW * 500 * _screenBasisIW.
		if ( x == 10000.0f )	x	= 0.5f * UIElement._screenW;
		if ( y == 10000.0f )	y	= 0.5f * UIElement._screenH;
		if ( x == 20000.0f )	x	= UIElement._screenW;
		if ( y == 20000.0f )	y	= UIElement._screenH;
		if ( x > 30000.0f )		x	= UIElement._screenW * ( ( x - 30000.0f ) * UIElement._screenBasisIW );
		if ( y > 30000.0f )		y	= UIElement._screenH * ( ( y - 30000.0f ) * UIElement._screenBasisIH );

		transform.localScale	= gu._v3one * _scale * UIElement._UIscale;
		gu._tmpV3.x	= x;
		gu._tmpV3.y	= -y;
		gu._tmpV3.z	= 0.01f * gu.GetLayer( _layer );
		transform.position	= gu._tmpV3;

		uim._this.SetGUILayer( gameObject, _layer, ref _GUIDraw, new GUIDrawType.GUIDraw( GUIDraw ), ( ObjLayer )gameObject.layer );
	}

	public	void		Init2	( float	x, float	y )	{
		// MaxValue keeps LateUpdate from ever reaching the length, so the popup lives until Close
		// is called.
		_length	= Single.MaxValue;
		
		x	= Mathf.Round( UIElement._screenRatioW * x );
		y	= Mathf.Round( UIElement._screenRatioH * y );
		
		transform.localScale	*= UIElement._screenRatioH;
		
		gu._tmpV3.x	= x;
		gu._tmpV3.y	= -y;
		gu._tmpV3.z	= 0.01f * gu.GetLayer( _layer );
		transform.position	= gu._tmpV3;

		uim._this.SetGUILayer( gameObject, _layer, ref _GUIDraw, new GUIDrawType.GUIDraw( GUIDraw ), ( ObjLayer )gameObject.layer );
	}

	private	void		SetDestroy	()	{
		// The GUIDraw registration made in Init or Init2 is removed before the object is
		// destroyed.
		uim._this.RemoveGUILayer( _GUIDraw );
		DestroyImmediate( gameObject );
	}
	
	private	void		LateUpdate	()	{
		_advTime	+= gu._uiDeltaTime2 * _speed;
		if ( _advTime >= _length )	{
			SetDestroy	();
			return;
		}
    	
		// アニメーションの更新
		if ( _bg != null )	{
			foreach ( var _anim in _bg )	{
				_anim.time	= _advTime;
			}
		}
	}

	public	void	GUIDraw	()	{
		if ( gameObject == null )	{
			return;
		}
		if ( Event.current.type != EventType.repaint && Event.current.type != EventType.layout )	{
			return;
		}
		
		var draw	= false;
		if ( Event.current.type == EventType.repaint )	draw	= true;
		
		if ( !draw )	{
			return;
		}
		
		//カメラの準備がされてない段階で_bg.Drawを呼ぶと、
		//NullReferenceExceptionがでてしまうので、そこで呼ばないようにする。
		if ( _bg != null )	{
			if( uim._this.GetCamera() != null && !uim._this.GetCamera().IsOn() )	{	
				if( _activeBG )	{
					_activeBG	= false;
					_bg.gameObject.SetActive(false);
				}
				return;
			}
			if( !_activeBG )	{
				_activeBG	= true;
				_bg.gameObject.SetActive(true);
			}
		}
		
		if ( draw && gameObject.layer == Def.LAYER_GUI && uim._this != null )	{
			uim._this.GUICamera_DrawOnGUI( draw );
		}
	}
}
