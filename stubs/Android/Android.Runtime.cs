// Stand-in for the Xamarin.Android host (Mono.Android): the JNI binding runtime of Android.Runtime.
// There is no JVM on this machine, so every call into Java answers the default value.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		public RegisterAttribute (string name, string signature, string connector)
			: this (name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; }
		public string Connector { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	[StructLayout (LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset (0)] bool z;
		[FieldOffset (0)] int i;
		[FieldOffset (0)] long j;
		[FieldOffset (0)] float f;
		[FieldOffset (0)] double d;
		[FieldOffset (0)] IntPtr l;

		public JValue (bool value) : this () { z = value; }
		public JValue (int value) : this () { i = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (float value) : this () { f = value; }
		public JValue (double value) : this () { d = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }
	}

	/// <summary>
	/// Java-bound calls: with no JVM here, class and member lookups find nothing, calls return
	/// the default of their type and reference operations do nothing.
	/// </summary>
	public static unsafe class JNIEnv
	{
		public static IntPtr FindClass (string classname) { return IntPtr.Zero; }
		public static IntPtr FindClass (string className, ref IntPtr cachedJniClassHandle) { return IntPtr.Zero; }
		public static IntPtr GetObjectClass (IntPtr jobject) { return IntPtr.Zero; }
		public static string GetClassNameFromInstance (IntPtr jobject) { return null; }
		public static bool IsInstanceOf (IntPtr obj, IntPtr clazz) { return false; }

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID (IntPtr jclass, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetFieldID (IntPtr jclass, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID (IntPtr jclass, string name, string sig) { return IntPtr.Zero; }

		public static IntPtr NewGlobalRef (IntPtr jobject) { return jobject; }
		public static void DeleteGlobalRef (IntPtr jobject) { }
		public static void DeleteLocalRef (IntPtr jobject) { }

		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance (string jniClassName, string jniCtorSignature, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }
		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, JValue* constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { return IntPtr.Zero; }
		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }

		public static string GetString (IntPtr value, JniHandleOwnership transfer) { return null; }
		public static IntPtr NewString (string text) { return IntPtr.Zero; }
		public static IntPtr ToLocalJniHandle (IJavaObject value) { return value == null ? IntPtr.Zero : value.Handle; }
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) { return null; }
		public static IntPtr NewArray<T> (T[] array) { return IntPtr.Zero; }
		public static void CopyArray<T> (T[] src, IntPtr dest) { }
		public static void CopyArray (string[] src, IntPtr dest) { }
		public static void CopyArray (Java.Lang.Object[] src, IntPtr dest) { }

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) { return false; }
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { return false; }
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod) { return 0; }
		public static float CallFloatMethod (IntPtr jobject, IntPtr jmethod) { return 0; }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }

		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return false; }
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return 0; }
		public static float CallNonvirtualFloatMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return 0; }
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }

		public static void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod) { }
		public static void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { }
		public static bool CallStaticBooleanMethod (IntPtr jclass, IntPtr jmethod) { return false; }
		public static bool CallStaticBooleanMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }
		public static int CallStaticIntMethod (IntPtr jclass, IntPtr jmethod) { return 0; }
		public static int CallStaticIntMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
		public static long CallStaticLongMethod (IntPtr jclass, IntPtr jmethod) { return 0; }
		public static long CallStaticLongMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
		public static float CallStaticFloatMethod (IntPtr jclass, IntPtr jmethod) { return 0; }
		public static float CallStaticFloatMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }

		public static bool GetBooleanField (IntPtr jobject, IntPtr jfieldID) { return false; }
		public static int GetStaticIntField (IntPtr jclass, IntPtr jfieldID) { return 0; }
		public static long GetStaticLongField (IntPtr jclass, IntPtr jfieldID) { return 0; }
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID) { return IntPtr.Zero; }
		public static void SetField (IntPtr jobject, IntPtr jfieldID, bool val) { }
		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, int val) { }
		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, long val) { }
		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, IntPtr val) { }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// The marshaling wrapper only adds exception handling around Java's calls into .NET;
		/// with no Java caller here, the delegate is handed back as it is.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg)
		{
			if (dlg == null)
				throw new ArgumentNullException (nameof (dlg));
			return dlg;
		}
	}

	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> _packageLookups = new Dictionary<string, Converter<string, Type>> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			if (packages.Length != lookups.Length)
				throw new ArgumentException ("packages and lookups must have the same length");
			lock (_packageLookups) {
				for (int i = 0; i < packages.Length; i++)
					_packageLookups [packages [i]] = lookups [i];
			}
		}

		/// <summary>
		/// Entries read "java/class:Managed.Type"; the managed part of the entry whose Java part
		/// is javaType is returned, or null.
		/// </summary>
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			foreach (var mapping in mappings) {
				var separator = mapping.IndexOf (':');
				if (separator == javaType.Length && mapping.StartsWith (javaType, StringComparison.Ordinal))
					return mapping.Substring (separator + 1);
			}
			return null;
		}
	}

	public static class CharSequence
	{
		public static IntPtr ToLocalJniHandle (Java.Lang.ICharSequence value)
		{
			return value == null ? IntPtr.Zero : value.Handle;
		}
	}

	public static class ResourceIdManager
	{
		/// <summary>
		/// On a device the app's final ids are copied into the library's Resource fields; here the
		/// app and its libraries are built together, so the generated ids stand as they are.
		/// </summary>
		public static void UpdateIdValues ()
		{
		}
	}

	public static class Extensions
	{
		public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null)
				return null;
			var result = instance as TResult;
			if (result == null)
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", instance.GetType (), typeof (TResult)));
			return result;
		}
	}

	public class JavaList<T> : Java.Lang.Object
	{
		public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			return null;
		}

		public static IntPtr ToLocalJniHandle (IList<T> items)
		{
			return IntPtr.Zero;
		}
	}

	public class JavaDictionary<K, V> : Java.Lang.Object
	{
		public static IDictionary<K, V> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			return null;
		}

		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary)
		{
			return IntPtr.Zero;
		}
	}
}
