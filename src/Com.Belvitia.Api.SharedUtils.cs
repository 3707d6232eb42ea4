/*
 * Connects the Java HttpResponseCallback interface with managed code in both directions. When Java
 * calls onResult on a managed implementation, the cached handler delegate turns the raw JNI
 * handles into managed values and calls OnResult. When managed code holds a Java implementation,
 * OnResult marshals its arguments and invokes the Java method through JNI. Every class-handle
 * lookup and method call goes through one shared static peer-members object.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Belvitia.Api {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.belvitia.api']/interface[@name='HttpResponseCallback']"
	[Register ("com/belvitia/api/HttpResponseCallback", DoNotGenerateAcw=true)]
	internal class IHttpResponseCallbackInvoker : global::Java.Lang.Object, global::Com.Belvitia.Api.IHttpResponseCallback {

		/// <summary>
		/// Bound to the JNI class name; the class handle, the threshold type and the
		/// abstract-method invocation all come from this one instance.
		/// </summary>
		static readonly JniPeerMembers _members_com_belvitia_api_HttpResponseCallback = new XAPeerMembers ("com/belvitia/api/HttpResponseCallback", typeof (IHttpResponseCallbackInvoker));

		static IntPtr java_class_ref {
			get {
				return _members_com_belvitia_api_HttpResponseCallback.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members_com_belvitia_api_HttpResponseCallback;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get {
				return _members_com_belvitia_api_HttpResponseCallback.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members_com_belvitia_api_HttpResponseCallback.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether this wrapper takes ownership of
		/// that handle.
		/// </summary>
		public IHttpResponseCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		static Delegate? cb_onResult_OnResult_Ljava_lang_String_Ljava_lang_Exception_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on the interface method names this method; the delegate is
		/// created once and cached, so later lookups return the same instance.
		/// </summary>
		static Delegate GetOnResult_Ljava_lang_String_Ljava_lang_Exception_Handler ()
		{
			if (cb_onResult_OnResult_Ljava_lang_String_Ljava_lang_Exception_ == null)
				cb_onResult_OnResult_Ljava_lang_String_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnResult_Ljava_lang_String_Ljava_lang_Exception_);
			return cb_onResult_OnResult_Ljava_lang_String_Ljava_lang_Exception_;
		}

		/// <summary>
		/// Handles are read with DoNotTransfer, so this callback releases none of the references
		/// Java passed in.
		/// </summary>
		static void n_OnResult_Ljava_lang_String_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_responseBody, IntPtr native_httpError)
		{
			global::Com.Belvitia.Api.IHttpResponseCallback __this = global::Java.Lang.Object.GetObject<global::Com.Belvitia.Api.IHttpResponseCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? responseBody = JNIEnv.GetString (native_responseBody, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception? httpError = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_httpError, JniHandleOwnership.DoNotTransfer);
			__this.OnResult (responseBody, httpError);
		}
#pragma warning restore 0169

		public unsafe void OnResult (string? responseBody, global::Java.Lang.Exception? httpError)
		{
			// The local string reference created here is deleted in finally even if the call
			// throws.
			IntPtr native_responseBody = JNIEnv.NewString (responseBody);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_responseBody);
				// A null exception is passed to Java as a zero handle.
				__args [1] = new JniArgumentValue ((httpError == null) ? IntPtr.Zero : httpError.Handle);
				_members_com_belvitia_api_HttpResponseCallback.InstanceMethods.InvokeAbstractVoidMethod ("onResult.(Ljava/lang/String;Ljava/lang/Exception;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_responseBody);
				// Keeps httpError reachable until the JNI call returns, so its handle stays valid
				// during the call.
				GC.KeepAlive (httpError);
			}
		}

	}
}

/// <summary>
/// Matches the native entry point: environment, object, two reference arguments, no return value.
/// </summary>
internal delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
