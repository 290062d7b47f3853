/*
 * Lists the two kinds of image a camera capture can return.
 */
using UnityEngine;

public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}
