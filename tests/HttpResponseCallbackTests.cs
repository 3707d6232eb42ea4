/*
 * Tests calls in both directions through the handle table. One test invokes a managed callback by
 * handle as Java would, one wraps a lambda-backed handle so C# can call it, and one checks that an
 * exception thrown on the Java side reaches the C# caller.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Belvitia.Api;
using Xunit;

public class HttpResponseCallbackTests {
	const string OnResult = "onResult.(Ljava/lang/String;Ljava/lang/Exception;)V";
	const JniHandleOwnership Borrowed = JniHandleOwnership.DoNotTransfer;

	/// <summary>
	/// Keeps the arguments of the latest call so that the tests can inspect them.
	/// </summary>
	class Received : Java.Lang.Object, IHttpResponseCallback {
		public string? Body;
		public Java.Lang.Exception? Error;

		public void OnResult (string? responseBody, Java.Lang.Exception? httpError)
		{
			Body = responseBody;
			Error = httpError;
		}
	}

	static IHttpResponseCallback MadeInJava (Action<string, IntPtr[]> methods)
		=> Java.Lang.Object.GetObject<IHttpResponseCallback> (JNIEnv.NewObject (methods), Borrowed)!;

	[Fact]
	public void JavaCallsCSharpCallback ()
	{
		var callback = new Received ();
		JNIEnv.CallVoidMethod (callback.Handle, OnResult, JNIEnv.NewString ("{\"a\":1}"), IntPtr.Zero);
		Assert.Equal ("{\"a\":1}", callback.Body);
		Assert.Null (callback.Error);

		var error = new Java.Lang.Exception ();
		JNIEnv.CallVoidMethod (callback.Handle, OnResult, IntPtr.Zero, error.Handle);
		Assert.Null (callback.Body);
		// Same rather than Equal holds because the handle's table entry is the exception object
		// itself, so GetObject hands that object back.
		Assert.Same (error, callback.Error);
	}

	[Fact]
	public void CSharpCallsJavaCallback ()
	{
		var received = new List<object?> ();
		// Each call adds five entries: the member, the decoded body and exception, and then their
		// raw handles.
		var callback = MadeInJava ((member, args) => received.AddRange (new object? [] {
			member, JNIEnv.GetString (args [0], Borrowed), Java.Lang.Object.GetObject<Java.Lang.Exception> (args [1], Borrowed), args [0], args [1]
		}));
		var error = new Java.Lang.Exception ();
		callback.OnResult ("body", error);
		callback.OnResult (null, null);
		Assert.Equal (new object? [] { OnResult, "body", error }, received.GetRange (0, 3));
		// Entries 3 and 4, the first call's raw handles, go unchecked. In the second call, the
		// null arguments arrive as zero handles.
		Assert.Equal (new object? [] { OnResult, null, null, IntPtr.Zero, IntPtr.Zero }, received.GetRange (5, 5));
	}

	[Fact]
	public void JavaExceptionReachesCallerAndBodyIsFreed ()
	{
		var body = IntPtr.Zero;
		var thrown = new InvalidOperationException ();
		var callback = MadeInJava ((member, args) => {
			body = args [0];
			throw thrown;
		});
		Assert.Same (thrown, Assert.Throws<InvalidOperationException> (() => callback.OnResult ("body", null)));
		Assert.NotEqual (IntPtr.Zero, body);
		// The body's handle is gone from the table once the call has thrown, so reading it gives
		// null.
		Assert.Null (JNIEnv.GetString (body, Borrowed));
	}
}
