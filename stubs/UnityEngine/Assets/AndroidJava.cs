// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass: there is no Java VM, so calls are logged and answer default values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Log("Call", methodName);
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log("CallStatic", methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Log("CallStatic", methodName);
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Log("GetStatic", fieldName);
			return default(FieldType);
		}

		/// <summary>
		/// Nothing is released here, as no Java reference is held; Unity frees the underlying JNI
		/// reference.
		/// </summary>
		public void Dispose()
		{
		}

		private void Log(string kind, string member)
		{
			Debug.Log("[AndroidJava] no Java VM: " + kind + " " + className + "." + member);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
