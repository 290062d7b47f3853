using UnityEngine;

/// <summary>
/// Names the characters' AI shares with the camera. CameraEffectType gives, under the AI's name,
/// the camera effect an attack asks for (attAction._camEffect, a cameraEffect); the camera
/// follows a character's body more closely while its attack has one.
/// </summary>
public class CharAI
{
	public static class CameraEffectType
	{
		public const cameraEffect None = cameraEffect.None;
	}
}
