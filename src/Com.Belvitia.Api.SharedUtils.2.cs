using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Belvitia.Api {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.belvitia.api']/interface[@name='HttpResponseCallback']"
	[global::Android.Runtime.RegisterAttribute ("com/belvitia/api/HttpResponseCallback", "", "Com.Belvitia.Api.IHttpResponseCallbackInvoker")]
	[global::System.Obsolete ("While this type is 'public', Google considers it internal API and reserves the right to modify or delete it in the future. Use at your own risk.", DiagnosticId = "XAOBS001")]
	public interface IHttpResponseCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.belvitia.api']/interface[@name='HttpResponseCallback']/method[@name='onResult' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Exception']]"
		[Register ("onResult", "(Ljava/lang/String;Ljava/lang/Exception;)V", "GetOnResult_Ljava_lang_String_Ljava_lang_Exception_Handler:Com.Belvitia.Api.IHttpResponseCallbackInvoker, Com.Belvitia.Api.SharedUtils")]
		void OnResult (string? responseBody, global::Java.Lang.Exception? httpError);

	}
}
