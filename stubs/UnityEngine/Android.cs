// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass). A Java class is reached
// through the C# class of the same full name in stubs/AndroidPlugin: static calls go to its static
// Call(method, args), static fields are its static fields.
using System;

namespace UnityEngine {
	public class AndroidJavaObject {
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
		}

		public override string ToString() {
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		private readonly Type javaClass;

		public AndroidJavaClass(string className) : base(className) {
			javaClass = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (javaClass == null) {
				throw new UnityException("java.lang.ClassNotFoundException: " + className);
			}
		}

		public void CallStatic(string methodName, params object[] args) {
			CallStatic<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return (T)javaClass.GetMethod("Call").Invoke(null, new object[] { methodName, args });
		}

		public T GetStatic<T>(string fieldName) {
			return (T)javaClass.GetField(fieldName).GetValue(null);
		}

		public void SetStatic<T>(string fieldName, T value) {
			javaClass.GetField(fieldName).SetValue(null, value);
		}
	}
}
