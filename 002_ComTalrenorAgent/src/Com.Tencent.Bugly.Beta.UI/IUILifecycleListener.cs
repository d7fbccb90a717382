using System;
using Android.Runtime;

namespace Com.Tencent.Bugly.Beta.UI
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']"
	[Register ("com/tencent/bugly/beta/ui/UILifecycleListener", "", "Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string[]{"T"})]
	public interface IUILifecycleListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onCreate' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onCreate", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnCreate_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnCreate (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onDestroy' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onDestroy", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnDestroy_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnDestroy (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onPause' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onPause", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnPause_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnPause (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onResume' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onResume", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnResume_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnResume (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onStart' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onStart", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnStart_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnStart (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.ui']/interface[@name='UILifecycleListener']/method[@name='onStop' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.view.View'] and parameter[3][@type='java.lang.Object']]"
		[Register ("onStop", "(Landroid/content/Context;Landroid/view/View;Ljava/lang/Object;)V", "GetOnStop_Landroid_content_Context_Landroid_view_View_Ljava_lang_Object_Handler:Com.Tencent.Bugly.Beta.UI.IUILifecycleListenerInvoker, Bugly")]
		void OnStop (global::Android.Content.Context p0, global::Android.Views.View p1, global::Java.Lang.Object p2);

	}
}
