// Stand-in for Unity's engine: UnityEngine.AndroidJavaObject and UnityEngine.AndroidJavaClass (the bridge to Android's Java: there is
// no Java VM here, so a call that gives a Java object gives an empty one, every other call the default of its type; each
// is reported once by name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static readonly HashSet<string> s_reported = new HashSet<string>();
		internal readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		// Logs the first call of each member name.
		internal void Report(string what, string name)
		{
			string key = m_className + "." + name;
			lock (s_reported)
			{
				if (!s_reported.Add(key))
					return;
			}
			Debug.Log("AndroidJavaObject: no Java VM; " + what + " " + key + " returns the default value.");
		}

		// An empty Java object where one is asked for, else the type's default.
		static T Default<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Report("Call", methodName);
			return Default<ReturnType>(methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Report("CallStatic", methodName);
			return Default<ReturnType>(methodName);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			Report("Get", fieldName);
			return Default<FieldType>(fieldName);
		}

		public void Set<FieldType>(string fieldName, FieldType val)
		{
			Report("Set", fieldName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Report("GetStatic", fieldName);
			return Default<FieldType>(fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
