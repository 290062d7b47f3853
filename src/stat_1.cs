/*
 * Tracks a character's level-based HP and MP, their regeneration, and the animated values behind
 * its HP and MP sliders. Set links the character, picks how many segments the HP bar has, and
 * calls SetLevel, which derives the maxima from the level prototype, the party size and equipment.
 * Damage, healing and network updates change _curHP and _curMP plus the target ratios _ratioHP and
 * _ratioMP. GetSmoothHP and GetSmoothMP then move the displayed _curRatio values toward those
 * targets each frame. _invMaxHP and _invMaxMP are reciprocals cached by SetLevel, so ratios
 * computed by multiplication are valid only after it runs.
 */
using UnityEngine;

[System.Serializable]
public class stat_1
{
	/// <summary>
	/// _curAniHP1 follows the smoothed ratio and _curAniHP2 the target ratio; on a segmented bar,
	/// GetSmoothHP rescales both to the current segment.
	/// </summary>
	public float _curAniHP1 = 1.0f;		//	動くSlider
	public float _curAniHP2 = 1.0f;		//	止まっているSlider

	/// <summary>
	/// Takes the previous _curAniHP2 whenever HP changes, and is forced to 1 when the segment
	/// changes.
	/// </summary>
	public float _curAniHP3 = 1.0f;		//	点滅Slider
	public float _curAniMP1 = 1.0f;		//	動くSlider
	public float _curAniMP2 = 1.0f;		//	止まっているSlider

	/// <summary>
	/// Multiplies the smoothing step. It is 1 normally and raised for large drops.
	/// </summary>
	public float _decSpeedHP = 1.0f;
	public float _decSpeedMP = 1.0f;

	public int _team;
	public int _level;	
	public int _class;					//プレイヤーの場合クラスIDが入る
	public float _maxHP;
	public float _maxMP;
	public float _curHP;
	public float _curMP;

	/// <summary>
	/// Cached 1/max values that let ratios be computed by multiplying.
	/// </summary>
	public float _invMaxHP;
	public float _invMaxMP;

	/// <summary>
	/// Recovery per unit of dTime, applied in Update.
	/// </summary>
	public float _recoverHP;
	public float _recoverMP;
	public float _baseDex;

	public charBase _obj;

	public protoLevel _protoLevel;

	public float _curStr;
	public float _attPoint;
	public float _dex;
	/// <summary>
	/// _divHP is the number of HP bar segments. _divCurHP counts segments already emptied, starting
	/// from the top.
	/// </summary>
	public int _divHP;
	public int _divCurHP;
	/// <summary>
	/// Share of the bar per segment, 1/_divHP.
	/// </summary>
	public float _divRatioHP;
	/// <summary>
	/// _ratioHP is the target fraction of max HP and _curRatioHP the displayed one that chases it.
	/// </summary>
	public float _ratioHP;
	public float _ratioMP;

	public float _curRatioHP;
	public float _curRatioMP;

	/// <summary>
	/// Set to 1 when a drop exceeds 0.2 of one segment's share, which doubles the fast drain speed.
	/// </summary>
	public int _curAniHPType = 0;

	//	ダメージロジックを簡単にする為の判定開始用バーの差
	public static float _dmgHPCriAniType = 0.2f;

	//-------------------------------------------------------------
	//	キャラ設定
	//-------------------------------------------------------------
	///<summary>
	/// キャラ設定
	/// </summary>
	///<param name="obj">対象Obj</param>
	///<param name="zoneLevel">ゾーンのレベル</param>
	public void Set( charBase obj, int zoneLevel)
	{
		_obj = obj;
		_class = obj._proto._class;
		_team = obj._proto._team;

		if ( obj._dmgBar == UI_Indicate.None )
			obj._dmgBar = obj._proto._dmgBar;

		// SetLevel reads _obj and _class, so they must be set first.
		SetLevel( zoneLevel, true , true );

		// With no preset count, boss bars get 2 segments from zone id 210 and 3 from 310. A preset
		// count is capped at 3 for bosses and 2 for mobs.
		if ( obj._divHP == 0 )
		{
			int divHP = 1;

			//	ボス系ならDivを増やす。
			if ( obj._proto._dmgBar == UI_Indicate.BossDamage )
			{
                // ゾーンIDでボスのHP分割数を決める
                if (SceneGame._game._appManager._zoneId >= 310)
                    divHP = 3;
                else if (SceneGame._game._appManager._zoneId >= 210)
                    divHP = 2;
            }
			_divHP = divHP;
		}
		else
		{
			_divHP = obj._divHP;
			//	頭上ゲージの種類ごとに上限を設ける
			if ( obj._proto._dmgBar == UI_Indicate.BossDamage && _divHP > 3 )
				_divHP = 3;
			if ( obj._proto._dmgBar == UI_Indicate.MobDamage && _divHP > 2 )
				_divHP = 2;

		}
		
		// Keeps 1/_divHP finite.
		if ( _divHP <= 0 )
			_divHP = 1;

		_divRatioHP = 1.0f / _divHP;
	}
	
	public void SetLevel( int level, bool fillHP , bool fillMP = true )
	{	
		if ( level > gProto._this._maxLevel )
			level = gProto._this._maxLevel;

		//ボス経験値解放のためクラスを手動でいじる
		if ( this._class == 255 && SceneGame._game._appManager != null && SceneGame._game._appManager._protoZone != null && SceneGame._game._appManager._protoZone._zoneType != zoneType.DS )
		{
			// Class 255 uses class 254's level table outside DS zones. A missing table returns
			// early, leaving every stat, including _level, unchanged.
			_protoLevel = gProto._this.GetProtoLevel( level, 254 );
			if ( _protoLevel == null )
				return;
		}
		else
		{
			_protoLevel = gProto._this.GetProtoLevel( level, _class );
			if ( _protoLevel == null )
				return;
		}

		_level = level;

		// Max HP and MP scale the level's base values by the prototype's health weight.
		_maxHP = _obj._proto._healthWeight * _protoLevel._baseHP;
		_maxMP = _obj._proto._healthWeight * _protoLevel._baseMP;

		_curStr = _obj._proto._attackWeight * _protoLevel._baseStr;

		_baseDex = _protoLevel._baseDex;

		_attPoint = 1.0f;

		// HP係数を適応 シングルトライアルでは全てマスターに合わせる(Bv2.4.4.2)
		if((netPeer._soloGamePlayMode == 0) && !_obj.IsPlayer()){
			// In normal multiplayer mode, non-player maxima scale with party size. Mobs get ×1.2,
			// ×1.3 or ×1.4 for 2, 3 or 4+ players, and bosses get ×1.3, ×1.5 or ×1.85. For
			// example, a boss with base 1000 and weight 2 reaches 3000 with three players.
			float scoreWeight = 1.0f;
			if(_obj._proto._objType == objType._mob){
				int numPlayers = netPeer._this._players.Count;
				if(numPlayers == 2){
					scoreWeight = 1.2f;
				}else if(numPlayers == 3){
					scoreWeight = 1.3f;
				}else if(numPlayers >= 4){
					scoreWeight = 1.4f;
				}
			}else if(_obj._proto._objType == objType._boss){
				int numPlayers = netPeer._this._players.Count;
				if(numPlayers == 2){
					scoreWeight = 1.3f;
				}else if(numPlayers == 3){
					scoreWeight = 1.5f;
				}else if(numPlayers >= 4){
					scoreWeight = 1.85f;
				}
			}
			_maxHP *= scoreWeight;
			_maxMP *= scoreWeight;
		}


		// Players add equipment values to the maxima and take their speed, attack and dex from
		// _playerInfo.
		if ( _obj._playerInfo != null )
		{
			//	プレイヤーの場合は装備によって上昇値が入る
			_maxHP += _obj._playerInfo._physical;
			_maxMP += _obj._playerInfo._mental;

			_obj._moveSpeed = _obj._playerInfo._moveSpeed * _obj._speedAdd;
			_obj._attSpeed = _obj._playerInfo._attSpeed * _obj._speedAdd;
			_attPoint = _obj._playerInfo._attPoint;
			_dex = _obj._playerInfo._dex;

			_obj._invAttSpeed = 1.0f / _obj._attSpeed;
		}

		//	回復設定
		SetRecoverHPMP( _obj._proto._recoverHP, _obj._proto._recoverMP );

		
		// Computed after every addition, so the reciprocals match the final maxima.
		_invMaxHP = 1.0f / _maxHP;
		_invMaxMP = 1.0f / _maxMP;


		if ( fillHP )
		{
			_curHP = _maxHP;
			_ratioHP = 1.0f;
			_curRatioHP = _ratioHP;
		}
		
		if ( fillMP )
		{
			_curMP = _maxMP;
			_ratioMP = 1.0f;
			_curRatioMP = _ratioMP;
		}
	}

	//-------------------------------------------------------------
	//	回復設定
	//-------------------------------------------------------------
	public void SetRecoverHPMP (float recoverHP, float recoverMP)
	{
		// Recovery ignores party scaling and equipment: base × weight × rate × 0.1. For example,
		// 1000 × 1 × 0.5 × 0.1 gives 50.
		if (recoverHP > 0)
		{
			_recoverHP = _protoLevel._baseHP * _obj._proto._healthWeight * recoverHP * 0.1f;
		}
		else
		{
			_recoverHP = 0;
		}
		
		if (recoverMP > 0)
		{
			_recoverMP = _protoLevel._baseMP * _obj._proto._healthWeight * recoverMP * 0.1f;
		}
		else
		{
			_recoverMP = 0;
		}
	}
	
	/// <summary>
	/// A value of -1 leaves that stat unchanged. Otherwise it is a fraction of the max, and both
	/// ratios are set so no animation plays.
	/// </summary>
	public void SetCurHPMP( float rH , float rM = -1 )
	{
		if ( rH != -1 )
		{
			_curHP = _maxHP * rH;
			float ratioHP = _curHP * _invMaxHP;
			_curRatioHP = _ratioHP = ratioHP;		//	ここは通常と違って即時反映するので、CurAni,ratio両方同じで初期化する
		}
		if ( rM != -1 )
		{
			_curMP = _maxMP * rM;
			float ratioMP = _curMP * _invMaxMP;
			_curRatioMP = _ratioMP = ratioMP;		//	ここは通常と違って即時反映するので、CurAni,ratio両方同じで初期化する
		}
	}

	//-------------------------------------------------------------
	//	HP数値反映
	//-------------------------------------------------------------
	///<summary>
	///	HP数値反映、HPアニメーションのセットを行う
	/// </summary>
	public void SetDmgAniHP()
	{
		//	最大HPを超えていたら最大HPに丸める
		if ( _curHP > _maxHP )
			_curHP = _maxHP;

		//	HP更新
		//	0.0~1.0に置き換える
		float ratioHP = _curHP * _invMaxHP;

		//	HP変化時、アニメーション用の値を設定する
		if ( _ratioHP != ratioHP )
		{
			//	残りUIを変化前のアニメーション値に設定する
			_curAniHP3 = _curAniHP2;

			//	比率をセット
			_ratioHP = ratioHP;
		
			//	変化値がDivが大きかったらタイプを1(動き追加)にする
			if ( (_curRatioHP - _ratioHP) > (_dmgHPCriAniType*_divRatioHP) )
			{
				// The threshold shrinks with more segments. With 3 segments a drop above about
				// 0.067 selects type 1.
				_curAniHPType = 1;
			}
			else
			{
				_curAniHPType = 0;
			}
		}

		//	設定した値が大きかったら、減るスピードを早くする
		if ( (_curRatioHP - _ratioHP) > ( _dmgHPCriAniType*2 ) )
		{
			// A gap above 0.4 speeds draining to gap / 0.2; for example, 0.6 gives 3, or 6 for
			// type 1.
			_decSpeedHP = ( _curRatioHP - _ratioHP ) * ( (1.0f) / _dmgHPCriAniType );
			if ( _curAniHPType == 1 )
				_decSpeedHP *= 2.0f;
		}
		else
		{
			_decSpeedHP = 1.0f;
		}
	}

	/// <summary>
	/// Recvから来る値で、アニメーション表示追加HP現象に対応するデータ設定
	/// </summary>
	/// <param name="recvHP">Recv HP数値</param>
	public void RecvSetDmgAniHP(float recvHP )
	{
		//	HPが回復時は特に何もしない。
		if(recvHP < _curHP )
		{
			// Only lower values are applied; a higher received HP changes nothing here.
			_curHP = recvHP;

			//	最大HPで、アニメーションを設定する
			if ( _curHP > _maxHP )
				_curHP = _maxHP;

			SetDmgAniHP();
		}
		
		//	画面エフェクトオフ
		if ( uim._this._dmgEffect != null )
			uim._this._dmgEffect.OffDanger( this , false );
	}
	
	public bool HealingHP( float hHP )
	{
		//	すでに死亡してたら回復しない
		if ( _obj._isDeath )
			return false;
		
		// Returns false when dead or full. HP is floored before adding, and both ratios are set
		// immediately, so there is no smoothing.
		if ( _curHP >= _maxHP )
			return false;

		//	実数で計算すると小数点誤差が出るので整数部分で取る
		_curHP = Mathf.Floor( _curHP );

		_curHP += hHP;
		if ( _curHP > _maxHP )
			_curHP = _maxHP;

		//	UIサイドの値は、アニメーションの関連からここでは触らない
		_ratioHP = _curHP / _maxHP;

		//	生数値の方へ即座に反映する
		_curRatioHP = _ratioHP;
		
		//	HP増えている場合は、画面エフェクトオフ
		if ( uim._this._dmgEffect != null )
		 	uim._this._dmgEffect.OffDanger( this , false );
		
		return true;
	}

	public bool HealingMP( float hMP )
	{
		//	すでに死亡してたら回復しない
		if ( _obj._isDeath )
			return false;
		// Same rules as HealingHP, applied to MP.
		if ( _curMP >= _maxMP )
			return false;
		
		//	実数で計算すると小数点誤差が出るので整数部分で取る
		_curMP = Mathf.Floor( _curMP );
		
		_curMP += hMP;
		if ( _curMP > _maxMP )
			_curMP = _maxMP;
		
		_ratioMP = _curMP / _maxMP;
		_curRatioMP = _ratioMP;
		return true;
	}
		
	public bool UsableMP( float usableMP)
	{
		if ( _curMP < usableMP )
			return false;
		return true;
	}
	
	public bool UseMP( float useMP )
	{
		if ( !UsableMP(useMP) )
			return false;
		
		// Only the target ratio changes, so GetSmoothMP animates the drop. An amount equal to
		// current MP is allowed.
		_curMP -= useMP;
		
		_ratioMP = _curMP * _invMaxMP;

		return true;
	}

	//-------------------------------------------------------------
	//	ダメージ設定
	//-------------------------------------------------------------
	///<summary>
	///	ダメージ設定
	/// </summary>
	///<param name="camEffect">カメラエフェクト（崖に落ちた時は出さない等）の設定を行うかどうか</param>
	public bool SetDamageValue( float damage , float recoverMP , bool camEffect=true )
	{
		//	オフジェクトが存在し無い時はここでリターン
		if ( _obj == null )
			return false;

		//	ダメージ表現
		if ( damage > 0 )
			_curHP -= damage;

		//	-1で強制ダメージ
		if ( damage == -1 || _curHP < 0 )
			_curHP = 0;

		//	死亡しそうなときに復帰
		if ( introChar._isRunning && _obj.IsPlayer() && _curHP < 1 )
			_curHP = 1;

		// At this point HP has dropped by a positive damage, been forced to 0 by -1, been clamped
		// at 0, or been held at 1 for players during the intro.
		bool isMan = _obj.IsManaged();
		
		//	絶命させない
		if ( isMan && _curHP > 0 )
		{
			//	ダメージを受けられる相手
			//	HPがちょっとでも残って入れば、相手からMPが回復する
			if ( netPeer._localPlayer != null && _obj._charID == netPeer._localPlayer._id )
			{// same player

				//	ノーマルダメージならMPを回復する	ローカルプレイヤーのみ
				if ( recoverMP > 0 )
				{
					// The local player regains damage × recoverMP × 0.3 MP; for example, 100
					// damage at 0.5 gives 15.
					if ( HealingMP( damage * recoverMP * 0.3f ) )
					{
						//	MP回復エフェクトのOn
						if ( _curMP >= _maxMP  )
							game_control._this._condition.AniHealingMP();
					}
				}
				
				//	ダメージを受けた時の、赤い帯エフェクト等
				game_control._this._condition.SetDmgEffect( _obj );

				//	HP現象時の、アニメーション等
				if ( camEffect && uim._this._dmgEffect != null )
					uim._this._dmgEffect.Set( this , damage );
			}
		}

		//	0の場合は上限値の割合のアニメをスタートする
		if ( damage == -1  || ( isMan && _curHP == 0 ) )
		{
			//	減らないMPの人も減るように
			_decSpeedMP = _ratioMP * 5;
			// MP drains at 5 × its ratio, but never slower than 1; for example, 0.6 drains at 3.
			if ( _decSpeedMP < 1 )
				_decSpeedMP = 1;
					
			_curMP = 0;
			_ratioMP = 0;
		}

		if ( damage==-1 || isMan )
		{
			// Unmanaged objects skip SetDmgAniHP, so only their target ratio and type update while
			// _decSpeedHP keeps its last value.
			SetDmgAniHP();				//	プレーヤーだけ即時にHP処理
		}
		else
		{
			//	ダメージで死亡しなかったら即時反映する
			//	計算して、比率を取る
			float ratioHP = _curHP * _invMaxHP;
			if ( _ratioHP != ratioHP )
			{
				_curAniHP3 = _curAniHP2;		//	一気にHPを反映させるので、UIはここに置いておく(点滅するように)
				_ratioHP = ratioHP;
				//	変化値がDivが大きかったらタイプを1(動き追加)にする
				if ( (_curRatioHP - _ratioHP) > (_dmgHPCriAniType*_divRatioHP) )
				{
					_curAniHPType = 1;
				}
				else
				{
					_curAniHPType = 0;
				}
			}
		}
		
		//	プレイヤー戻る
		if ( isMan )
		{
			// Managed objects return true on reaching 0 HP; others return true only for a forced
			// -1.
			if ( _curHP == 0 )
				return true;
			return false;
		}

		//	透明化マークは常に生存
		if ( _curHP == 0 && damage==-1 )
			return true;
		return false;
	}

	//-------------------------------------------------------------
	//	アップデート
	//-------------------------------------------------------------
	public void Update( float dTime )
	{
		// Regeneration runs only while alive and only moves the targets; GetSmoothHP/GetSmoothMP
		// let the display follow.
		if ( _obj != null && _obj._isDeath == false )
		{
			if ( _recoverHP > 0 && _curHP < _maxHP )
			{
				_curHP += dTime * _recoverHP;

				if ( _curHP > _maxHP )
					_curHP = _maxHP;

				float ratioHP = _curHP * _invMaxHP;
				//	減ってるどうかは判断しない、ダメージで減った値が0.2以上の時アニメーションが変わるので、回復というか、残りHPは白いベースを追いかけて行けばよいだけになっている。。
				if ( _ratioHP != ratioHP )
				{
					_ratioHP = ratioHP;
				}

				//	HP増えている場合は死んでなかったら、画面エフェクトオフ
				if ( uim._this._dmgEffect != null )
					uim._this._dmgEffect.OffDanger( this , false );
			}
		
			if ( _recoverMP > 0 && _curMP < _maxMP )
			{
				_curMP += dTime * _recoverMP;
				
				if ( _curMP > _maxMP )
					_curMP = _maxMP;
				
				float ratioMP = _curMP * _invMaxMP;
				if ( _ratioMP != ratioMP )
				{
					_ratioMP = ratioMP;
				}
			}
		}
	}

	//-------------------------------------------------------------
	//	アップデートHP
	//-------------------------------------------------------------
	public bool GetSmoothHP( float dTime , float speed )
	{
		//	小さくなる時
		bool isNewHP = false;
		
		// Moves the displayed ratio toward the target by dTime × speed × _decSpeedHP, clamped so
		// it never overshoots.
		if ( _ratioHP <= _curRatioHP )
		{
			_curRatioHP -= dTime * speed * _decSpeedHP;
			if ( _curRatioHP < _ratioHP )
			{
				_curRatioHP = _ratioHP;
			}
		}
		else if ( _ratioHP > _curRatioHP )
		{
			//	回復時も徐々に増やす
			_curRatioHP += dTime * speed * _decSpeedHP;
			if ( _curRatioHP > _ratioHP )
			{
				_curRatioHP =_ratioHP;
			}
		}

		_curAniHP1 = _curRatioHP;
		_curAniHP2 = _ratioHP;		//	これは親から受け取った通常値が来る

		//	値を取得し、これが1以上の時、divCurを更新する
		//-------------------------------------------------------
		if ( _divHP > 1 && _curRatioHP > 0 )
		{
			//	ゲージの添字と、現在の状態を錬金
			int divCurHP = 0;
			// Steps a boundary down from 1 - share until the displayed ratio lies above it. For
			// example, with 3 segments and 0.5 it stops at 0.333 after one step, and the slider
			// becomes (0.5 - 0.333) × 3 = 0.5. The loop ends because _curRatioHP > 0.
			float wkDiv = 1.0f - _divRatioHP;

			while( true )
			{
				if ( _curRatioHP > wkDiv )
					break;

				wkDiv -= _divRatioHP;

				divCurHP++;
			}

			//	現在の表記と、前回の表記で違いがあったら、前面を超えてるので、前回アニメ = 100% + 現表記
			//	今回アニメ = 100% + 値 + マイナス調整 - 現表記
			_curAniHP1 -= wkDiv;
			_curAniHP1 *= _divHP;

			//	前回アニメは100%に
			_curAniHP2 -= wkDiv;
			_curAniHP2 *= _divHP;

			//	値が違うとき
			if ( divCurHP != _divCurHP )
			{
				// A segment change returns true and forces the blinking slider full.
				_divCurHP = divCurHP;		//	防御力でダメージを受けた時に、DIVが変わるので、そこの制御
				isNewHP = true;				//	新しい値がセットされた事を返す。色が変わる等の一時的にブレードでフラッシュさせる演出を行う
			}
		}

		//	HPが0以下の時は0に戻す
		if ( _curAniHP2 < 0 )
			_curAniHP2 = 0;
		
		//	防御力で変更された時は、点滅Sliderは必ず100%になるように
		if ( isNewHP )
			_curAniHP3 = 1.0f;

		return isNewHP;
	}

	//-------------------------------------------------------------
	//	アップデートMP
	//-------------------------------------------------------------
	public void GetSmoothMP( float dTime , float speed )
	{
		//	小さくなる時
		if ( _ratioMP <= _curRatioMP )
		{
			// Same chase as HP, without segments.
			_curRatioMP -= dTime * speed * _decSpeedMP;
			if ( _curRatioMP < _ratioMP )
			{
				_curRatioMP = _ratioMP;
			}
		}
		else if ( _ratioMP > _curRatioMP )
		{
			//	大きくなる時は、ダメージエフェクトは一切無しで増やす
			_curRatioMP += dTime * speed * _decSpeedMP;
			if ( _curRatioMP > _ratioMP )
			{
				_curRatioMP =_ratioMP;
			}
		}
		
		_curAniMP1 = _curRatioMP;
		_curAniMP2 = _ratioMP;		//	これは親から受け取った通常値が来る

		//	0以下の時は0に戻す
		if ( _curAniMP2 < 0 )
			_curAniMP2 = 0;
	}
}
