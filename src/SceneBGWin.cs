/*
 * Prints gu._time each frame while the button is in a press or release state, unless deferred
 * draws are pending.
 */
using UnityEngine;

public class SceneBGWin : WinBase
{
	private void Update()
	{
		if(_deferredDrawCount > 0){
			return;
		}
		
		if(_BtnStat == BtnStat.BtnStat_P1 || _BtnStat == BtnStat.BtnStat_P2 || _BtnStat == BtnStat.BtnStat_R1 || _BtnStat == BtnStat.BtnStat_R2){
			print(gu._time);
		}
	}
}
