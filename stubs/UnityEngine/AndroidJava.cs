// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject: there is no device, calls answer default values.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public readonly string className;

		public AndroidJavaObject (string className, params object[] args) { this.className = className; }

		public void Call (string methodName, params object[] args) { }

		/// <summary>
		/// Always default here, while Unity calls into Java.
		/// </summary>
		public T Call<T> (string methodName, params object[] args)
		{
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
