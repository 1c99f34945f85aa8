// Stand-in for Unity 4's Android Java bridge (AndroidJavaObject/AndroidJavaClass). The stand-in player is not Android:
// nothing is called on a device, and every answer is the default value.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
