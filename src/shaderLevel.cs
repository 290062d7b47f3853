/*
 * Switches _mtrl's shader among four assigned shaders each frame to follow SaveData's shader and
 * shadow levels.
 */
using UnityEngine;

public class shaderLevel : MonoBehaviour
{
		public Material _mtrl;
		public Shader _shader4 = default(Shader);
		public Shader _shader3 = default(Shader);
		public Shader _shader2 = default(Shader);
		public Shader _shader1 = default(Shader);

		/// <summary>
		/// Starts at 4 to match the shader set in Start, so that shader is not assigned again.
		/// </summary>
		private int _curLevel = 4;

		void Start()
		{
				_mtrl.shader = _shader4;
		}

		void Update()
		{
				// Shader 0 maps to level 1 and shader 1 to level 2; shader 2 gives level 3 with
				// shadow at most 1 and level 4 with a higher shadow.
				if ((_curLevel != 1)&&(SaveData._optShader == 0))
				{
						_curLevel = 1;
						_mtrl.shader = _shader1;
				}
				else if ((_curLevel != 2)&&(SaveData._optShader == 1))
				{
						_curLevel = 2;
						_mtrl.shader = _shader2;
				}
				else if ((_curLevel != 3)&&(SaveData._optShader == 2)&&(SaveData._optShadow <= 1))
				{
						_curLevel = 3;
						_mtrl.shader = _shader3;
				}
				else if ((_curLevel != 4)&&(SaveData._optShader == 2)&&(SaveData._optShadow > 1))
				{
						_curLevel = 4;
						_mtrl.shader = _shader4;
				}
		}
}
