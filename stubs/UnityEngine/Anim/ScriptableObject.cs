// Stand-in for Unity's engine: UnityEngine.ScriptableObject (a data asset that lives outside the scene).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}
	}
}
