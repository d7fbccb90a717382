using System;
using Android.Runtime;

namespace Com.Tencent.Bugly.Beta.Interfaces
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']"
	[Register ("com/tencent/bugly/beta/interfaces/BetaPatchListener", "", "Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker")]
	public interface IBetaPatchListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onApplyFailure' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onApplyFailure", "(Ljava/lang/String;)V", "GetOnApplyFailure_Ljava_lang_String_Handler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnApplyFailure (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onApplySuccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onApplySuccess", "(Ljava/lang/String;)V", "GetOnApplySuccess_Ljava_lang_String_Handler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnApplySuccess (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onDownloadFailure' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onDownloadFailure", "(Ljava/lang/String;)V", "GetOnDownloadFailure_Ljava_lang_String_Handler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnDownloadFailure (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onDownloadReceived' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='long']]"
		[Register ("onDownloadReceived", "(JJ)V", "GetOnDownloadReceived_JJHandler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnDownloadReceived (long p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onDownloadSuccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onDownloadSuccess", "(Ljava/lang/String;)V", "GetOnDownloadSuccess_Ljava_lang_String_Handler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnDownloadSuccess (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onPatchReceived' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onPatchReceived", "(Ljava/lang/String;)V", "GetOnPatchReceived_Ljava_lang_String_Handler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnPatchReceived (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.interfaces']/interface[@name='BetaPatchListener']/method[@name='onPatchRollback' and count(parameter)=0]"
		[Register ("onPatchRollback", "()V", "GetOnPatchRollbackHandler:Com.Tencent.Bugly.Beta.Interfaces.IBetaPatchListenerInvoker, Bugly")]
		void OnPatchRollback ();

	}
}
