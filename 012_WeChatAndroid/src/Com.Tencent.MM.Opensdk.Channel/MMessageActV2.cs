/*
 * Binds an existing Java SDK class and its nested Args class to managed code through JNI, so C#
 * callers can fill an Args object and pass it with a Context to the static Java send method. Each
 * of the two types keeps one static JniPeerMembers table keyed by its JNI class name, and every
 * constructor, field accessor and method call looks up its Java member in that table by a
 * name-plus-signature string. Args properties read and write the Java object's fields directly
 * rather than caching them, so the values live on the Java side and a Send call sees whatever was
 * last assigned.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Tencent.MM.Opensdk.Channel
{
	/// <summary>
	/// The JNI name must match the Java class exactly, since every lookup in _members is resolved
	/// against it; DoNotGenerateAcw marks this type as a binding of a class that already exists in
	/// Java rather than one exported from C#.
	/// </summary>
	[global::Android.Runtime.Register ("com/tencent/mm/opensdk/channel/MMessageActV2", DoNotGenerateAcw=true)]
	public class MMessageActV2 : global::Java.Lang.Object {
    /// <summary>
    /// Register ties each constant to the Java field of the given name, so both sides refer to the
    /// same value.
    /// </summary>
    [global::Android.Runtime.Register ("DEFAULT_ENTRY_CLASS_NAME")]
    public const string DefaultEntryClassName = ".wxapi.WXEntryActivity";

		[global::Android.Runtime.Register ("MM_ENTRY_PACKAGE_NAME")]
		public const string MmEntryPackageName = "com.tencent.mm";

		[global::Android.Runtime.Register ("MM_MSG_ENTRY_CLASS_NAME")]
		public const string MmMsgEntryClassName = "com.tencent.mm.plugin.base.stub.WXEntryActivity";

		/// <summary>
		/// Shared by every instance; the first member lookup resolves and caches the Java class and
		/// member IDs, and later calls reuse them.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/tencent/mm/opensdk/channel/MMessageActV2", typeof (MMessageActV2));

		/// <summary>
		/// Hides the base class_ref so code using this type gets this class's JNI handle rather
		/// than the base Java.Lang.Object class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which class and managed
		/// type this binding stands for, so it can tell this type apart from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether the
		/// wrapper takes over the passed reference.
		/// </summary>
		protected MMessageActV2 (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MMessageActV2 () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";
			try {
				// A nonzero Handle means the Java object was already created for this instance, so
				// creating a second one is skipped.
				if (Handle != IntPtr.Zero)
					return;
				
				// Creating the Java object is a three-step handshake: create it, adopt its local
				// reference as this wrapper's handle, then finish construction so the runtime
				// links the two.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2']/method[@name='send' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.tencent.mm.opensdk.channel.MMessageActV2.Args']]"
		[global::Android.Runtime.Register ("send", "(Landroid/content/Context;Lcom/tencent/mm/opensdk/channel/MMessageActV2$Args;)Z", "")]
		public static unsafe bool Send (global::Android.Content.Context p0, global::Com.Tencent.MM.Opensdk.Channel.MMessageActV2.Args p1)
		{
			// The id is the Java method name joined to its JNI signature; the trailing Z means the
			// Java method returns boolean.
			const string __id = "send.(Landroid/content/Context;Lcom/tencent/mm/opensdk/channel/MMessageActV2$Args;)Z";
			try {
				// Both arguments are packed into a stack buffer, so the call makes no managed
				// allocation for them.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null argument becomes IntPtr.Zero, which Java receives as null; any other
				// value is cast to Java.Lang.Object only to read its JNI handle.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);

				// Static call, so no instance is involved; the Java boolean is returned unchanged.
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// The $ in the JNI name is Java's separator for a nested class; Args gets its own member
		/// table, separate from the outer class.
		/// </summary>
		[global::Android.Runtime.Register ("com/tencent/mm/opensdk/channel/MMessageActV2$Args", DoNotGenerateAcw=true)]
		public class Args : global::Java.Lang.Object {
    /// <summary>
    /// Bound to the Java constant of the same name; nothing in this file reads or assigns Flags
    /// using it.
    /// </summary>
    [global::Android.Runtime.Register ("INVALID_FLAGS")]
    public const int InvalidFlags = -1;

			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/tencent/mm/opensdk/channel/MMessageActV2$Args", typeof (Args));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected Args (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/constructor[@name='MMessageActV2.Args' and count(parameter)=0]"
			[global::Android.Runtime.Register (".ctor", "()V", "")]
			public unsafe Args () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "()V";
				try {
					if (Handle != IntPtr.Zero)
						return;
					
					var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance (__id, this, null);
				} finally {
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='bundle']"
			[global::Android.Runtime.Register ("bundle")]
			public global::Android.OS.Bundle Bundle {
				get {
					// Field ids use the form name.typeDescriptor, here a field named bundle of
					// type android.os.Bundle.
					const string __id = "bundle.Landroid/os/Bundle;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					// TransferLocalRef hands the local reference from the field read to the
					// returned wrapper, which then owns it.
					return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "bundle.Landroid/os/Bundle;";

					IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						// The Java field keeps its own reference to the stored object, so the
						// temporary local reference is always released, even if SetValue throws.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='content']"
			[global::Android.Runtime.Register ("content")]
			public string Content {
				get {
					const string __id = "content.Ljava/lang/String;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					// The field's string is converted to a managed string, and the local reference
					// returned by the read is released in the process.
					return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "content.Ljava/lang/String;";

					// NewString makes a Java string as a local reference; it is written into the
					// field and then deleted in finally, the same pattern the other string setters
					// follow.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='flags']"
			[global::Android.Runtime.Register ("flags")]
			public int Flags {
				get {
					const string __id = "flags.I";

					// An int field is a primitive, so it is read and written by value with no JNI
					// references to create or free.
					return _members.InstanceFields.GetInt32Value (__id, this);
				}
				set {
					const string __id = "flags.I";

					_members.InstanceFields.SetValue (__id, this, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='targetClassName']"
			[global::Android.Runtime.Register ("targetClassName")]
			public string TargetClassName {
				get {
					const string __id = "targetClassName.Ljava/lang/String;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "targetClassName.Ljava/lang/String;";

					// Same create, store and release sequence as Content's setter.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='targetPkgName']"
			[global::Android.Runtime.Register ("targetPkgName")]
			public string TargetPkgName {
				get {
					const string __id = "targetPkgName.Ljava/lang/String;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "targetPkgName.Ljava/lang/String;";

					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tencent.mm.opensdk.channel']/class[@name='MMessageActV2.Args']/field[@name='token']"
			[global::Android.Runtime.Register ("token")]
			public string Token {
				get {
					const string __id = "token.Ljava/lang/String;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "token.Ljava/lang/String;";

					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

		} // Com.Tencent.MM.Opensdk.Channel.MMessageActV2.Args
	} // Com.Tencent.MM.Opensdk.Channel.MMessageActV2
}
