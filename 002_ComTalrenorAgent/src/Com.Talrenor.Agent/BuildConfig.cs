/*
 * Mirrors the Java BuildConfig constants of com.talrenor.agent as C# constants and binds the class
 * itself like any other Java type. Because the values are C# const, the compiler copies them into
 * each calling assembly. Callers therefore see the values they were built against rather than
 * reading the Java fields at run time.
 */
using System;
using Android.Runtime;

namespace Com.Talrenor.Agent
{
	// Metadata.xml XPath class reference: any/com.talrenor.agent.BuildConfig
	[global::Android.Runtime.Register ("com/talrenor/agent/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {


		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Register ("APPLICATION_ID")]

		[global::System.ObsoleteAttribute (@"deprecated")]
		public const string ApplicationId = (string) "com.talrenor.agent";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]

		public const string BuildType = (string) "release";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]

		public const bool Debug = (bool) false;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]

		public const string Flavor = (string) "";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[Register ("LIBRARY_PACKAGE_NAME")]

		public const string LibraryPackageName = (string) "com.talrenor.agent";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]

		public const int VersionCode = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]

		public const string VersionName = (string) "1.0";

		/// <summary>
		/// Binds this type to the Java class name. The constants above never go through it.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/talrenor/agent/BuildConfig", typeof (BuildConfig));

		/// <summary>
		/// JNI class handle, resolved through _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The Threshold members identify the bound Java class and managed type to the
		/// Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object. It is internal, so only code in this assembly can call it
		/// directly.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.talrenor.agent']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Creation is skipped when a Java object is already attached to this peer.
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference o;
			o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The wrapper takes over the local reference before FinishCreateInstance runs the Java
			// no-argument constructor on it.
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

	}
}
