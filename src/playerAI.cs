using UnityEngine;

/// <summary>
/// The automatic play of the local player's character (appManager._autoAttackOn, where the
/// zone allows it). While the player leaves the pad and the buttons alone, it picks the nearest
/// enemy, walks to it, and once within reach of the character's attack (its squared AI range,
/// attAction._attackSqrtMeter) stands, turns to it and holds the attack button for it: the
/// button reads the held press through SetAIKeepPressing, so the press goes the way a finger's
/// does (first a press, then a hold that carries the combo on), and a new press follows when a
/// combo has run out. Touching the pad or a button hands the character back to the player for a
/// moment (game_btn._presseKeepTime, padMove._presseKeepTime).
/// </summary>
public class playerAI
{
	/// <summary>
	/// How often the target is chosen again, and after what pause a finished combo is pressed
	/// again.
	/// </summary>
	private const float _thinkPeriod = 0.5f;
	private const float _repressTime = 0.3f;
	/// <summary>
	/// Squared distance within which an enemy is looked for (30 m).
	/// </summary>
	private const float _searchSqrtMeter = 900f;

	private charBase _obj;
	private moveRigidEle _moveRigid;

	public bool _enable;

	private charBase _enemy;
	private float _thinkTime;
	private float _attackTime;

	public playerAI(charBase obj)
	{
		_obj = obj;
		_moveRigid = obj._moveRigid;
	}

	/// <summary>
	/// One decision step, on the network update tick.
	/// </summary>
	public void Act(attAction curAtt, bool isForceAtt, bool isActionMove, float dTime)
	{
		_enable = appManager._autoAttackOn && SceneGame._game != null && SceneGame._game._appManager != null &&
			SceneGame._game._appManager._myPlayer == _obj && _obj.IsManaged() && !_obj._isDeath;
		if (!_enable)
		{
			ReleaseButtons();
			return;
		}

		// The player's own input comes first.
		if (game_btn._presseKeepTime > gu._uiTime || padMove._presseKeepTime > gu._uiTime || _obj._isMoveTo > 0 || _obj._isWaiting)
		{
			ReleaseButtons();
			return;
		}

		_thinkTime -= dTime;
		if (_enemy == null || _enemy._isDeath || !_enemy._isAppear || _thinkTime <= 0f)
		{
			_thinkTime = _thinkPeriod;
			_enemy = SceneGame._game.FindNearestEnemy(_obj, _searchSqrtMeter, 180f, float.MaxValue, _enemy != null ? _enemy._charID : 0);
		}
		if (_enemy == null)
		{
			ReleaseButtons();
			return;
		}

		Vector3 toEnemy = _enemy.transform.position - _obj.transform.position;
		toEnemy.y = 0f;

		attAction attack = _obj._attMgr != null ? _obj._attMgr.FindAction(AttackType.Attack) : null;
		float reach = attack != null ? attack._attackSqrtMeter : 4f;
		if (toEnemy.sqrMagnitude < reach + _enemy._radius * _enemy._radius)
		{
			if (!_obj._isDmgAnimPlay && !isActionMove)
			{
				_moveRigid._movementDir = gu._v3zero;
				_moveRigid._facingDir = toEnemy.normalized;
			}

			int btn = (int)AttackButton.Attack;
			bool attacking = _obj._attMgr != null && _obj._attMgr.IsAttackTypePlaying(false);
			if (_obj._autoBtn[btn] == 0 || (_obj._autoBtn[btn] == 2 && !attacking && gu._time - _attackTime > _repressTime))
				_obj._autoBtn[btn] = 1;
			return;
		}

		ReleaseButtons();
		if (isForceAtt || isActionMove || _obj._isDmgAnimPlay)
			return;

		_obj._inputDir = toEnemy.normalized;
		_moveRigid._movementDir = _obj._inputDir;
		_moveRigid._facingDir = gu._v3zero;
	}

	/// <summary>
	/// The state a button is read in: the player's press when there is one, otherwise the AI's
	/// (a press on its first read, a hold after).
	/// </summary>
	public BtnStat SetAIKeepPressing(BtnStat bStat, int gameBtn)
	{
		if (!_enable || bStat == BtnStat.BtnStat_P1 || bStat == BtnStat.BtnStat_P2)
			return bStat;
		if (gameBtn < 0 || gameBtn >= _obj._autoBtn.Length)
			return bStat;

		if (_obj._autoBtn[gameBtn] == 1)
		{
			_obj._autoBtn[gameBtn] = 2;
			return BtnStat.BtnStat_P1;
		}
		if (_obj._autoBtn[gameBtn] == 2)
			return BtnStat.BtnStat_P2;
		return bStat;
	}

	/// <summary>
	/// An action of the character has started: a skill's button is let go, an attack's press is
	/// timed from here.
	/// </summary>
	public void SetAIAttack(attAction att)
	{
		_attackTime = gu._time;
		if (!att._combo && att._gameBtn != AttackButton.None && att._gameBtn != AttackButton.Attack)
			_obj._autoBtn[(int)att._gameBtn] = 0;
	}

	/// <summary>
	/// After a revival (with its time of invulnerability) the AI starts over: it lets go of its
	/// buttons and chooses its enemy again at once.
	/// </summary>
	public void InvincibleAttack()
	{
		ReleaseButtons();
		_enemy = null;
		_thinkTime = 0f;
		_attackTime = 0f;
	}

	private void ReleaseButtons()
	{
		for (int i = 0, cnt = _obj._autoBtn.Length; i < cnt; i++)
			_obj._autoBtn[i] = 0;
	}
}
