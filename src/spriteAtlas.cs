/*
 * Turns its own component off in Awake, so per-frame callbacks do not run.
 */
using UnityEngine;
using SmoothMoves;
[RequireComponent(typeof(SimplePlaneObj))]

public class spriteAtlas : TextureFunctionMonoBehaviour
{
		void Awake()
		{
				this.enabled = false;
		}
}
