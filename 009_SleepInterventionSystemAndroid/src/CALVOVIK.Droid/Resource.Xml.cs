#pragma warning disable 1591

namespace CALVOVIK.Droid {
	public partial class Resource {
		public partial class Style {
			
			static Style() {
				// Runs once, before the first use of a static member of Style; reading a const
				// field never triggers it, because the compiler inlines const values.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		public partial class Xml {
			
			// aapt resource value: 0x7f080000
			public const int app_update_file = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int file_paths = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int network_security_config = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int provider_paths = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int xamarin_essentials_fileprovider_file_paths = 2131230724;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// A private constructor prevents outside code from creating an Xml instance, so the
			/// class only holds constants.
			/// </summary>
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
