using System;
using Android.Runtime;

namespace Com.Tencent.Bugly.Beta.Upgrade
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']"
	[Register ("com/tencent/bugly/beta/upgrade/UpgradeStateListener", "", "Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker")]
	public interface IUpgradeStateListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']/method[@name='onDownloadCompleted' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onDownloadCompleted", "(Z)V", "GetOnDownloadCompleted_ZHandler:Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker, Bugly")]
		void OnDownloadCompleted (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']/method[@name='onUpgradeFailed' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onUpgradeFailed", "(Z)V", "GetOnUpgradeFailed_ZHandler:Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker, Bugly")]
		void OnUpgradeFailed (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']/method[@name='onUpgradeNoVersion' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onUpgradeNoVersion", "(Z)V", "GetOnUpgradeNoVersion_ZHandler:Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker, Bugly")]
		void OnUpgradeNoVersion (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']/method[@name='onUpgradeSuccess' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onUpgradeSuccess", "(Z)V", "GetOnUpgradeSuccess_ZHandler:Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker, Bugly")]
		void OnUpgradeSuccess (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tencent.bugly.beta.upgrade']/interface[@name='UpgradeStateListener']/method[@name='onUpgrading' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onUpgrading", "(Z)V", "GetOnUpgrading_ZHandler:Com.Tencent.Bugly.Beta.Upgrade.IUpgradeStateListenerInvoker, Bugly")]
		void OnUpgrading (bool p0);

	}
}
