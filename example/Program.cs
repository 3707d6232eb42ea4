/*
 * Shows callback results passing both ways: a lambda is wrapped as a Java-side callback, a Printer
 * is built around it, and each command-line argument, then one error with no body, is delivered to
 * the Printer the way a Java call would be. Each result is printed as "C#" by the Printer and then
 * passed on to the lambda's callback.
 */
using System;
using Android.Runtime;
using Com.Belvitia.Api;

const string OnResult = "onResult.(Ljava/lang/String;Ljava/lang/Exception;)V";
var java = Java.Lang.Object.GetObject<IHttpResponseCallback> (JNIEnv.NewObject ((member, args) =>
	Printer.Show ("Java", JNIEnv.GetString (args [0], JniHandleOwnership.DoNotTransfer), Java.Lang.Object.GetObject<Java.Lang.Exception> (args [1], JniHandleOwnership.DoNotTransfer))
), JniHandleOwnership.DoNotTransfer)!;
var printer = new Printer (java);
foreach (var body in args)
	JNIEnv.CallVoidMethod (printer.Handle, OnResult, JNIEnv.NewString (body), IntPtr.Zero);
// A zero handle stands for a null body, so this call carries only the exception.
JNIEnv.CallVoidMethod (printer.Handle, OnResult, IntPtr.Zero, new Java.Lang.Exception ().Handle);

// Prints what Java hands it, then passes it on to a callback made in Java.
class Printer (IHttpResponseCallback next) : Java.Lang.Object, IHttpResponseCallback {
	public static void Show (string who, string? body, Java.Lang.Exception? error)
		=> Console.WriteLine ($"{who} received: body {body ?? "null"}, error {error?.ToString () ?? "null"}");

	public void OnResult (string? responseBody, Java.Lang.Exception? httpError)
	{
		Show ("C#", responseBody, httpError);
		next.OnResult (responseBody, httpError);
	}
}
