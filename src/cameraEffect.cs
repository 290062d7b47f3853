/*
 * Nine camera effects numbered 0 to 8 in order, with None as 0.
 */
using UnityEngine;

public enum cameraEffect {
	None,
	Zoom1, Zoom2, Zoom3, ZoomTimeStop, ZoomTimeStopTargetDir,
	Directly1, Directly2, Directly3
};
