/*
 * Twenty flags numbered 1 to 20, each flagNN equal to NN, with none as 0.
 */
using UnityEngine;

public enum eventFlag
{
	none = 0,

	flag01 = 1, flag02, flag03, flag04, flag05, flag06, flag07, flag08, flag09, flag10,
	flag11, flag12, flag13, flag14, flag15, flag16, flag17, flag18, flag19, flag20,
};
