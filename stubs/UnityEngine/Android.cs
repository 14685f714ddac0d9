// Stands in for the Unity engine: AndroidJavaObject/AndroidJavaClass, handed to the Java-side stand-in (see HOST_API.md).
using System;

namespace UnityEngine
{
	// The Java side of the Android device; the host sets JavaSide.Current.
	public interface IJavaSide
	{
		void Construct(AndroidJavaObject obj, object[] args);
		object Call(AndroidJavaObject obj, string method, object[] args, Type returnType, bool isStatic);
		object Get(AndroidJavaObject obj, string field, Type type, bool isStatic);
	}

	public static class JavaSide
	{
		public static IJavaSide Current;
	}

	public partial class AndroidJavaObject : IDisposable
	{
		public string ClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			ClassName = className;
			IJavaSide j = JavaSide.Current;
			if (j != null) j.Construct(this, args ?? new object[0]);
		}
		internal AndroidJavaObject(string className, bool construct) { ClassName = className; }

		/// <summary>
		/// Nothing is released here; Unity's Dispose frees the underlying Java reference.
		/// </summary>
		public void Dispose() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args, typeof(void), false); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, args, typeof(ReturnType), false)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, typeof(void), true); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, args, typeof(ReturnType), true)); }
		public FieldType Get<FieldType>(string fieldName) { return Result<FieldType>(Field(fieldName, typeof(FieldType), false)); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Result<FieldType>(Field(fieldName, typeof(FieldType), true)); }
		/// <summary>
		/// Field writes are dropped here and never reach JavaSide.Current, whereas Unity's Set and
		/// SetStatic write the Java field.
		/// </summary>
		public void Set<FieldType>(string fieldName, FieldType val) { }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }

		object Invoke(string method, object[] args, Type returnType, bool isStatic)
		{
			IJavaSide j = JavaSide.Current;
			return j == null ? null : j.Call(this, method, args ?? new object[0], returnType, isStatic);
		}
		object Field(string field, Type type, bool isStatic)
		{
			IJavaSide j = JavaSide.Current;
			return j == null ? null : j.Get(this, field, type, isStatic);
		}
		static T Result<T>(object r)
		{
			if (r is T) return (T)r;
			if (r == null) return default(T);
			try { return (T)Convert.ChangeType(r, typeof(T)); }
			catch (Exception) { return default(T); }
		}
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// Unity looks up the Java class in this constructor, but this stub sends nothing to
		/// JavaSide.Current.
		/// </summary>
		public AndroidJavaClass(string className) : base(className, false) { }
	}

	public partial class AndroidJavaProxy
	{
		public readonly string javaInterfaceName;
		public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
	}

	public sealed partial class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
