/*
 * Chooses which of a character's or a group's scripted lines to show for a game event, and opens
 * dialog windows for them. Each entry passes only when SceneControl's flag check accepts its
 * _chkEvtFlag and its _execCount is above zero. The character overload keeps the active talk line
 * in obj._curTalkMsg and handles three cases: targeted talk, timed deathType2 lines, and the
 * appearAfterTalk variants, which depend on distance to the selected character. The group overload
 * handles timed lines (event 0) against app._advTime and also handles area-clear lines. Shown
 * entries are used up by decrementing _execCount and, on some paths, by nulling _msgID.
 */
using System;
using UnityEngine;

[Serializable]
public class charMessage
{
	/// <summary>
	/// Matching masks this with 0xffff before comparing to the requested type, so only the low 16
	/// bits select the event.
	/// </summary>
	public charMessageType	_event;				//イベントタイプ
	public int				_faceID;		//笑顔とか怒り顔とか
	public string			_msgID;				//ストリング定数ID
	
	[NonSerialized]
	public bool				_isShow;			//表示中かどうか
	
	/// <summary>
	/// On the character paths this starts as an offset: the current getTime() is added on trigger,
	/// and the line fires once the clock passes the sum. For example, 3 and a clock of 10 fire
	/// after 13.
	/// </summary>
	public float			_showTime;			//表示時間(迎え撃ち、イベント待ち用)
	/// <summary>
	/// Every search skips entries whose count is zero or less, so decrementing it retires the
	/// entry.
	/// </summary>
	public int				_execCount;			//表示可能数
	
	[NonSerialized]
	public charMessageType	_saveEvent;	//イベント予備

	/// <summary>
	/// One-based index into obj._eventAction, where 0 means no action. It is reset after firing, so
	/// the action runs once.
	/// </summary>
	public int				_evtActionPos;		// イベントアクションID
	public bool				_invTarget;	// ターゲットを解除する
	public eventFlag		_setEvtFlag;		// 発言時に立てるフラグ
	public eventFlag		_chkEvtFlag;		// 表示条件のフラグ

	//-----------------------------------------------------
	//	表示セット
	//-----------------------------------------------------
	public static void ShowMessage( charBase obj  , charMessageType eventType , charBase tObj )
	{	//●キャラ同志の会話イベント（クリックでキャラが一時寄根指定）
		if ( obj._charMessage == null )
			return;

		//　トークイベントがなかったら、トークイベントを検索する。
		if ( obj._curTalkMsg == null )
		{
			// The _curTalkMsg check inside the loop keeps the first qualifying talk-type entry in
			// array order.
			foreach( charMessage cm in obj._charMessage )
			{
				// 選択フィルタ
				if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag)){continue;}

				if ( obj._curTalkMsg == null && cm._msgID != null && cm._execCount > 0 )
				{
					if ( cm._event == charMessageType.talk
                        || cm._event == charMessageType.appearAfterTalk //　揺さぶり
                        || cm._event == charMessageType.appearAfterTalkType2 //　揺さぶり
                        || cm._event == charMessageType.appearAfterTalkType3 //　揺さぶり3 プレイヤーが近づいたら現れる 11/03 追加
                        )
					{
						obj._curTalkMsg = cm;
					}
				}
			}
		}

		//	ターゲットを指定している時はターゲットとの会話を行う
		if ( tObj != null )
		{
			// With a target, the first matching entry opens a dialog between the target and obj
			// without decrementing _execCount.
			foreach( charMessage cm in obj._charMessage )
			{
				if ( cm._msgID != null && cm._event != charMessageType.none && (cm._event & (charMessageType)0xffff ) == eventType && cm._execCount > 0 )
				{
					// 選択フィルタ
					if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag)){continue;}

					obj._curTalkMsg = cm;
					UIManagerGame._this.CreateWin_DialogMessage( tObj , obj , cm._faceID , false , cm._setEvtFlag , false );
					break;
				}
			}
		}
		else if( eventType != charMessageType.talk )
		{// 選択系のコメント
			foreach( charMessage cm in obj._charMessage )
			{
				// 退場表現の見かけるか判断
				if(cm._msgID != null
					&& (eventType == charMessageType.death || cm._saveEvent == charMessageType.none)
					&& cm._event == charMessageType.deathType2 
					&& cm._execCount > 0)
				{
					// 選択フィルタ
					if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag)){continue;}
					
					// The timer is armed only when _saveEvent compares equal to 0; it then becomes
					// none and _showTime turns into a deadline.
					if(cm._saveEvent == 0)
					{
						cm._saveEvent = charMessageType.none;
						cm._showTime += obj.getTime();
					}
					
					// The deathType2 line is shown next to the selected character and is retired
					// only through _execCount, because _msgID stays set.
					if(cm._showTime < obj.getTime())
					{
						cm._execCount--;
						
						obj._curTalkMsg = cm;
						UIManagerGame._this.CreateWin_DialogMessage( SceneGame._game._selectChar , obj , cm._faceID , true , cm._setEvtFlag , false );  
					}
					continue;
				}

				// その他の　表現
				if ( cm._msgID != null && cm._event != charMessageType.none && ( cm._event & (charMessageType)0xffff ) == eventType && cm._execCount > 0 )
				{
					// 選択フィルタ
					if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag)){continue;}
					
					// 揺さぶり=プレイヤーと話しているなら現れる
					if ( cm._event == charMessageType.appearAfterTalk
						|| cm._event == charMessageType.appearAfterTalkType2 //　揺さぶり
						|| cm._event == charMessageType.appearAfterTalkType3 //　揺さぶり3 プレイヤーが近づいたら現れる 11/03 追加
						)
					{
						// 近く過ぎると反応するので遠くでも反応するように
						if(SceneGame._game._selectChar == null && cm._event != charMessageType.appearAfterTalkType3)continue; // 11/03 A
						// The squared distance is compared to 25, i.e. 5 units. With no selected
						// character the vector is zero, so Type3 still passes.
						gu._tmpV3 = SceneGame._game._selectChar == null ? Vector3.zero : (SceneGame._game._selectChar.transform.position - obj.transform.position);
						if(gu._tmpV3.sqrMagnitude > 5.0f * 5.0f && cm._event != charMessageType.appearAfterTalkType3)continue;
					}
					
					// Stores the original event and rewrites _event to appear before adding the
					// clock to _showTime.
					if(cm._event != 0)
					{
						cm._saveEvent = cm._event;
						if(cm._event != charMessageType.none)
						{
							// 仮"がおり"で表現させておく
							cm._event = charMessageType.appear;
						}
						cm._showTime += obj.getTime();
					}
					
					if(cm._showTime < obj.getTime())
					{
						cm._execCount--;
						// A Type3 line whose player is missing or more than 5 units away shows a
						// standalone dialog instead. Otherwise the original event is restored and
						// the line becomes the current talk next to the selected character.
						if ( cm._saveEvent == charMessageType.appearAfterTalkType2 || cm._saveEvent == charMessageType.appearAfterTalkType3)
						{
							if(cm._saveEvent == charMessageType.appearAfterTalkType3)
							{
								gu._tmpV3 = SceneGame._game._selectChar == null ? Vector3.zero : (SceneGame._game._selectChar.transform.position - obj.transform.position);
								// あまり近くなければ通常"現る"で出してしまう
								if(SceneGame._game._selectChar == null || gu._tmpV3.sqrMagnitude > 5.0f * 5.0f)
								{
									cm._event = charMessageType.appear;
									cm._saveEvent = charMessageType.appear;
									UIManagerGame._this.CreateWin_DialogMessage( null , cm._faceID , cm._msgID , cm._setEvtFlag , false , UILayer.keepLayer);
									continue;
								}
							}
							cm._event = cm._saveEvent;
							cm._saveEvent = charMessageType.appear;
							obj._curTalkMsg = cm;
							UIManagerGame._this.CreateWin_DialogMessage( SceneGame._game._selectChar , obj , cm._faceID , true , cm._setEvtFlag , false );  
						}
						else
						{
							// Other types show a one-off dialog and null _msgID, so no later
							// search matches the entry.
							UIManagerGame._this.CreateWin_DialogMessage( obj , cm._faceID , cm._msgID , cm._setEvtFlag , false , UILayer.keepLayer );

							cm._msgID = null;

							//	発言時のイベントを実行する
							if ( cm._evtActionPos > 0 )
							{
								// In solo modes the action is forced to run at once; otherwise it
								// is sent over the network with a timestamp 300 ms after server
								// time.
								eventAction eAction = obj._eventAction[cm._evtActionPos-1];

								//	発言時だけ、ここでのみ接続する
								eAction.SetLinkGameObject();

								//	SoloPlay
								if ( netPeer._soloGamePlayMode != (int)netPeer.SOLO_GAME_PLAY_MODE.NORMAL )
								{
									//	すぐ発現するように、強制フラグを立てる
									eAction._enforce = true;
								}
								else
								{
									//	Send&Set
									obj._netInfo.SendObjEventAction((byte)cm._evtActionPos,netPeer._serverTimeMS+300);
								}
								cm._evtActionPos = 0;
							}
						}
					} 
				}
				else
				{
					// When the current talk line is exhausted and not showing, the first remaining
					// talk entry that passes the flag check replaces it, or null if none does.
					if ( cm._execCount <= 0 && !cm._isShow && obj._curTalkMsg == cm )
					{
						//　発言が終了したので、次の発言予備を考える
						obj._curTalkMsg = null;
						foreach( charMessage cm2 in obj._charMessage )
						{
							if ( cm2._msgID != null && cm2._event == charMessageType.talk && cm2._execCount > 0 )
							{
								// 選択フィルタ
								if(!SceneControl._control.ChkEventFlag(cm2._chkEvtFlag)){continue;}

								obj._curTalkMsg = cm2;
								break;
							}
						}
					}
				}
			}
		}
	}
	
	
	//-----------------------------------------------------
	//	表示セット
	//-----------------------------------------------------
	public static void ShowMessage( appGroup app , charMessageType eventType , charMessage[] charMessage )
	{	//●キャラに依存しない会話イベント
		if ( charMessage == null )
			return;
		
		// Timed lines compare _showTime directly with app._advTime. A failed flag check stops the
		// whole scan, not just that entry.
		if ( eventType == 0 )
		{
			//●	タイム表現の会話
			foreach( charMessage cm in charMessage )
			{
				if ( cm._msgID != null && cm._event != charMessageType.none && ( cm._event & (charMessageType)0xffff ) == eventType && cm._execCount > 0 )
				{
					// 選択フィルタ
					if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag)){break;}

					if ( cm._showTime < app._advTime )
					{
						--cm._execCount;
						
						UIManagerGame._this.CreateWin_DialogMessage( null , cm._faceID , cm._msgID , cm._setEvtFlag , false , UILayer.keepLayer);
						// Nulling _msgID makes each timed line show at most once.
						cm._msgID = null;
					}
				} 
			}
		}
		else if ( eventType == charMessageType.areaClear )
		{
			//●	ゾーンのタイムが無いエリアクリアを判定
			foreach( charMessage cm in charMessage )
			{
				if ( cm._msgID != null && cm._event != charMessageType.none &&  (cm._event & (charMessageType)0xffff ) == eventType && cm._execCount > 0 )
				{
					// 選択フィルタ
					if(!SceneControl._control.ChkEventFlag(cm._chkEvtFlag))
					{
						// A failed flag check rewrites the entry to appear, so it no longer
						// matches areaClear, and ends the scan for this call.
						cm._event = charMessageType.appear;
						break;
					}

					--cm._execCount;
					UIManagerGame._this.CreateWin_DialogMessage( null , cm._faceID , cm._msgID , cm._setEvtFlag , false , UILayer.keepLayer);
					cm._msgID = null;
				} 
			}
		}
	}
}
