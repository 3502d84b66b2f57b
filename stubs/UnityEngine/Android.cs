// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI, ...): there is no Android runtime, so every use throws.
using System;

namespace UnityEngine
{
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
		internal static AndroidJavaException None() { return new AndroidJavaException("There is no Android runtime (stand-in)."); }
	}

	public struct jvalue { public IntPtr l; public int i; public bool z; }

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw AndroidJavaException.None(); }
		protected AndroidJavaObject() { throw AndroidJavaException.None(); }
		/// <summary>
		/// Dispose frees nothing in this stub; Unity releases the Java reference.
		/// </summary>
		public void Dispose() { }
		public IntPtr GetRawObject() { throw AndroidJavaException.None(); }
		public void Call(string methodName, params object[] args) { throw AndroidJavaException.None(); }
		public T Call<T>(string methodName, params object[] args) { throw AndroidJavaException.None(); }
		public T Get<T>(string fieldName) { throw AndroidJavaException.None(); }
		public T GetStatic<T>(string fieldName) { throw AndroidJavaException.None(); }
		public void Set<T>(string fieldName, T val) { throw AndroidJavaException.None(); }
		public void SetStatic<T>(string fieldName, T val) { throw AndroidJavaException.None(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// The implicit base constructor throws, so this throws too; on Android, Unity loads the
		/// named Java class here.
		/// </summary>
		public AndroidJavaClass(string className) { }
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) { throw AndroidJavaException.None(); }
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw AndroidJavaException.None(); }
		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw AndroidJavaException.None(); }
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { throw AndroidJavaException.None(); }
		public static jvalue[] CreateJNIArgArray(object[] args) { throw AndroidJavaException.None(); }
	}
}
