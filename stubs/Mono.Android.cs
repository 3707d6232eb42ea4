// Stand-in for Mono.Android with Java.Interop, which run only on a device: a table of handles plays the JVM.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Android.Runtime {
	public class RegisterAttribute : Attribute {
		public RegisterAttribute (string name) => Name = name;
		public RegisterAttribute (string name, string signature, string connector) : this (name)
		{
			Signature = signature;
			Connector = connector;
		}
		public string Name { get; }
		public string? Signature { get; }
		public string? Connector { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	/// <summary>
	/// Only DoNotTransfer exists here, while Mono.Android's enum also has TransferLocalRef and
	/// TransferGlobalRef.
	/// </summary>
	public enum JniHandleOwnership { DoNotTransfer }

	public interface IJavaObject {
		IntPtr Handle { get; }
	}

	public class XAPeerMembers : JniPeerMembers {
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType) : base (jniPeerTypeName, managedPeerType) {}
	}

	public static class JNINativeWrapper {
		/// <summary>
		/// Returns the delegate unchanged, while Mono.Android wraps it so that a managed exception
		/// is caught at the boundary rather than passing straight through.
		/// </summary>
		public static Delegate CreateDelegate (Delegate d) => d;
	}

	public static class JNIEnv {
		static readonly Dictionary<IntPtr, object> table = new ();
		static long last;

		internal static IntPtr Add (object value)
		{
			lock (table) {
				var handle = (IntPtr) (++last);
				table [handle] = value;
				return handle;
			}
		}

		internal static object? Get (IntPtr handle)
		{
			lock (table)
				return table.GetValueOrDefault (handle);
		}

		public static IntPtr NewString (string? value) => value == null ? IntPtr.Zero : Add (value);

		public static string? GetString (IntPtr handle, JniHandleOwnership transfer) => Get (handle) as string;

		public static void DeleteLocalRef (IntPtr handle)
		{
			lock (table)
				table.Remove (handle);
		}

		public static IntPtr NewObject (Action<string, IntPtr[]> methods) => Add (methods);

		/// <summary>
		/// Where Mono.Android calls into the JVM, this stub calls objects made by NewObject as
		/// plain lambdas given the member string. Any other object is reached through the connector
		/// in its interface's Register attribute, with a zero JNIEnv pointer.
		/// </summary>
		public static void CallVoidMethod (IntPtr handle, string encodedMember, params IntPtr[] args)
		{
			var target = Get (handle)!;
			if (target is Action<string, IntPtr[]> methods) {
				methods (encodedMember, args);
				return;
			}
			var register = target.GetType ().GetInterfaces ().SelectMany (i => i.GetMethods ())
				.Select (m => m.GetCustomAttribute<RegisterAttribute> ())
				.First (r => r != null && r.Name + "." + r.Signature == encodedMember)!;
			var connector = register.Connector!.Split (':', 2);
			var handler = Type.GetType (connector [1], true)!.GetMethod (connector [0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)!;
			var native = (Delegate) handler.Invoke (null, null)!;
			native.DynamicInvoke (new object [] { IntPtr.Zero, handle }.Concat (args.Cast<object> ()).ToArray ());
		}
	}
}

namespace Java.Interop {
	public readonly record struct JniArgumentValue (IntPtr Handle);

	public readonly record struct JniObjectReference (IntPtr Handle);

	public record JniType (JniObjectReference PeerReference);

	public class JniPeerMembers {
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerType = new JniType (new JniObjectReference (JNIEnv.Add (jniPeerTypeName)));
			ManagedPeerType = managedPeerType;
		}
		public JniType JniPeerType { get; }
		public Type ManagedPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; } = new ();
	}

	public class JniInstanceMethods {
		public unsafe void InvokeAbstractVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters)
		{
			var args = new List<IntPtr> ();
			for (int i = encodedMember.IndexOf ('(') + 1; encodedMember [i] != ')'; i++) {
				while (encodedMember [i] == '[')
					i++;
				if (encodedMember [i] == 'L')
					i = encodedMember.IndexOf (';', i);
				args.Add (parameters [args.Count].Handle);
			}
			JNIEnv.CallVoidMethod (self.Handle, encodedMember, args.ToArray ());
		}
	}
}

namespace Java.Lang {
	public class Object : IJavaObject {
		static readonly JniPeerMembers members = new ("java/lang/Object", typeof (Object));

		public Object () => Handle = JNIEnv.Add (this);
		public Object (IntPtr handle, JniHandleOwnership transfer) => Handle = handle;

		public IntPtr Handle { get; }
		public virtual JniPeerMembers JniPeerMembers => members;
		protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;
		protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

		public static T? GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> GetObject<T> (handle, transfer);

		public static T? GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			if (JNIEnv.Get (handle) is T peer)
				return peer;
			var invoker = typeof (T).GetCustomAttribute<RegisterAttribute> ()!.Connector!;
			return (T) Activator.CreateInstance (typeof (T).Assembly.GetType (invoker, true)!, handle, transfer)!;
		}
	}

	public class Exception : Object {}
}
