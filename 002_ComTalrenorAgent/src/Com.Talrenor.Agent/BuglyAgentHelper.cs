/*
 * Makes the static Java methods of com/talrenor/agent/BuglyAgentHelper callable from managed code
 * through JNI. Each static wrapper follows the same path. It builds a "name.signature" key, packs
 * any arguments into a stack-allocated JniArgumentValue block in signature order, and hands both
 * to the shared _members table, which resolves the Java method and invokes it. Managed objects are
 * passed by their existing JNI handle. Managed strings are copied into Java local references that
 * a finally block releases after the call. The only managed state is the static _members table,
 * which all members share.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Talrenor.Agent
{
	// Metadata.xml XPath class reference: any/com.talrenor.agent.BuglyAgentHelper
	[global::Android.Runtime.Register ("com/talrenor/agent/BuglyAgentHelper", DoNotGenerateAcw=true)]
	public class BuglyAgentHelper : global::Java.Lang.Object {

		/// <summary>
		/// Every member uses this table. It binds this managed type to the JNI class name, and its
		/// StaticMethods and InstanceMethods tables look up each Java method by its
		/// "name.signature" string and cache the resolved ID for later calls. The class string must
		/// match the Java class exactly, or lookups fail at run time.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/talrenor/agent/BuglyAgentHelper", typeof (BuglyAgentHelper));

		/// <summary>
		/// Raw JNI handle of the bound Java class, for code that needs the class reference
		/// directly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}
		/// <summary>
		/// Gives the Java.Interop runtime the same member table when it works with an instance of
		/// this type.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this binding stands for, so it can tell this exact type apart from managed
		/// subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap a Java object that already exists. The transfer value says
		/// whether the wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected BuglyAgentHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/constructor[@name='BuglyAgentHelper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BuglyAgentHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already attached to this managed peer, so
			// creating a second Java instance would leave two objects for one wrapper.
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference o;
			// Passing GetType() rather than the fixed type lets a managed subclass create an
			// instance of its own Java counterpart.
			o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle must be set before FinishCreateInstance runs the Java constructor,
			// because that call targets this object. TransferLocalRef makes the wrapper take over
			// the local reference returned by StartCreateInstance.
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='autoCheckUpgrade' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("autoCheckUpgrade", "(Z)V", "")]
		public static unsafe void AutoCheckUpgrade (bool p0)
		{
			// The key is the method name plus its JNI signature: (Z)V means one boolean argument
			// and a void result.
			const string __id = "autoCheckUpgrade.(Z)V";

			// stackalloc keeps the argument block off the heap. Its length and slot order must
			// match the signature in the key.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// If the Java method throws, the exception reaches the caller as a managed exception.
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='cancelDownload' and count(parameter)=0]"
		[Register ("cancelDownload", "()V", "")]
		public static unsafe void CancelDownload ()
		{
			const string __id = "cancelDownload.()V";

			// Methods with no parameters pass null instead of an argument block.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='checkUpgrade' and count(parameter)=0]"
		[Register ("checkUpgrade", "()V", "")]
		public static unsafe void CheckUpgrade ()
		{
			const string __id = "checkUpgrade.()V";

			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='closeBugly' and count(parameter)=0]"
		[Register ("closeBugly", "()V", "")]
		public static unsafe void CloseBugly ()
		{
			const string __id = "closeBugly.()V";

			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='closeCrashReport' and count(parameter)=0]"
		[Register ("closeCrashReport", "()V", "")]
		public static unsafe void CloseCrashReport ()
		{
			const string __id = "closeCrashReport.()V";

			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='init' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("init", "(Landroid/content/Context;)V", "")]
		public static unsafe void Init (global::Android.Content.Context p0)
		{
			const string __id = "init.(Landroid/content/Context;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Context is sent as a zero handle, which Java receives as null. Otherwise the
			// wrapper's existing handle is passed without creating a new reference.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='init' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("init", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
		public static unsafe void Init (global::Android.Content.Context p0, string p1)
		{
			const string __id = "init.(Landroid/content/Context;Ljava/lang/String;)V";

			// This copies the managed string into a new Java string held as a local reference. It
			// is created before the try, so the finally only deletes a reference that exists.
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Argument slots follow the Java parameter order: the Context at index 0 and the
				// string at index 1.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// This runs in finally so the local reference is freed even when the Java call
				// throws. Repeated calls without it would fill the JNI local reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='boolean']]"
		[Register ("init", "(Landroid/content/Context;Ljava/lang/String;Z)V", "")]
		public static unsafe void Init (global::Android.Content.Context p0, string p1, bool p2)
		{
			// This is the same init chain with a trailing boolean: (Context, String, boolean) with
			// a void result.
			const string __id = "init.(Landroid/content/Context;Ljava/lang/String;Z)V";

			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (p2);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='postCatchedException' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register ("postCatchedException", "(Ljava/lang/Throwable;)V", "")]
		public static unsafe void PostCatchedException (global::Java.Lang.Throwable p0)
		{
			const string __id = "postCatchedException.(Ljava/lang/Throwable;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The Throwable is passed by its existing handle, and a null p0 reaches Java as null.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='putUserData' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("putUserData", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void PutUserData (global::Android.Content.Context p0, string p1, string p2)
		{
			const string __id = "putUserData.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V";

			// Each string gets its own local reference, and the finally block releases both.
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			IntPtr native_p2 = global::Android.Runtime.JNIEnv.NewString (p2);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (native_p2);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='setAppVersion' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("setAppVersion", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
		public static unsafe void SetAppVersion (global::Android.Content.Context p0, string p1)
		{
			const string __id = "setAppVersion.(Landroid/content/Context;Ljava/lang/String;)V";

			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='setIsDevelopmentDevice1' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("setIsDevelopmentDevice1", "(Landroid/content/Context;Z)V", "")]
		public static unsafe void SetIsDevelopmentDevice1 (global::Android.Content.Context p0, bool p1)
		{
			// This has the same parameters as SetIsDevelopmentDevice below but a different Java
			// method name, so the two keys resolve to separate Java methods.
			const string __id = "setIsDevelopmentDevice1.(Landroid/content/Context;Z)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='setIsDevelopmentDevice' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("setIsDevelopmentDevice", "(Landroid/content/Context;Z)V", "")]
		public static unsafe void SetIsDevelopmentDevice (global::Android.Content.Context p0, bool p1)
		{
			const string __id = "setIsDevelopmentDevice.(Landroid/content/Context;Z)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='setUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setUserId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetUserId (string p0)
		{
			// This is the only string wrapper with no Context argument. Its string takes slot 0
			// and is freed the same way as the others.
			const string __id = "setUserId.(Ljava/lang/String;)V";

			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='setUserSceneTag' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int']]"
		[Register ("setUserSceneTag", "(Landroid/content/Context;I)V", "")]
		public static unsafe void SetUserSceneTag (global::Android.Content.Context p0, int p1)
		{
			const string __id = "setUserSceneTag.(Landroid/content/Context;I)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='testANRCrash' and count(parameter)=0]"
		[Register ("testANRCrash", "()V", "")]
		public static unsafe void TestANRCrash ()
		{
			// The test wrappers take no arguments and return nothing. Anything they trigger
			// happens on the Java side during the call.
			const string __id = "testANRCrash.()V";

			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='testJavaCrash' and count(parameter)=0]"
		[Register ("testJavaCrash", "()V", "")]
		public static unsafe void TestJavaCrash ()
		{
			const string __id = "testJavaCrash.()V";

			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuglyAgentHelper']/method[@name='testNativeCrash' and count(parameter)=0]"
		[Register ("testNativeCrash", "()V", "")]
		public static unsafe void TestNativeCrash ()
		{
			const string __id = "testNativeCrash.()V";

			// Like the other test wrappers, this passes no argument block.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

	}
}
