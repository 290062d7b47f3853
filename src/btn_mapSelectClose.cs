using UnityEngine;

/// <summary>
/// Close button of the zone map (a ScenePlant in map select mode, shown over the lobby): a tap
/// closes the map and brings the lobby back (scene_lobby.CloseMapSelect). It is shown only in map
/// select mode.
/// </summary>
public class btn_mapSelectClose : BtnBasePressAnim
{
	void Start()
	{
		Init_BtnBasePressAnim(false);
	}

	void LateUpdate()
	{
		if (_deferredDrawCount > 0) return;

		_Show = ScenePlant._plant != null && ScenePlant._plant._mapSelectMode;

		if (BtnBase._lockButton != null && BtnBase._lockButton != this && _BtnStat != BtnStat.BtnStat_D)
			_BtnStat = BtnStat.BtnStat_E;

		if (_Show && _Enable && _BtnStat == BtnStat.BtnStat_R1 && scene_lobby._this != null)
			scene_lobby._this.CloseMapSelect(true);

		SetDrawBtnStat(BtnStat.BtnStat_N);
		AnimButton();
	}

	void OnGUI()
	{
		DrawBtnGUI();
	}
}
