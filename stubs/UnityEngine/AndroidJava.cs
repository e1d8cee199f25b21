// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject: there is no device, calls are recorded and answer default values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>Every call made on a Java object, as "className.method".</summary>
		public static readonly List<string> calls = new List<string> ();

		public readonly string className;

		public AndroidJavaObject (string className, params object[] args) { this.className = className; }

		public void Call (string methodName, params object[] args) { calls.Add (className + "." + methodName); }

		public T Call<T> (string methodName, params object[] args)
		{
			Call (methodName, args);
			return default (T);
		}

		// A static object field answers with an object of that name; other fields with the default value.
		public T GetStatic<T> (string fieldName)
		{
			if (typeof (T) == typeof (AndroidJavaObject)) return (T)(object)new AndroidJavaObject (className + "." + fieldName);
			return default (T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
