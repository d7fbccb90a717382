#pragma warning disable 1591

namespace CALVOVIK.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public Resource() {
		}
		
		/// <summary>
		/// Each ID follows the aapt layout of package byte, type byte and 16-bit entry. For
		/// example, abc_fade_in is 0x7f050000, so package 0x7f, type 0x05 and entry 0, which is
		/// 2131034112 in decimal. Entries here rise by one in declaration order, so each decimal
		/// value must stay equal to the hex shown in the comment above it.
		/// </summary>
		public class Animation {
			
			// aapt resource value: 0x7f050000
			public const int abc_fade_in = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int abc_fade_out = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int abc_grow_fade_in_from_bottom = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int abc_popup_enter = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int abc_popup_exit = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int abc_shrink_fade_out_from_bottom = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int abc_slide_in_bottom = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int abc_slide_in_top = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int abc_slide_out_bottom = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int abc_slide_out_top = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public const int abc_tooltip_enter = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int abc_tooltip_exit = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int btn_checkbox_indeterminate_to_checked_box_inner_merged_animation = 2131034124;
			
			// aapt resource value: 0x7f05000d
			public const int btn_checkbox_indeterminate_to_checked_box_outer_merged_animation = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public const int btn_checkbox_indeterminate_to_checked_icon_null_animation = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int btn_checkbox_to_checked_box_inner_merged_animation = 2131034127;
			
			// aapt resource value: 0x7f050010
			public const int btn_checkbox_to_checked_box_outer_merged_animation = 2131034128;
			
			// aapt resource value: 0x7f050011
			public const int btn_checkbox_to_checked_icon_null_animation = 2131034129;
			
			// aapt resource value: 0x7f050012
			public const int btn_checkbox_to_indeterminate_from_checked_box_inner_merged_animation = 2131034130;
			
			// aapt resource value: 0x7f050013
			public const int btn_checkbox_to_indeterminate_from_checked_icon_null_animation = 2131034131;
			
			// aapt resource value: 0x7f050014
			public const int btn_checkbox_to_indeterminate_from_unchecked_box_inner_merged_animation = 2131034132;
			
			// aapt resource value: 0x7f050015
			public const int btn_checkbox_to_indeterminate_from_unchecked_box_outer_merged_animation = 2131034133;
			
			// aapt resource value: 0x7f050016
			public const int btn_checkbox_to_indeterminate_from_unchecked_icon_null_animation = 2131034134;
			
			// aapt resource value: 0x7f050017
			public const int btn_checkbox_to_unchecked_box_inner_merged_animation = 2131034135;
			
			// aapt resource value: 0x7f050018
			public const int btn_checkbox_to_unchecked_check_path_merged_animation = 2131034136;
			
			// aapt resource value: 0x7f050019
			public const int btn_checkbox_to_unchecked_from_indeterminate_box_inner_merged_animation = 2131034137;
			
			// aapt resource value: 0x7f05001a
			public const int btn_checkbox_to_unchecked_from_indeterminate_check_path_merged_animation = 2131034138;
			
			// aapt resource value: 0x7f05001b
			public const int btn_checkbox_to_unchecked_from_indeterminate_icon_null_animation = 2131034139;
			
			// aapt resource value: 0x7f05001c
			public const int btn_checkbox_to_unchecked_icon_null_animation = 2131034140;
			
			// aapt resource value: 0x7f05001d
			public const int design_bottom_sheet_slide_in = 2131034141;
			
			// aapt resource value: 0x7f05001e
			public const int design_bottom_sheet_slide_out = 2131034142;
			
			// aapt resource value: 0x7f05001f
			public const int design_snackbar_in = 2131034143;
			
			// aapt resource value: 0x7f050020
			public const int design_snackbar_out = 2131034144;
			
			// aapt resource value: 0x7f050021
			public const int EnterFromLeft = 2131034145;
			
			// aapt resource value: 0x7f050022
			public const int EnterFromRight = 2131034146;
			
			// aapt resource value: 0x7f050023
			public const int ExitToLeft = 2131034147;
			
			// aapt resource value: 0x7f050024
			public const int ExitToRight = 2131034148;
			
			// aapt resource value: 0x7f050025
			public const int SfChart_Fade_In = 2131034149;
			
			// aapt resource value: 0x7f050026
			public const int SfChart_Fade_Out = 2131034150;
			
			// aapt resource value: 0x7f050027
			public const int SfChart_Scale_In = 2131034151;
			
			// aapt resource value: 0x7f050028
			public const int SfChart_Scale_Out = 2131034152;
			
			/// <summary>
			/// Reads of the const fields are inlined at compile time and never run this static
			/// constructor. It runs only on the first runtime use of the type itself, such as
			/// through reflection.
			/// </summary>
			static Animation() {
				// Lets the runtime bring resource IDs in line with those assigned when the
				// application is packaged, because IDs compiled into a library can differ from the
				// final ones.
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor blocks instances, so the class only holds the IDs for
			/// animation resources.
			/// </summary>
			private Animation() {
			}
		}
		
		/// <summary>
		/// Animator resources have their own aapt type byte, 0x06. For example,
		/// design_appbar_state_list_animator is 0x7f060000, which is 2131099648.
		/// </summary>
		public class Animator {
			
			// aapt resource value: 0x7f060000
			public const int design_appbar_state_list_animator = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int design_fab_hide_motion_spec = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int design_fab_show_motion_spec = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int mtrl_btn_state_list_anim = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int mtrl_btn_unelevated_state_list_anim = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int mtrl_chip_state_list_anim = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int mtrl_fab_hide_motion_spec = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int mtrl_fab_show_motion_spec = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int mtrl_fab_transformation_sheet_collapse_spec = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int mtrl_fab_transformation_sheet_expand_spec = 2131099657;
			
			/// <summary>
			/// This follows the same rule as Animation: const reads are inlined and never trigger
			/// this update.
			/// </summary>
			static Animator() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor blocks instances, so the class only holds the IDs for
			/// animator resources.
			/// </summary>
			private Animator() {
			}
		}
	}
}
#pragma warning restore 1591
