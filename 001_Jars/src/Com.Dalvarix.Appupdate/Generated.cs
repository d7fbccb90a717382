/*
 * Exposes Java classes to C# as thin peer wrappers that forward every call into the Java VM
 * through JNI and keep no logic of their own. Each class holds one static JniPeerMembers table
 * bound to its Java class name. Every constructor, static method and non-constant field accessor
 * looks up its Java member in that table with a "name.signature" string and passes arguments built
 * on the stack. Managed strings become Java local references before each call and are released in
 * a finally block afterwards, while returned references go to JNIEnv.GetString or
 * Object.GetObject, which take ownership of them. Constant values are copied in as C# const
 * fields, so reading them never touches the VM.
 */
using System;
using System.Linq;
using System.Text;
using Android.Runtime;
using Com.Dalvarix.Appupdate.Utils;
using Java.IO;
using Java.Interop;
using Java.Lang;

namespace Java.Interop
{
	/// <summary>
	/// Registration hook for this assembly's Java-to-managed type mappings.
	/// </summary>
	internal class __TypeRegistrations {

		/// <summary>
		/// Both arrays are empty, so no Java package prefixes and no type converters are added to
		/// TypeManager's lookup.
		/// </summary>
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string [0], new global::System.Converter<string, global::System.Type> [0]);
		}

		/// <summary>
		/// Resolves a Java type name to a managed Type through the given mapping table. It returns
		/// null in two cases: the table has no entry for javaType, or Type.GetType cannot load the
		/// managed name that was found.
		/// </summary>
		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string managedTypeName = TypeManager.LookupTypeMapping (mappings, javaType);
			// Returning early keeps a null name out of Type.GetType, which throws
			// ArgumentNullException on null.
			if (managedTypeName == null)
				return null;
			return global::System.Type.GetType (managedTypeName);
		}
	}
}

namespace Com.Dalvarix.Appupdate
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {

		/// <summary>
		/// JNI member cache for the Java class named in the Register attribute above; the static
		/// field, the constructor and the peer overrides below all resolve through it, so the two
		/// class names have to agree.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/BuildConfig", typeof (BuildConfig));

		/// <summary>
		/// Exposes the JNI class handle held by _members to code inside this assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Lets the Java.Lang.Object base route its own member lookups through this class's table
		/// instead of a base class table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdType and ThresholdClass both name this binding's own managed type and Java
		/// class, giving the base peer code its reference point for this class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Wraps an existing Java object handle, and transfer states whether this wrapper takes
		/// over the JNI reference or leaves it with the caller. The runtime uses this form when a
		/// Java object of this class reaches managed code.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]
		public static bool Debug {
			// Reads the Java static boolean field DEBUG through JNI on each access ("Z" is the JNI
			// boolean code). The value therefore comes from the loaded Java class, unlike the
			// const fields below, which are fixed into callers when they compile.
			get { return _members.StaticFields.GetBooleanValue ("DEBUG.Z"); }
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Obsolete ("deprecated")]
		[Register ("APPLICATION_ID")]
		public const string ApplicationId = (string) "com.dalvarix.appupdate";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]
		public const string BuildType = (string) "debug";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]
		public const string Flavor = (string) "";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[Register ("LIBRARY_PACKAGE_NAME")]
		public const string LibraryPackageName = (string) "com.dalvarix.appupdate";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]
		public const int VersionCode = (int)29;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "2.9.0";

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so a handle here means a Java object is already
			// attached, and the early return avoids allocating a second one behind the same
			// wrapper.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// Begins creation for the no-argument constructor "()V". The runtime type of this,
				// rather than the declared class, decides which Java class is allocated.
				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				// The new object comes back as a local reference. TransferLocalRef gives it to
				// this wrapper, and the handle must be in place before FinishCreateInstance, which
				// runs the constructor on this instance.
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the object just allocated.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

	}
}

namespace Com.Dalvarix.Appupdate.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/utils/ApkUtil", DoNotGenerateAcw=true)]
	public sealed class ApkUtil : global::Java.Lang.Object {

		/// <summary>
		/// JNI member table for the Java class ApkUtil; the constructor and all five static methods
		/// below resolve their Java counterparts here by name and JNI signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/utils/ApkUtil", typeof (ApkUtil));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		internal ApkUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/constructor[@name='ApkUtil' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ApkUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same creation sequence as BuildConfig: skip if a handle already exists, otherwise
			// allocate, attach the handle, then run the constructor.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/method[@name='deleteOldApk' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("deleteOldApk", "(Landroid/content/Context;Ljava/lang/String;)Z", "")]
		public static unsafe bool DeleteOldApk (global::Android.Content.Context context, string oldApkPath)
		{
			// The path is converted before the try, so the finally only runs once there is a
			// reference to release.
			IntPtr native_oldApkPath = JNIEnv.NewString (oldApkPath);
			try {
				// Two argument slots on the stack, in the order of the Java signature: the Context
				// first, then the String.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context is sent as a null Java reference rather than rejected here; what
				// happens next is up to the Java method.
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_oldApkPath);
				// The trailing Z in the signature marks a boolean return, which arrives as a C#
				// bool. A mismatch between this string and the Java method only shows up when the
				// call runs.
				var __rm = _members.StaticMethods.InvokeBooleanMethod ("deleteOldApk.(Landroid/content/Context;Ljava/lang/String;)Z", __args);
				return __rm;
			} finally {
				// Frees the string's local reference even when the Java call throws, since each
				// JNI frame holds only a limited number of local references.
				JNIEnv.DeleteLocalRef (native_oldApkPath);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/method[@name='getVersionCode' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getVersionCode", "(Landroid/content/Context;)I", "")]
		public static unsafe int GetVersionCode (global::Android.Content.Context context)
		{
			// A single slot for the Context; no string is converted, so this method needs no
			// try/finally.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			var __rm = _members.StaticMethods.InvokeInt32Method ("getVersionCode.(Landroid/content/Context;)I", __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/method[@name='getVersionCodeByPath' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[Register ("getVersionCodeByPath", "(Landroid/content/Context;Ljava/lang/String;)I", "")]
		public static unsafe int GetVersionCodeByPath (global::Android.Content.Context context, string path)
		{
			// Converted before the try so the finally below always has a valid reference to
			// delete.
			IntPtr native_path = JNIEnv.NewString (path);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_path);
				var __rm = _members.StaticMethods.InvokeInt32Method ("getVersionCodeByPath.(Landroid/content/Context;Ljava/lang/String;)I", __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_path);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/method[@name='getVersionName' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getVersionName", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetVersionName (global::Android.Content.Context context)
		{
			// One slot for the Context; the only reference to manage is the one returned.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The Java method returns a String object, so the result is a reference rather than a
			// value.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("getVersionName.(Landroid/content/Context;)Ljava/lang/String;", __args);
			// GetString copies the Java string into a managed string and, through
			// TransferLocalRef, releases the returned local reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='ApkUtil']/method[@name='installApk' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.io.File']]"
		[Register ("installApk", "(Landroid/content/Context;Ljava/lang/String;Ljava/io/File;)V", "")]
		public static unsafe void InstallApk (global::Android.Content.Context context, string authorities, global::Java.IO.File apk)
		{
			// Only authorities needs a new local reference; the Context and File wrappers already
			// hold their own handles.
			IntPtr native_authorities = JNIEnv.NewString (authorities);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// Three slots in signature order: Context, String, File.
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_authorities);
				// The File argument follows the same null rule as the context: a null wrapper
				// becomes a null reference.
				__args [2] = new JniArgumentValue (apk == null ? IntPtr.Zero : ((global::Java.Lang.Object) apk).Handle);
				// V marks a void return, so nothing is read back; a Java exception surfaces from
				// this call.
				_members.StaticMethods.InvokeVoidMethod ("installApk.(Landroid/content/Context;Ljava/lang/String;Ljava/io/File;)V", __args);
			} finally {
				// Released after the call whether it returned or threw.
				JNIEnv.DeleteLocalRef (native_authorities);
			}
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/utils/Constant", DoNotGenerateAcw=true)]
	public sealed class Constant : global::Java.Lang.Object {

		/// <summary>
		/// JNI member table for the Java class Constant, used only by the AUTHORITIES accessors and
		/// the constructor; the other members are plain C# constants.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/utils/Constant", typeof (Constant));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		internal Constant (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='AUTHORITIES']"
		[Register ("AUTHORITIES")]
		public static string Authorities {
			// Reads the Java static String field on every access, so a value changed on the Java
			// side shows up here.
			get {
				// GetObjectValue returns a local reference, and GetString copies it into a managed
				// string and releases it through TransferLocalRef.
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("AUTHORITIES.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Writes into the Java static field, so Java code reading AUTHORITIES sees the same
			// value as managed code.
			set {
				// The value becomes a Java string local reference before the try so the finally
				// can always release it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// Once the field holds the string, the local reference is no longer needed to
					// keep the string alive.
					_members.StaticFields.SetValue ("AUTHORITIES.Ljava/lang/String;", new JniObjectReference (native_value));
				} finally {
					// Frees the local reference even if the field write throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='APK_SUFFIX']"
		[Register ("APK_SUFFIX")]
		public const string ApkSuffix = (string) ".apk";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='DEFAULT_CHANNEL_ID']"
		[Register ("DEFAULT_CHANNEL_ID")]
		public const string DefaultChannelId = (string) "appUpdate";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='DEFAULT_CHANNEL_NAME']"
		[Register ("DEFAULT_CHANNEL_NAME")]
		public const string DefaultChannelName = (string) "AppUpdate";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='HTTP_TIME_OUT']"
		[Register ("HTTP_TIME_OUT")]
		public const int HttpTimeOut = (int)30000;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='TAG']"
		[Register ("TAG")]
		public const string Tag = (string) "AppUpdate.";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/field[@name='THREAD_NAME']"
		[Register ("THREAD_NAME")]
		public const string ThreadName = (string) "app update thread";

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='Constant']/constructor[@name='Constant' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe Constant () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same creation sequence as the other wrappers: return early if a handle exists,
			// otherwise allocate and construct.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='DensityUtil']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/utils/DensityUtil", DoNotGenerateAcw=true)]
	public class DensityUtil : global::Java.Lang.Object {

		/// <summary>
		/// JNI member table for the Java class DensityUtil, shared by its constructor and both
		/// conversion methods.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/utils/DensityUtil", typeof (DensityUtil));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Protected rather than internal because DensityUtil is not sealed, so a managed subclass
		/// can chain to it when wrapping an existing handle.
		/// </summary>
		protected DensityUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='DensityUtil']/constructor[@name='DensityUtil' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe DensityUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A subclass constructor running through here may already have a handle, and returning
			// keeps a second Java object from being made.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// Because the class is not sealed, the runtime type matters here: a managed
				// subclass is created through its own Java class rather than a plain DensityUtil.
				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				// The handle has to be attached before the constructor call in the next step,
				// since that call targets this instance.
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='DensityUtil']/method[@name='dip2px' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='float']]"
		[Register ("dip2px", "(Landroid/content/Context;F)I", "")]
		public static unsafe int Dip2px (global::Android.Content.Context context, float dpValue)
		{
			// Two slots: the Context as a reference and the float by value.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The float goes by value, so no reference is made and nothing is released afterwards.
			__args [1] = new JniArgumentValue (dpValue);
			// Signature (Context, float) to int. Any rounding from float to int happens in the
			// Java method, because only the int result crosses back.
			var __rm = _members.StaticMethods.InvokeInt32Method ("dip2px.(Landroid/content/Context;F)I", __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='DensityUtil']/method[@name='px2dip' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='float']]"
		[Register ("px2dip", "(Landroid/content/Context;F)I", "")]
		public static unsafe int Px2dip (global::Android.Content.Context context, float pxValue)
		{
			// Same layout as Dip2px: the Context reference, then the float by value.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (pxValue);
			// Signature (Context, float) to int, resolved through the same member table as Dip2px
			// but under the name px2dip.
			var __rm = _members.StaticMethods.InvokeInt32Method ("px2dip.(Landroid/content/Context;F)I", __args);
			return __rm;
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/utils/FileUtil", DoNotGenerateAcw=true)]
	public sealed class FileUtil : global::Java.Lang.Object {

		/// <summary>
		/// JNI member table for the Java class FileUtil; the constructor and all six static methods
		/// below resolve through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/utils/FileUtil", typeof (FileUtil));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		internal FileUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/constructor[@name='FileUtil' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe FileUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same creation sequence as the other wrappers.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='createDirDirectory' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("createDirDirectory", "(Ljava/lang/String;)V", "")]
		public static unsafe void CreateDirDirectory (string downloadPath)
		{
			// The path becomes a Java string local reference ahead of the try, so the finally
			// always has one to free.
			IntPtr native_downloadPath = JNIEnv.NewString (downloadPath);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_downloadPath);
				// Void return, so the only way a failure reaches the caller is a Java exception
				// thrown from this call.
				_members.StaticMethods.InvokeVoidMethod ("createDirDirectory.(Ljava/lang/String;)V", __args);
			} finally {
				// Released whether the call returned or threw.
				JNIEnv.DeleteLocalRef (native_downloadPath);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='createFile' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("createFile", "(Ljava/lang/String;Ljava/lang/String;)Ljava/io/File;", "")]
		public static unsafe global::Java.IO.File CreateFile (string downloadPath, string fileName)
		{
			// Both strings are converted up front, because the Java method takes the directory and
			// the file name as separate arguments.
			IntPtr native_downloadPath = JNIEnv.NewString (downloadPath);
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			try {
				// Slot order follows the signature: the directory path, then the file name.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_downloadPath);
				__args [1] = new JniArgumentValue (native_fileName);
				// The return is a java.io.File object, so a reference comes back rather than a
				// value.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createFile.(Ljava/lang/String;Ljava/lang/String;)Ljava/io/File;", __args);
				// GetObject wraps the returned reference in a managed Java.IO.File and takes
				// ownership of the local reference through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Java.IO.File> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only the two argument references are freed here; the returned reference is
				// already owned by the wrapper.
				JNIEnv.DeleteLocalRef (native_downloadPath);
				JNIEnv.DeleteLocalRef (native_fileName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='createRAFile' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("createRAFile", "(Ljava/lang/String;Ljava/lang/String;)Ljava/io/RandomAccessFile;", "")]
		public static unsafe global::Java.IO.RandomAccessFile CreateRAFile (string downloadPath, string fileName)
		{
			// Same two-string input as CreateFile.
			IntPtr native_downloadPath = JNIEnv.NewString (downloadPath);
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_downloadPath);
				__args [1] = new JniArgumentValue (native_fileName);
				// Differs from CreateFile only in its Java name and in returning
				// java.io.RandomAccessFile.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createRAFile.(Ljava/lang/String;Ljava/lang/String;)Ljava/io/RandomAccessFile;", __args);
				// The wrapper takes over the returned local reference, so it is not released in
				// the finally.
				return global::Java.Lang.Object.GetObject<global::Java.IO.RandomAccessFile> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_downloadPath);
				JNIEnv.DeleteLocalRef (native_fileName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='delete' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("delete", "(Ljava/lang/String;Ljava/lang/String;)Z", "")]
		public static unsafe bool Delete (string downloadPath, string fileName)
		{
			// Same directory-and-name argument pair as CreateFile.
			IntPtr native_downloadPath = JNIEnv.NewString (downloadPath);
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_downloadPath);
				__args [1] = new JniArgumentValue (native_fileName);
				// Z marks a boolean return; the result is handed back as is.
				var __rm = _members.StaticMethods.InvokeBooleanMethod ("delete.(Ljava/lang/String;Ljava/lang/String;)Z", __args);
				return __rm;
			} finally {
				// Both argument references are freed even if the Java call throws.
				JNIEnv.DeleteLocalRef (native_downloadPath);
				JNIEnv.DeleteLocalRef (native_fileName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='fileExists' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("fileExists", "(Ljava/lang/String;Ljava/lang/String;)Z", "")]
		public static unsafe bool FileExists (string downloadPath, string fileName)
		{
			// Same two-string argument layout as Delete.
			IntPtr native_downloadPath = JNIEnv.NewString (downloadPath);
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_downloadPath);
				__args [1] = new JniArgumentValue (native_fileName);
				// Boolean result read straight from the JNI call, with no reference to release.
				var __rm = _members.StaticMethods.InvokeBooleanMethod ("fileExists.(Ljava/lang/String;Ljava/lang/String;)Z", __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_downloadPath);
				// Frees the second argument reference; the first was freed on the line above.
				JNIEnv.DeleteLocalRef (native_fileName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='FileUtil']/method[@name='getFileMD5' and count(parameter)=1 and parameter[1][@type='java.io.File']]"
		[Register ("getFileMD5", "(Ljava/io/File;)Ljava/lang/String;", "")]
		public static unsafe string GetFileMD5 (global::Java.IO.File file)
		{
			// The File wrapper already holds a handle, so no new local reference is created and no
			// finally is needed.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null file becomes a null Java reference.
			__args [0] = new JniArgumentValue (file == null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("getFileMD5.(Ljava/io/File;)Ljava/lang/String;", __args);
			// Copies the returned Java string into a managed string and releases its local
			// reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']"
	[global::Android.Runtime.Register ("com/dalvarix/appupdate/utils/LogUtil", DoNotGenerateAcw=true)]
	public sealed class LogUtil : global::Java.Lang.Object {

		/// <summary>
		/// JNI member table for the Java class LogUtil; every overload below is resolved through it
		/// by its own signature string.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalvarix/appupdate/utils/LogUtil", typeof (LogUtil));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		internal LogUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/constructor[@name='LogUtil' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe LogUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same creation sequence as the other wrappers.
			if (Handle != IntPtr.Zero)
				return;

			try {

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='d' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("d", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void D (string tag, string msg)
		{
			// Tag and message each become a local reference before the try.
			IntPtr native_tag = JNIEnv.NewString (tag);
			IntPtr native_msg = JNIEnv.NewString (msg);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (native_msg);
				// The Java method d with two String arguments and a void return.
				_members.StaticMethods.InvokeVoidMethod ("d.(Ljava/lang/String;Ljava/lang/String;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
				// Both string references are freed whether the call succeeded or threw.
				JNIEnv.DeleteLocalRef (native_msg);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("e", "(Ljava/lang/String;Z)V", "")]
		public static unsafe void E (string tag, bool msg)
		{
			// Only the tag needs a reference; the bool is passed by value.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				// The bool fills the slot as a JNI boolean, matching the Z in the signature.
				__args [1] = new JniArgumentValue (msg);
				// The Java overload is chosen by the signature string, not by the C# parameter
				// type, so the two must agree.
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;Z)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[Register ("e", "(Ljava/lang/String;D)V", "")]
		public static unsafe void E (string tag, double msg)
		{
			// C# overload resolution lands here when msg is a double.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (msg);
				// The D in the signature picks the Java double overload of e.
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;D)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='float']]"
		[Register ("e", "(Ljava/lang/String;F)V", "")]
		public static unsafe void E (string tag, float msg)
		{
			// C# overload resolution lands here when msg is a float.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (msg);
				// The F in the signature picks the Java float overload of e.
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;F)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("e", "(Ljava/lang/String;I)V", "")]
		public static unsafe void E (string tag, int msg)
		{
			// E(tag, 42) binds here as an exact int match, and a short or byte argument also lands
			// here because widening to int is the best implicit conversion.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (msg);
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;I)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Long']]"
		[Register ("e", "(Ljava/lang/String;Ljava/lang/Long;)V", "")]
		public static unsafe void E (string tag, global::Java.Lang.Long msg)
		{
			// Only the tag is converted; the Long wrapper brings its own handle.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				// Java.Lang.Long is an object, so it is passed as a handle, with null becoming a
				// null reference; its handle belongs to the wrapper and is not released here.
				__args [1] = new JniArgumentValue (msg == null ? IntPtr.Zero : ((global::Java.Lang.Object) msg).Handle);
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;Ljava/lang/Long;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='e' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("e", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void E (string tag, string msg)
		{
			// Both strings become local references before the try.
			IntPtr native_tag = JNIEnv.NewString (tag);
			IntPtr native_msg = JNIEnv.NewString (msg);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (native_msg);
				// Signature (String, String) to void, the string overload of e.
				_members.StaticMethods.InvokeVoidMethod ("e.(Ljava/lang/String;Ljava/lang/String;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
				// Both references are freed after the call, matching the two conversions above.
				JNIEnv.DeleteLocalRef (native_msg);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='enable' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("enable", "(Z)V", "")]
		public static unsafe void Enable (bool enable)
		{
			// The flag goes by value, so no reference is created and no finally block is needed.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enable);
			// Calls the static Java method enable with signature (Z)V.
			_members.StaticMethods.InvokeVoidMethod ("enable.(Z)V", __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalvarix.appupdate.utils']/class[@name='LogUtil']/method[@name='i' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("i", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void I (string tag, string msg)
		{
			// Tag and message become local references before the try, as in D and the string form
			// of E.
			IntPtr native_tag = JNIEnv.NewString (tag);
			IntPtr native_msg = JNIEnv.NewString (msg);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_tag);
				__args [1] = new JniArgumentValue (native_msg);
				// The Java method i with two String arguments and a void return.
				_members.StaticMethods.InvokeVoidMethod ("i.(Ljava/lang/String;Ljava/lang/String;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
				// Releases the message reference last, after the tag.
				JNIEnv.DeleteLocalRef (native_msg);
			}
		}

	}
}
