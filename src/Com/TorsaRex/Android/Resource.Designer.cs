#pragma warning disable 1591

namespace Com.TorsaRex.Android {
	
	
	/// <summary>
	///  Auto-generated class containing design-time resource mappings
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public partial class Array {
			
			// aapt resource value: 0x7f0c0000
			public const int HysteresisModes = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int SmartRuleDetail_SimulationIntensities = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int TemperatureModes = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int boolean_items = 2131492867;
			
			// aapt resource value: 0x7f0c0004
			public const int hvac_modes = 2131492868;
			
			// aapt resource value: 0x7f0c0005
			public const int modes = 2131492869;
			
			// aapt resource value: 0x7f0c0006
			public const int trigger_sensitivity = 2131492870;
			
			// aapt resource value: 0x7f0c0007
			public const int detail_deviceSettings_General_propertyVisibility_items = 2131492871;
			
			// aapt resource value: 0x7f0c0008
			public const int detail_deviceSettings_General_propertyVisibility_itemsEnum = 2131492872;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f010000
			public const int BooleanElementStyle = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int includeFontPadding = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int max = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int operationModeTextViewStyle = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int state_automatic_mode = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int state_manual_mode = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int state_manual_mode_only = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int state_off = 2130771975;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Bool {
			
			// aapt resource value: 0x7f070000
			public const int isTablet = 2131165184;
			
			static Bool() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Bool() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f080000
			public const int TextBlue = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int WOAutoDetails = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int WOManualDetails = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int border_gray = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int diagnostics_row_bg = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int divider = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int gray = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int item_divider = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int red = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int theme_color_lightText = 2131230729;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f0a0000
			public const int Border_Device_List_Side = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int card_width = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int card_width_max = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int card_width_min = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int smart_rule_step = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int smart_rule_step_zoomed = 2131361797;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int abc_btn_borderless_material = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int abc_btn_check_material = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int abc_btn_check_to_on_mtrl_000 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int abc_btn_check_to_on_mtrl_015 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int abc_btn_default_mtrl_shape = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int abc_btn_radio_material = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int abc_btn_rating_star_off_mtrl_alpha = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int abc_btn_rating_star_on_mtrl_alpha = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int abc_cab_background_internal_bg = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int abc_cab_background_top_material = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int abc_cab_background_top_mtrl_alpha = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int abc_dialog_material_background_dark = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int abc_dialog_material_background_light = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int abc_edit_text_material = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int abc_ic_ab_back_mtrl_am_alpha = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int abc_ic_clear_mtrl_alpha = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int abc_ic_go_search_api_mtrl_alpha = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int abc_ic_menu_moreoverflow_mtrl_alpha = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int abc_ic_menu_share_mtrl_alpha = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int abc_ic_search_api_mtrl_alpha = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int abc_ic_voice_search_api_mtrl_alpha = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int abc_item_background_holo_dark = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int abc_item_background_holo_light = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int abc_list_divider_mtrl_alpha = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int abc_list_focused_holo = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int abc_list_longpressed_holo = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int abc_list_pressed_holo_dark = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int abc_list_pressed_holo_light = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int abc_list_selector_background_transition_holo_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int abc_list_selector_background_transition_holo_light = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int abc_list_selector_disabled_holo_dark = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int abc_list_selector_disabled_holo_light = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int abc_list_selector_holo_dark = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int abc_list_selector_holo_light = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int abc_popup_background_mtrl_mult = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int abc_ratingbar_full_material = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int abc_spinner_mtrl_am_alpha = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int abc_spinner_textfield_background_material = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int abc_switch_thumb_material = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int abc_switch_track_mtrl_alpha = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int abc_tab_indicator_material = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int abc_tab_indicator_mtrl_alpha = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int abc_text_cursor_mtrl_alpha = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int abc_textfield_activated_mtrl_alpha = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int abc_textfield_default_mtrl_alpha = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int abc_textfield_search_default_mtrl_alpha = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int abc_textfield_search_material = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int actionbar_logo = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int background = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int background_pattern = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int bg_alldevices_item = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int bg_device_item = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int bg_icon_button = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int bg_operation_mode = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int bg_operation_mode_detail = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int blinds_button_normal = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int blinds_button_pressed = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int blinds_shade = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int blinds_slider_off = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int blinds_slider_on = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int blinds_slider_top = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int bottom_shadow = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int button_hormenu_background = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int checkbox = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int checkbox_off_disabled = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int checkbox_off_normal = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int checkbox_off_pressed = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int checkbox_on_disabled = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int checkbox_on_normal = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int checkbox_on_pressed = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int detail_alarm_icon_armed = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int detail_alarm_icon_disarmed = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int detail_awaymode_icon_eco = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int detail_awaymode_icon_home = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int detail_blind_button_0 = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int detail_blind_button_30 = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int detail_blind_button_60 = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int detail_blind_button_90 = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int detail_blind_sliderbutton_levels = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int detail_blinds_icon_0 = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int detail_blinds_icon_0_on = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int detail_blinds_icon_30 = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int detail_blinds_icon_30_on = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int detail_blinds_icon_60 = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int detail_blinds_icon_60_on = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int detail_blinds_icon_90 = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int detail_blinds_icon_90_on = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int detail_BrightnessSensor_icon = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int detail_button = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int detail_button_left = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int detail_button_right = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int detail_CO2_icon = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int detail_floodsensor_icon_dry = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int detail_floodsensor_icon_level1 = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int detail_floodsensor_icon_level2 = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int detail_humidity_icon = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int detail_icon01 = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int detail_icon02 = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int detail_icon03 = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int detail_icon04 = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int detail_icon05 = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int detail_icon06 = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int detail_icon07 = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int detail_icon12 = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int detail_icon15 = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int detail_icon17 = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int detail_icon18 = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int detail_icon19 = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int detail_icon20 = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int detail_icon23 = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int detail_icon24 = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int detail_icon33 = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int detail_icon36 = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int detail_icon37 = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int detail_icon51 = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int detail_light_icon_off = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int detail_light_icon_on = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int detail_motionsensor_icon_cleared = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int detail_motionsensor_icon_spotted = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int detail_rain_icon = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int detail_sensor_icon_off = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int detail_sensor_icon_on = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int detail_smokesensor_icon_alarm = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int detail_smokesensor_icon_cleared = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int detail_start_icon = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int detail_start_icon_disabled = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int detail_start_icon_normal = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int detail_start_icon_pressed = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int detail_switch_buttoncenter_levels = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int detail_switch_buttoncenter_off = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int detail_switch_buttoncenter_on = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int detail_switch_buttontext = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int detail_switch_icon_off = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int detail_switch_icon_on = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int detail_switch_leftbutton = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int detail_switch_leftbutton_off = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int detail_switch_leftbutton_on = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int detail_switch_rightbutton = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int detail_switch_rightbutton_off = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int detail_switch_rightbutton_on = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int detail_temerature_icon = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int detail_thermostat_button = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int detail_thermostat_fan_off = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int detail_thermostat_fan_on = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int detail_thermostat_fanicon = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int detail_thermostat_fanleft_off = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int detail_thermostat_fanleft_on = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int detail_thermostat_fanright_off = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int detail_thermostat_fanright_on = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int detail_thermostat_leftbutton = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int detail_thermostat_rightbutton = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int detail_tilt_icon_off = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int detail_tilt_icon_on = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int detail_weather_icon = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int detail_windowsensor_icon_closed = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int detail_windowsensor_icon_open = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int detail_WindSpeedSensor_icon = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int dimmer_knob = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int dimmer_ring = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int drawer_background = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int drawer_background2 = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int drawer_center = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int drawer_handle = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int drawer_itembgr = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int drawer_left = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int drawer_right = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int fab_background = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int google_play = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int hue_picker = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int ic_account_box_black_24dp = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int ic_action_refresh = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int ic_dashboard_black_24dp = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int ic_exit_to_app_black_24dp = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int ic_extension_black_24dp = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int ic_highlight_off_white = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int ic_location_city_black_24dp = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int ic_menu_white = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int ic_mode_edit_white = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int ic_schedule_white = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int ic_search_white = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int ic_settings_black_24dp = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int ic_settings_remote_black_24dp = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int ic_view_list_black_24dp = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int Icon = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int icon_action_select = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int icon_add = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int icon_adddevice_alarm = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int icon_adddevice_analogout = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int icon_adddevice_dmxlight = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int icon_adddevice_dmxrgblight = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int icon_adddevice_lightscene = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int icon_adddevice_pushbutton = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int icon_adddevice_rgblight = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int icon_adddevice_simplealarm = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int icon_adddevice_switch = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int icon_adddevice_thermostat = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int icon_detail_advanced_settings = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int icon_detail_dashboard_add = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int icon_detail_dashboard_remove = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int icon_detail_manual_override = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int icon_detail_rename = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int icon_detail_zone = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int icon_disable = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int icon_disable_off = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int icon_disable_on = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int icon_enable = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int icon_enable_off = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int icon_enable_on = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int icon_hue_box = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int icon_more = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int icon_more_disabled = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int icon_more_normal = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int icon_more_pressed = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int icon_notification = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int icon_select = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int icon_small_disabled_overlay = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int icon_small_disabled_smartrule00 = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int icon_small_disabled_smartrule01_motion = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int icon_small_disabled_smartrule02_window = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int icon_small_disabled_smartrule03_flood = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int icon_small_disabled_smartrule04_smoke = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int icon_small_disabled_smartrule05_pushbutton = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int icon_small_disabled_smartrule06_relay = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int icon_small_disabled_smartrule07_light = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int icon_small_disabled_smartrule08_dimmer = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int icon_small_disabled_smartrule09_thermostat = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int icon_small_disabled_smartrule10_blinds = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int icon_small_disabled_smartrule11_huebulb = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int icon_small_disabled_smartrule12_awaymode = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int icon_small_disabled_smartrule13_lightscene = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int icon_small_disabled_smartrule14_schedule = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int icon_small_disabled_smartrule15_alarm = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int icon_small_disabled_smartrule16_notification = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int icon_small_disabled_smartrule17_tiltsensor = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int icon_small_disabled_smartrule18_reedcontact = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int icon_small_disabled_smartrule19_temperature = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int icon_small_disabled_smartrule20_weather = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int icon_small_disabled_smartrule21_sunset_sunrise = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int icon_small_disabled_smartrule22_timer = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int icon_small_disabled_smartrule23_WindSpeedSensor = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int icon_small_disabled_smartrule24_BrightnessSensor = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int icon_small_disabled_smartrule25_LightSceneSequence = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int icon_small_disabled_smartrule26_ProtectBlindsFromWind = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int icon_small_disabled_smartrule27_ProtectFromOverheat = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int icon_small_disabled_smartrule28_PresenceSimulation = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int icon_small_disabled_smartrule29_Watchdog = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int icon_small_disabled_smartrule30_Evaluation = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int icon_small_disabled_smartrule31_KeepValues = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int icon_small_disabled_smartrule32_SwitchTrigger = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int icon_small_disabled_smartrule33_CO2 = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int icon_small_disabled_smartrule34_Pressure = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int icon_small_disabled_smartrule35_Noise = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int icon_small_disabled_smartrule36_Rain = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int icon_small_disabled_smartrule37_Humidity = 2130837769;
			
			// aapt resource value: 0x7f02010a
			public const int icon_small_disabled_smartrule38_LimitFloorTemperature = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int icon_small_disabled_smartrule39_ReduceHeating = 2130837771;
			
			// aapt resource value: 0x7f02010c
			public const int icon_small_disabled_smartrule40_LightingTimer = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int icon_small_disabled_smartrule41_PidController = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int icon_small_disabled_smartrule42_DelayedAirVent = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int icon_small_disabled_smartrule43_DisableBoiler = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int icon_small_disabled_smartrule44_EquithermicRegulation = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int icon_small_disabled_smartrule45_SensorNotification = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int icon_small_disabled_smartrule46_Link = 2130837778;
			
			// aapt resource value: 0x7f020113
			public const int icon_small_disabled_smartrule47_DeviceStatusNotification = 2130837779;
			
			// aapt resource value: 0x7f020114
			public const int icon_small_disabled_smartrule48_BoilerPidController = 2130837780;
			
			// aapt resource value: 0x7f020115
			public const int icon_small_disabled_smartrule49_SoilMoisture = 2130837781;
			
			// aapt resource value: 0x7f020116
			public const int icon_small_disabled_smartrule50_Formula = 2130837782;
			
			// aapt resource value: 0x7f020117
			public const int icon_small_normal_smartrule00 = 2130837783;
			
			// aapt resource value: 0x7f020118
			public const int icon_small_normal_smartrule01_motion = 2130837784;
			
			// aapt resource value: 0x7f020119
			public const int icon_small_normal_smartrule02_window = 2130837785;
			
			// aapt resource value: 0x7f02011a
			public const int icon_small_normal_smartrule03_flood = 2130837786;
			
			// aapt resource value: 0x7f02011b
			public const int icon_small_normal_smartrule04_smoke = 2130837787;
			
			// aapt resource value: 0x7f02011c
			public const int icon_small_normal_smartrule05_pushbutton = 2130837788;
			
			// aapt resource value: 0x7f02011d
			public const int icon_small_normal_smartrule06_relay = 2130837789;
			
			// aapt resource value: 0x7f02011e
			public const int icon_small_normal_smartrule07_light = 2130837790;
			
			// aapt resource value: 0x7f02011f
			public const int icon_small_normal_smartrule08_dimmer = 2130837791;
			
			// aapt resource value: 0x7f020120
			public const int icon_small_normal_smartrule09_thermostat = 2130837792;
			
			// aapt resource value: 0x7f020121
			public const int icon_small_normal_smartrule10_blinds = 2130837793;
			
			// aapt resource value: 0x7f020122
			public const int icon_small_normal_smartrule11_huebulb = 2130837794;
			
			// aapt resource value: 0x7f020123
			public const int icon_small_normal_smartrule12_awaymode = 2130837795;
			
			// aapt resource value: 0x7f020124
			public const int icon_small_normal_smartrule13_lightscene = 2130837796;
			
			// aapt resource value: 0x7f020125
			public const int icon_small_normal_smartrule14_schedule = 2130837797;
			
			// aapt resource value: 0x7f020126
			public const int icon_small_normal_smartrule15_alarm = 2130837798;
			
			// aapt resource value: 0x7f020127
			public const int icon_small_normal_smartrule16_notification = 2130837799;
			
			// aapt resource value: 0x7f020128
			public const int icon_small_normal_smartrule17_tiltsensor = 2130837800;
			
			// aapt resource value: 0x7f020129
			public const int icon_small_normal_smartrule18_reedcontact = 2130837801;
			
			// aapt resource value: 0x7f02012a
			public const int icon_small_normal_smartrule19_temperature = 2130837802;
			
			// aapt resource value: 0x7f02012b
			public const int icon_small_normal_smartrule20_weather = 2130837803;
			
			// aapt resource value: 0x7f02012c
			public const int icon_small_normal_smartrule21_sunset_sunrise = 2130837804;
			
			// aapt resource value: 0x7f02012d
			public const int icon_small_normal_smartrule22_timer = 2130837805;
			
			// aapt resource value: 0x7f02012e
			public const int icon_small_normal_smartrule23_WindSpeedSensor = 2130837806;
			
			// aapt resource value: 0x7f02012f
			public const int icon_small_normal_smartrule24_BrightnessSensor = 2130837807;
			
			// aapt resource value: 0x7f020130
			public const int icon_small_normal_smartrule25_LightSceneSequence = 2130837808;
			
			// aapt resource value: 0x7f020131
			public const int icon_small_normal_smartrule26_ProtectBlindsFromWind = 2130837809;
			
			// aapt resource value: 0x7f020132
			public const int icon_small_normal_smartrule27_ProtectFromOverheat = 2130837810;
			
			// aapt resource value: 0x7f020133
			public const int icon_small_normal_smartrule28_PresenceSimulation = 2130837811;
			
			// aapt resource value: 0x7f020134
			public const int icon_small_normal_smartrule29_Watchdog = 2130837812;
			
			// aapt resource value: 0x7f020135
			public const int icon_small_normal_smartrule30_Evaluation = 2130837813;
			
			// aapt resource value: 0x7f020136
			public const int icon_small_normal_smartrule31_KeepValues = 2130837814;
			
			// aapt resource value: 0x7f020137
			public const int icon_small_normal_smartrule32_SwitchTrigger = 2130837815;
			
			// aapt resource value: 0x7f020138
			public const int icon_small_normal_smartrule33_CO2 = 2130837816;
			
			// aapt resource value: 0x7f020139
			public const int icon_small_normal_smartrule34_Pressure = 2130837817;
			
			// aapt resource value: 0x7f02013a
			public const int icon_small_normal_smartrule35_Noise = 2130837818;
			
			// aapt resource value: 0x7f02013b
			public const int icon_small_normal_smartrule36_Rain = 2130837819;
			
			// aapt resource value: 0x7f02013c
			public const int icon_small_normal_smartrule37_Humidity = 2130837820;
			
			// aapt resource value: 0x7f02013d
			public const int icon_small_normal_smartrule38_LimitFloorTemperature = 2130837821;
			
			// aapt resource value: 0x7f02013e
			public const int icon_small_normal_smartrule39_ReduceHeating = 2130837822;
			
			// aapt resource value: 0x7f02013f
			public const int icon_small_normal_smartrule40_LightingTimer = 2130837823;
			
			// aapt resource value: 0x7f020140
			public const int icon_small_normal_smartrule41_PidController = 2130837824;
			
			// aapt resource value: 0x7f020141
			public const int icon_small_normal_smartrule42_DelayedAirVent = 2130837825;
			
			// aapt resource value: 0x7f020142
			public const int icon_small_normal_smartrule43_DisableBoiler = 2130837826;
			
			// aapt resource value: 0x7f020143
			public const int icon_small_normal_smartrule44_EquithermicRegulation = 2130837827;
			
			// aapt resource value: 0x7f020144
			public const int icon_small_normal_smartrule45_SensorNotification = 2130837828;
			
			// aapt resource value: 0x7f020145
			public const int icon_small_normal_smartrule46_Link = 2130837829;
			
			// aapt resource value: 0x7f020146
			public const int icon_small_normal_smartrule47_DeviceStatusNotification = 2130837830;
			
			// aapt resource value: 0x7f020147
			public const int icon_small_normal_smartrule48_BoilerPidController = 2130837831;
			
			// aapt resource value: 0x7f020148
			public const int icon_small_normal_smartrule49_SoilMoisture = 2130837832;
			
			// aapt resource value: 0x7f020149
			public const int icon_small_normal_smartrule50_Formula = 2130837833;
			
			// aapt resource value: 0x7f02014a
			public const int icon_small_normal_smartrule_add = 2130837834;
			
			// aapt resource value: 0x7f02014b
			public const int icon_small_smartrule00 = 2130837835;
			
			// aapt resource value: 0x7f02014c
			public const int icon_small_smartrule01_motion = 2130837836;
			
			// aapt resource value: 0x7f02014d
			public const int icon_small_smartrule02_window = 2130837837;
			
			// aapt resource value: 0x7f02014e
			public const int icon_small_smartrule03_flood = 2130837838;
			
			// aapt resource value: 0x7f02014f
			public const int icon_small_smartrule04_smoke = 2130837839;
			
			// aapt resource value: 0x7f020150
			public const int icon_small_smartrule05_pushbutton = 2130837840;
			
			// aapt resource value: 0x7f020151
			public const int icon_small_smartrule06_relay = 2130837841;
			
			// aapt resource value: 0x7f020152
			public const int icon_small_smartrule07_light = 2130837842;
			
			// aapt resource value: 0x7f020153
			public const int icon_small_smartrule08_dimmer = 2130837843;
			
			// aapt resource value: 0x7f020154
			public const int icon_small_smartrule09_thermostat = 2130837844;
			
			// aapt resource value: 0x7f020155
			public const int icon_small_smartrule10_blinds = 2130837845;
			
			// aapt resource value: 0x7f020156
			public const int icon_small_smartrule11_huebulb = 2130837846;
			
			// aapt resource value: 0x7f020157
			public const int icon_small_smartrule12_awaymode = 2130837847;
			
			// aapt resource value: 0x7f020158
			public const int icon_small_smartrule13_lightscene = 2130837848;
			
			// aapt resource value: 0x7f020159
			public const int icon_small_smartrule14_schedule = 2130837849;
			
			// aapt resource value: 0x7f02015a
			public const int icon_small_smartrule15_alarm = 2130837850;
			
			// aapt resource value: 0x7f02015b
			public const int icon_small_smartrule16_notification = 2130837851;
			
			// aapt resource value: 0x7f02015c
			public const int icon_small_smartrule17_tiltsensor = 2130837852;
			
			// aapt resource value: 0x7f02015d
			public const int icon_small_smartrule18_reedcontact = 2130837853;
			
			// aapt resource value: 0x7f02015e
			public const int icon_small_smartrule19_temperature = 2130837854;
			
			// aapt resource value: 0x7f02015f
			public const int icon_small_smartrule20_weather = 2130837855;
			
			// aapt resource value: 0x7f020160
			public const int icon_small_smartrule21_astronomy = 2130837856;
			
			// aapt resource value: 0x7f020161
			public const int icon_small_smartrule22_timer = 2130837857;
			
			// aapt resource value: 0x7f020162
			public const int icon_small_smartrule23_windspeedsensor = 2130837858;
			
			// aapt resource value: 0x7f020163
			public const int icon_small_smartrule24_brightnesssensor = 2130837859;
			
			// aapt resource value: 0x7f020164
			public const int icon_small_smartrule25_lightscenesequencer = 2130837860;
			
			// aapt resource value: 0x7f020165
			public const int icon_small_smartrule26_protectblindsfromwind = 2130837861;
			
			// aapt resource value: 0x7f020166
			public const int icon_small_smartrule27_protectfromoverheat = 2130837862;
			
			// aapt resource value: 0x7f020167
			public const int icon_small_smartrule28_presencesimulation = 2130837863;
			
			// aapt resource value: 0x7f020168
			public const int icon_small_smartrule29_watchdog = 2130837864;
			
			// aapt resource value: 0x7f020169
			public const int icon_small_smartrule30_evaluation = 2130837865;
			
			// aapt resource value: 0x7f02016a
			public const int icon_small_smartrule31_keep = 2130837866;
			
			// aapt resource value: 0x7f02016b
			public const int icon_small_smartrule32_switchtrigger = 2130837867;
			
			// aapt resource value: 0x7f02016c
			public const int icon_small_smartrule33_co2 = 2130837868;
			
			// aapt resource value: 0x7f02016d
			public const int icon_small_smartrule34_pressure = 2130837869;
			
			// aapt resource value: 0x7f02016e
			public const int icon_small_smartrule35_noise = 2130837870;
			
			// aapt resource value: 0x7f02016f
			public const int icon_small_smartrule36_rain = 2130837871;
			
			// aapt resource value: 0x7f020170
			public const int icon_small_smartrule37_humidity = 2130837872;
			
			// aapt resource value: 0x7f020171
			public const int icon_small_smartrule38_limitfloor = 2130837873;
			
			// aapt resource value: 0x7f020172
			public const int icon_small_smartrule39_reduceheating = 2130837874;
			
			// aapt resource value: 0x7f020173
			public const int icon_small_smartrule40_lightingtimer = 2130837875;
			
			// aapt resource value: 0x7f020174
			public const int icon_small_smartrule41_pid = 2130837876;
			
			// aapt resource value: 0x7f020175
			public const int icon_small_smartrule42_delayedairvent = 2130837877;
			
			// aapt resource value: 0x7f020176
			public const int icon_small_smartrule43_disableboiler = 2130837878;
			
			// aapt resource value: 0x7f020177
			public const int icon_small_smartrule44_equithermic = 2130837879;
			
			// aapt resource value: 0x7f020178
			public const int icon_small_smartrule45_sensornotification = 2130837880;
			
			// aapt resource value: 0x7f020179
			public const int icon_small_smartrule46_link = 2130837881;
			
			// aapt resource value: 0x7f02017a
			public const int icon_small_smartrule47_devicestatusnotification = 2130837882;
			
			// aapt resource value: 0x7f02017b
			public const int icon_small_smartrule48_boilerpidcontroller = 2130837883;
			
			// aapt resource value: 0x7f02017c
			public const int icon_small_smartrule49_soilmoisture = 2130837884;
			
			// aapt resource value: 0x7f02017d
			public const int icon_small_smartrule50_formula = 2130837885;
			
			// aapt resource value: 0x7f02017e
			public const int icon_small_smartrule51_coolingmode = 2130837886;
			
			// aapt resource value: 0x7f02017f
			public const int icon_smartrule_add = 2130837887;
			
			// aapt resource value: 0x7f020180
			public const int icon_uninstall = 2130837888;
			
			// aapt resource value: 0x7f020181
			public const int icon_uninstall_off = 2130837889;
			
			// aapt resource value: 0x7f020182
			public const int icon_uninstall_on = 2130837890;
			
			// aapt resource value: 0x7f020183
			public const int icon_widget_off = 2130837891;
			
			// aapt resource value: 0x7f020184
			public const int icon_widget_off_normal = 2130837892;
			
			// aapt resource value: 0x7f020185
			public const int icon_widget_off_pressed = 2130837893;
			
			// aapt resource value: 0x7f020186
			public const int icon_widget_on = 2130837894;
			
			// aapt resource value: 0x7f020187
			public const int icon_widget_on_normal = 2130837895;
			
			// aapt resource value: 0x7f020188
			public const int icon_widget_on_pressed = 2130837896;
			
			// aapt resource value: 0x7f020189
			public const int intro_1 = 2130837897;
			
			// aapt resource value: 0x7f02018a
			public const int intro_2 = 2130837898;
			
			// aapt resource value: 0x7f02018b
			public const int intro_3 = 2130837899;
			
			// aapt resource value: 0x7f02018c
			public const int intro_4 = 2130837900;
			
			// aapt resource value: 0x7f02018d
			public const int intro_slide_levels = 2130837901;
			
			// aapt resource value: 0x7f02018e
			public const int location_external_power_icon = 2130837902;
			
			// aapt resource value: 0x7f02018f
			public const int location_success_icon = 2130837903;
			
			// aapt resource value: 0x7f020190
			public const int login_background = 2130837904;
			
			// aapt resource value: 0x7f020191
			public const int login_logo = 2130837905;
			
			// aapt resource value: 0x7f020192
			public const int message_alarm_background = 2130837906;
			
			// aapt resource value: 0x7f020193
			public const int message_alarm_background_pattern = 2130837907;
			
			// aapt resource value: 0x7f020194
			public const int message_background = 2130837908;
			
			// aapt resource value: 0x7f020195
			public const int message_background_pattern = 2130837909;
			
			// aapt resource value: 0x7f020196
			public const int navigationview_header = 2130837910;
			
			// aapt resource value: 0x7f020197
			public const int rgb_knob = 2130837911;
			
			// aapt resource value: 0x7f020198
			public const int rgb_knob_disabled = 2130837912;
			
			// aapt resource value: 0x7f020199
			public const int rgb_knob_normal = 2130837913;
			
			// aapt resource value: 0x7f02019a
			public const int rgb_picker = 2130837914;
			
			// aapt resource value: 0x7f02019b
			public const int rgb_picker_cross = 2130837915;
			
			// aapt resource value: 0x7f02019c
			public const int rgb_picker_pressed = 2130837916;
			
			// aapt resource value: 0x7f02019d
			public const int scheduleitem_action = 2130837917;
			
			// aapt resource value: 0x7f02019e
			public const int scheduleitem_action_normal = 2130837918;
			
			// aapt resource value: 0x7f02019f
			public const int scheduleitem_action_pressed = 2130837919;
			
			// aapt resource value: 0x7f0201a0
			public const int scheduleitem_blinds = 2130837920;
			
			// aapt resource value: 0x7f0201a1
			public const int scheduleitem_blinds_0 = 2130837921;
			
			// aapt resource value: 0x7f0201a2
			public const int scheduleitem_blinds_30 = 2130837922;
			
			// aapt resource value: 0x7f0201a3
			public const int scheduleitem_blinds_60 = 2130837923;
			
			// aapt resource value: 0x7f0201a4
			public const int scheduleitem_blinds_90 = 2130837924;
			
			// aapt resource value: 0x7f0201a5
			public const int scheduleitem_blinds_bgr = 2130837925;
			
			// aapt resource value: 0x7f0201a6
			public const int scheduleitem_dimmer = 2130837926;
			
			// aapt resource value: 0x7f0201a7
			public const int scheduleitem_dimmer_normal = 2130837927;
			
			// aapt resource value: 0x7f0201a8
			public const int scheduleitem_dimmer_pressed = 2130837928;
			
			// aapt resource value: 0x7f0201a9
			public const int scheduleitem_off = 2130837929;
			
			// aapt resource value: 0x7f0201aa
			public const int scheduleitem_off_normal = 2130837930;
			
			// aapt resource value: 0x7f0201ab
			public const int scheduleitem_off_pressed = 2130837931;
			
			// aapt resource value: 0x7f0201ac
			public const int scheduleitem_on = 2130837932;
			
			// aapt resource value: 0x7f0201ad
			public const int scheduleitem_on_normal = 2130837933;
			
			// aapt resource value: 0x7f0201ae
			public const int scheduleitem_on_pressed = 2130837934;
			
			// aapt resource value: 0x7f0201af
			public const int scheduleitem_rgb = 2130837935;
			
			// aapt resource value: 0x7f0201b0
			public const int scheduleitem_rgb_normal = 2130837936;
			
			// aapt resource value: 0x7f0201b1
			public const int scheduleitem_rgb_pressed = 2130837937;
			
			// aapt resource value: 0x7f0201b2
			public const int scheduleitem_temperature = 2130837938;
			
			// aapt resource value: 0x7f0201b3
			public const int scheduleitem_temperature_normal = 2130837939;
			
			// aapt resource value: 0x7f0201b4
			public const int scheduleitem_temperature_pressed = 2130837940;
			
			// aapt resource value: 0x7f0201b5
			public const int scheduleitem_toggle = 2130837941;
			
			// aapt resource value: 0x7f0201b6
			public const int scheduleitem_toggle_normal = 2130837942;
			
			// aapt resource value: 0x7f0201b7
			public const int scheduleitem_toggle_pressed = 2130837943;
			
			// aapt resource value: 0x7f0201b8
			public const int scrubber_control = 2130837944;
			
			// aapt resource value: 0x7f0201b9
			public const int scrubber_control_disabled_holo = 2130837945;
			
			// aapt resource value: 0x7f0201ba
			public const int scrubber_control_focused_holo = 2130837946;
			
			// aapt resource value: 0x7f0201bb
			public const int scrubber_control_normal_holo = 2130837947;
			
			// aapt resource value: 0x7f0201bc
			public const int scrubber_control_pressed_holo = 2130837948;
			
			// aapt resource value: 0x7f0201bd
			public const int slide_hidden = 2130837949;
			
			// aapt resource value: 0x7f0201be
			public const int slide_visible = 2130837950;
			
			// aapt resource value: 0x7f0201bf
			public const int slider_bgr = 2130837951;
			
			// aapt resource value: 0x7f0201c0
			public const int slider_button = 2130837952;
			
			// aapt resource value: 0x7f0201c1
			public const int slider_button_disabled = 2130837953;
			
			// aapt resource value: 0x7f0201c2
			public const int slider_button_noicon = 2130837954;
			
			// aapt resource value: 0x7f0201c3
			public const int slider_button_noicon_normal = 2130837955;
			
			// aapt resource value: 0x7f0201c4
			public const int slider_button_noicon_pressed = 2130837956;
			
			// aapt resource value: 0x7f0201c5
			public const int slider_button_normal = 2130837957;
			
			// aapt resource value: 0x7f0201c6
			public const int slider_button_pressed = 2130837958;
			
			// aapt resource value: 0x7f0201c7
			public const int snackbar_background = 2130837959;
			
			// aapt resource value: 0x7f0201c8
			public const int switchbutton2_bgr_left = 2130837960;
			
			// aapt resource value: 0x7f0201c9
			public const int switchbutton2_bgr_left_off = 2130837961;
			
			// aapt resource value: 0x7f0201ca
			public const int switchbutton2_bgr_left_on = 2130837962;
			
			// aapt resource value: 0x7f0201cb
			public const int switchbutton2_bgr_middle = 2130837963;
			
			// aapt resource value: 0x7f0201cc
			public const int switchbutton2_bgr_middle_off = 2130837964;
			
			// aapt resource value: 0x7f0201cd
			public const int switchbutton2_bgr_middle_on = 2130837965;
			
			// aapt resource value: 0x7f0201ce
			public const int switchbutton2_bgr_repeat_x = 2130837966;
			
			// aapt resource value: 0x7f0201cf
			public const int switchbutton2_bgr_right = 2130837967;
			
			// aapt resource value: 0x7f0201d0
			public const int switchbutton2_bgr_right_off = 2130837968;
			
			// aapt resource value: 0x7f0201d1
			public const int switchbutton2_bgr_right_on = 2130837969;
			
			// aapt resource value: 0x7f0201d2
			public const int switchbutton_bgr_left = 2130837970;
			
			// aapt resource value: 0x7f0201d3
			public const int switchbutton_bgr_left_on = 2130837971;
			
			// aapt resource value: 0x7f0201d4
			public const int switchbutton_bgr_middle = 2130837972;
			
			// aapt resource value: 0x7f0201d5
			public const int switchbutton_bgr_middle_on = 2130837973;
			
			// aapt resource value: 0x7f0201d6
			public const int switchbutton_bgr_repeat_x = 2130837974;
			
			// aapt resource value: 0x7f0201d7
			public const int switchbutton_bgr_right = 2130837975;
			
			// aapt resource value: 0x7f0201d8
			public const int switchbutton_bgr_right_on = 2130837976;
			
			// aapt resource value: 0x7f0201d9
			public const int switchbutton_on = 2130837977;
			
			// aapt resource value: 0x7f0201da
			public const int thermostat_knob = 2130837978;
			
			// aapt resource value: 0x7f0201db
			public const int thermostat_pointer = 2130837979;
			
			// aapt resource value: 0x7f0201dc
			public const int thermostat_ring = 2130837980;
			
			// aapt resource value: 0x7f0201dd
			public const int widget_action = 2130837981;
			
			// aapt resource value: 0x7f0201de
			public const int widget_action_pressed = 2130837982;
			
			// aapt resource value: 0x7f0201df
			public const int widget_alarm_statusicon = 2130837983;
			
			// aapt resource value: 0x7f0201e0
			public const int widget_background = 2130837984;
			
			// aapt resource value: 0x7f0201e1
			public const int widget_background_disabled = 2130837985;
			
			// aapt resource value: 0x7f0201e2
			public const int widget_background_normal = 2130837986;
			
			// aapt resource value: 0x7f0201e3
			public const int widget_blinds_0 = 2130837987;
			
			// aapt resource value: 0x7f0201e4
			public const int widget_blinds_30 = 2130837988;
			
			// aapt resource value: 0x7f0201e5
			public const int widget_blinds_60 = 2130837989;
			
			// aapt resource value: 0x7f0201e6
			public const int widget_blinds_90 = 2130837990;
			
			// aapt resource value: 0x7f0201e7
			public const int widget_blinds_bgr = 2130837991;
			
			// aapt resource value: 0x7f0201e8
			public const int widget_detail = 2130837992;
			
			// aapt resource value: 0x7f0201e9
			public const int widget_detail_arrow = 2130837993;
			
			// aapt resource value: 0x7f0201ea
			public const int widget_detail_arrow_disabled = 2130837994;
			
			// aapt resource value: 0x7f0201eb
			public const int widget_detail_pressed = 2130837995;
			
			// aapt resource value: 0x7f0201ec
			public const int widget_dimmer_icon_max = 2130837996;
			
			// aapt resource value: 0x7f0201ed
			public const int widget_dimmer_icon_min = 2130837997;
			
			// aapt resource value: 0x7f0201ee
			public const int widget_divider = 2130837998;
			
			// aapt resource value: 0x7f0201ef
			public const int widget_divider_disabled = 2130837999;
			
			// aapt resource value: 0x7f0201f0
			public const int widget_divider_normal = 2130838000;
			
			// aapt resource value: 0x7f0201f1
			public const int widget_foreground_alarm = 2130838001;
			
			// aapt resource value: 0x7f0201f2
			public const int widget_icon01 = 2130838002;
			
			// aapt resource value: 0x7f0201f3
			public const int widget_icon01_cleared = 2130838003;
			
			// aapt resource value: 0x7f0201f4
			public const int widget_icon01_spotted = 2130838004;
			
			// aapt resource value: 0x7f0201f5
			public const int widget_icon02 = 2130838005;
			
			// aapt resource value: 0x7f0201f6
			public const int widget_icon02_closed = 2130838006;
			
			// aapt resource value: 0x7f0201f7
			public const int widget_icon02_open = 2130838007;
			
			// aapt resource value: 0x7f0201f8
			public const int widget_icon03 = 2130838008;
			
			// aapt resource value: 0x7f0201f9
			public const int widget_icon03_dry = 2130838009;
			
			// aapt resource value: 0x7f0201fa
			public const int widget_icon03_level1 = 2130838010;
			
			// aapt resource value: 0x7f0201fb
			public const int widget_icon03_level2 = 2130838011;
			
			// aapt resource value: 0x7f0201fc
			public const int widget_icon04 = 2130838012;
			
			// aapt resource value: 0x7f0201fd
			public const int widget_icon04_alarm = 2130838013;
			
			// aapt resource value: 0x7f0201fe
			public const int widget_icon04_cleared = 2130838014;
			
			// aapt resource value: 0x7f0201ff
			public const int widget_icon05 = 2130838015;
			
			// aapt resource value: 0x7f020200
			public const int widget_icon06 = 2130838016;
			
			// aapt resource value: 0x7f020201
			public const int widget_icon06_off = 2130838017;
			
			// aapt resource value: 0x7f020202
			public const int widget_icon06_on = 2130838018;
			
			// aapt resource value: 0x7f020203
			public const int widget_icon07 = 2130838019;
			
			// aapt resource value: 0x7f020204
			public const int widget_icon07_off = 2130838020;
			
			// aapt resource value: 0x7f020205
			public const int widget_icon07_on = 2130838021;
			
			// aapt resource value: 0x7f020206
			public const int widget_icon09 = 2130838022;
			
			// aapt resource value: 0x7f020207
			public const int widget_icon09_thermostat = 2130838023;
			
			// aapt resource value: 0x7f020208
			public const int widget_icon09_thermostat_disabled = 2130838024;
			
			// aapt resource value: 0x7f020209
			public const int widget_icon10 = 2130838025;
			
			// aapt resource value: 0x7f02020a
			public const int widget_icon11_off = 2130838026;
			
			// aapt resource value: 0x7f02020b
			public const int widget_icon11_on = 2130838027;
			
			// aapt resource value: 0x7f02020c
			public const int widget_icon12 = 2130838028;
			
			// aapt resource value: 0x7f02020d
			public const int widget_icon12_eco = 2130838029;
			
			// aapt resource value: 0x7f02020e
			public const int widget_icon12_home = 2130838030;
			
			// aapt resource value: 0x7f02020f
			public const int widget_icon13 = 2130838031;
			
			// aapt resource value: 0x7f020210
			public const int widget_icon13_on = 2130838032;
			
			// aapt resource value: 0x7f020211
			public const int widget_icon15 = 2130838033;
			
			// aapt resource value: 0x7f020212
			public const int widget_icon15_alarm_off = 2130838034;
			
			// aapt resource value: 0x7f020213
			public const int widget_icon15_alarm_on = 2130838035;
			
			// aapt resource value: 0x7f020214
			public const int widget_icon17 = 2130838036;
			
			// aapt resource value: 0x7f020215
			public const int widget_icon17_tilt_off = 2130838037;
			
			// aapt resource value: 0x7f020216
			public const int widget_icon17_tilt_on = 2130838038;
			
			// aapt resource value: 0x7f020217
			public const int widget_icon18 = 2130838039;
			
			// aapt resource value: 0x7f020218
			public const int widget_icon18_sensor_off = 2130838040;
			
			// aapt resource value: 0x7f020219
			public const int widget_icon18_sensor_on = 2130838041;
			
			// aapt resource value: 0x7f02021a
			public const int widget_icon19 = 2130838042;
			
			// aapt resource value: 0x7f02021b
			public const int widget_icon19_temperature_disabled = 2130838043;
			
			// aapt resource value: 0x7f02021c
			public const int widget_icon19_temperature_normal = 2130838044;
			
			// aapt resource value: 0x7f02021d
			public const int widget_icon20 = 2130838045;
			
			// aapt resource value: 0x7f02021e
			public const int widget_icon20_weather_disabled = 2130838046;
			
			// aapt resource value: 0x7f02021f
			public const int widget_icon20_weather_normal = 2130838047;
			
			// aapt resource value: 0x7f020220
			public const int widget_icon23 = 2130838048;
			
			// aapt resource value: 0x7f020221
			public const int widget_icon23_WindSpeedSensor = 2130838049;
			
			// aapt resource value: 0x7f020222
			public const int widget_icon24 = 2130838050;
			
			// aapt resource value: 0x7f020223
			public const int widget_icon24_BrightnessSensor = 2130838051;
			
			// aapt resource value: 0x7f020224
			public const int widget_icon33 = 2130838052;
			
			// aapt resource value: 0x7f020225
			public const int widget_icon33_CO2 = 2130838053;
			
			// aapt resource value: 0x7f020226
			public const int widget_icon36 = 2130838054;
			
			// aapt resource value: 0x7f020227
			public const int widget_icon36_rain_off = 2130838055;
			
			// aapt resource value: 0x7f020228
			public const int widget_icon36_rain_on = 2130838056;
			
			// aapt resource value: 0x7f020229
			public const int widget_icon37 = 2130838057;
			
			// aapt resource value: 0x7f02022a
			public const int widget_icon37_humidity_disabled = 2130838058;
			
			// aapt resource value: 0x7f02022b
			public const int widget_icon37_humidity_normal = 2130838059;
			
			// aapt resource value: 0x7f02022c
			public const int widget_icon51 = 2130838060;
			
			// aapt resource value: 0x7f02022d
			public const int widget_new_icon = 2130838061;
			
			// aapt resource value: 0x7f02022e
			public const int widget_removeIcon = 2130838062;
			
			// aapt resource value: 0x7f02022f
			public const int widget_status_levels = 2130838063;
			
			// aapt resource value: 0x7f020230
			public const int widget_statusicon_batCritical = 2130838064;
			
			// aapt resource value: 0x7f020231
			public const int widget_statusicon_batLow = 2130838065;
			
			// aapt resource value: 0x7f020232
			public const int widget_statusicon_error = 2130838066;
			
			// aapt resource value: 0x7f020233
			public const int widget_statusicon_ok = 2130838067;
			
			// aapt resource value: 0x7f020234
			public const int widget_statusicon_warning = 2130838068;
			
			// aapt resource value: 0x7f020235
			public const int notification_template_icon_bg = 2130838069;
			
			// aapt resource value: 0x7f020236
			public const int header_shadow = 2130838070;
			
			// aapt resource value: 0x7f020237
			public const int icon_switch = 2130838071;
			
			// aapt resource value: 0x7f020238
			public const int icon_switch01 = 2130838072;
			
			// aapt resource value: 0x7f020239
			public const int icon_switch02 = 2130838073;
			
			// aapt resource value: 0x7f02023a
			public const int icon_switch03 = 2130838074;
			
			// aapt resource value: 0x7f02023b
			public const int icon_switch04 = 2130838075;
			
			// aapt resource value: 0x7f02023c
			public const int icon_switch05 = 2130838076;
			
			// aapt resource value: 0x7f02023d
			public const int icon_switch06 = 2130838077;
			
			// aapt resource value: 0x7f02023e
			public const int icon_switch07 = 2130838078;
			
			// aapt resource value: 0x7f02023f
			public const int icon_switch08 = 2130838079;
			
			// aapt resource value: 0x7f020240
			public const int icon_switch09 = 2130838080;
			
			// aapt resource value: 0x7f020241
			public const int icon_switch10 = 2130838081;
			
			// aapt resource value: 0x7f020242
			public const int icon_switch11 = 2130838082;
			
			// aapt resource value: 0x7f020243
			public const int icon_switch12 = 2130838083;
			
			// aapt resource value: 0x7f020244
			public const int icon_switch13 = 2130838084;
			
			// aapt resource value: 0x7f020245
			public const int icon_switch14 = 2130838085;
			
			// aapt resource value: 0x7f020246
			public const int icon_switch15 = 2130838086;
			
			// aapt resource value: 0x7f020247
			public const int icon_switch16 = 2130838087;
			
			// aapt resource value: 0x7f020248
			public const int icon_switch17 = 2130838088;
			
			// aapt resource value: 0x7f020249
			public const int icon_switch18 = 2130838089;
			
			// aapt resource value: 0x7f02024a
			public const int icon_switch19 = 2130838090;
			
			// aapt resource value: 0x7f02024b
			public const int icon_switch20 = 2130838091;
			
			// aapt resource value: 0x7f02024c
			public const int icon_switch21 = 2130838092;
			
			// aapt resource value: 0x7f02024d
			public const int icon_switch22 = 2130838093;
			
			// aapt resource value: 0x7f02024e
			public const int icon_switch23 = 2130838094;
			
			// aapt resource value: 0x7f02024f
			public const int icon_switch24 = 2130838095;
			
			// aapt resource value: 0x7f020250
			public const int icon_switch25 = 2130838096;
			
			// aapt resource value: 0x7f020251
			public const int icon_switch26 = 2130838097;
			
			// aapt resource value: 0x7f020252
			public const int icon_switch27 = 2130838098;
			
			// aapt resource value: 0x7f020253
			public const int icon_switch28 = 2130838099;
			
			// aapt resource value: 0x7f020254
			public const int icon_switch29 = 2130838100;
			
			// aapt resource value: 0x7f020255
			public const int icon_switch30 = 2130838101;
			
			// aapt resource value: 0x7f020256
			public const int icon_switch31 = 2130838102;
			
			// aapt resource value: 0x7f020257
			public const int icon_switch32 = 2130838103;
			
			// aapt resource value: 0x7f020258
			public const int icon_switch33 = 2130838104;
			
			// aapt resource value: 0x7f020259
			public const int icon_switch34 = 2130838105;
			
			// aapt resource value: 0x7f02025a
			public const int icon_switch35 = 2130838106;
			
			// aapt resource value: 0x7f02025b
			public const int icon_switch36 = 2130838107;
			
			// aapt resource value: 0x7f02025c
			public const int icon_switch37 = 2130838108;
			
			// aapt resource value: 0x7f02025d
			public const int icon_switch38 = 2130838109;
			
			// aapt resource value: 0x7f02025e
			public const int icon_switch39 = 2130838110;
			
			// aapt resource value: 0x7f02025f
			public const int icon_switch40 = 2130838111;
			
			// aapt resource value: 0x7f020260
			public const int icon_switch41 = 2130838112;
			
			// aapt resource value: 0x7f020261
			public const int icon_switch42 = 2130838113;
			
			// aapt resource value: 0x7f020262
			public const int icon_switch43 = 2130838114;
			
			// aapt resource value: 0x7f020263
			public const int icon_switch44 = 2130838115;
			
			// aapt resource value: 0x7f020264
			public const int icon_switch45 = 2130838116;
			
			// aapt resource value: 0x7f020265
			public const int icon_switch46 = 2130838117;
			
			// aapt resource value: 0x7f020266
			public const int icon_switch47 = 2130838118;
			
			// aapt resource value: 0x7f020267
			public const int icon_switch48 = 2130838119;
			
			// aapt resource value: 0x7f020268
			public const int icon_switch49 = 2130838120;
			
			// aapt resource value: 0x7f020269
			public const int icon_switch50 = 2130838121;
			
			// aapt resource value: 0x7f02026a
			public const int icon_switch51 = 2130838122;
			
			// aapt resource value: 0x7f02026b
			public const int DeviceIcons = 2130838123;
			
			// aapt resource value: 0x7f02026c
			public const int DeviceIcons01 = 2130838124;
			
			// aapt resource value: 0x7f02026d
			public const int DeviceIcons02 = 2130838125;
			
			// aapt resource value: 0x7f02026e
			public const int DeviceIcons03 = 2130838126;
			
			// aapt resource value: 0x7f02026f
			public const int DeviceIcons04 = 2130838127;
			
			// aapt resource value: 0x7f020270
			public const int DeviceIcons05 = 2130838128;
			
			// aapt resource value: 0x7f020271
			public const int DeviceIcons06 = 2130838129;
			
			// aapt resource value: 0x7f020272
			public const int DeviceIcons07 = 2130838130;
			
			// aapt resource value: 0x7f020273
			public const int DeviceIcons08 = 2130838131;
			
			// aapt resource value: 0x7f020274
			public const int DeviceIcons09 = 2130838132;
			
			// aapt resource value: 0x7f020275
			public const int DeviceIcons10 = 2130838133;
			
			// aapt resource value: 0x7f020276
			public const int DeviceIcons11 = 2130838134;
			
			// aapt resource value: 0x7f020277
			public const int DeviceIcons12 = 2130838135;
			
			// aapt resource value: 0x7f020278
			public const int DeviceIcons13 = 2130838136;
			
			// aapt resource value: 0x7f020279
			public const int DeviceIcons14 = 2130838137;
			
			// aapt resource value: 0x7f02027a
			public const int DeviceIcons15 = 2130838138;
			
			// aapt resource value: 0x7f02027b
			public const int DeviceIcons16 = 2130838139;
			
			// aapt resource value: 0x7f02027c
			public const int DeviceIcons17 = 2130838140;
			
			// aapt resource value: 0x7f02027d
			public const int DeviceIcons18 = 2130838141;
			
			// aapt resource value: 0x7f02027e
			public const int DeviceIcons19 = 2130838142;
			
			// aapt resource value: 0x7f02027f
			public const int DeviceIcons20 = 2130838143;
			
			// aapt resource value: 0x7f020280
			public const int DeviceIcons21 = 2130838144;
			
			// aapt resource value: 0x7f020281
			public const int DeviceIcons22 = 2130838145;
			
			// aapt resource value: 0x7f020282
			public const int DeviceIcons23 = 2130838146;
			
			// aapt resource value: 0x7f020283
			public const int DeviceIcons24 = 2130838147;
			
			// aapt resource value: 0x7f020284
			public const int DeviceIcons25 = 2130838148;
			
			// aapt resource value: 0x7f020285
			public const int DeviceIcons26 = 2130838149;
			
			// aapt resource value: 0x7f020286
			public const int DeviceIcons27 = 2130838150;
			
			// aapt resource value: 0x7f020287
			public const int DeviceIcons28 = 2130838151;
			
			// aapt resource value: 0x7f020288
			public const int DeviceIcons29 = 2130838152;
			
			// aapt resource value: 0x7f020289
			public const int DeviceIcons30 = 2130838153;
			
			// aapt resource value: 0x7f02028a
			public const int DeviceIcons31 = 2130838154;
			
			// aapt resource value: 0x7f02028b
			public const int DeviceIcons32 = 2130838155;
			
			// aapt resource value: 0x7f02028c
			public const int DeviceIcons33 = 2130838156;
			
			// aapt resource value: 0x7f02028d
			public const int DeviceIcons34 = 2130838157;
			
			// aapt resource value: 0x7f02028e
			public const int DeviceIcons35 = 2130838158;
			
			// aapt resource value: 0x7f02028f
			public const int DeviceIcons36 = 2130838159;
			
			// aapt resource value: 0x7f020290
			public const int DeviceIcons37 = 2130838160;
			
			// aapt resource value: 0x7f020291
			public const int DeviceIcons38 = 2130838161;
			
			// aapt resource value: 0x7f020292
			public const int DeviceIcons39 = 2130838162;
			
			// aapt resource value: 0x7f020293
			public const int DeviceIcons40 = 2130838163;
			
			// aapt resource value: 0x7f020294
			public const int DeviceIcons41 = 2130838164;
			
			// aapt resource value: 0x7f020295
			public const int DeviceIcons42 = 2130838165;
			
			// aapt resource value: 0x7f020296
			public const int DeviceIcons43 = 2130838166;
			
			// aapt resource value: 0x7f020297
			public const int DeviceIcons44 = 2130838167;
			
			// aapt resource value: 0x7f020298
			public const int DeviceIcons45 = 2130838168;
			
			// aapt resource value: 0x7f020299
			public const int DeviceIcons46 = 2130838169;
			
			// aapt resource value: 0x7f02029a
			public const int DeviceIcons47 = 2130838170;
			
			// aapt resource value: 0x7f02029b
			public const int DeviceIcons48 = 2130838171;
			
			// aapt resource value: 0x7f02029c
			public const int DeviceIcons49 = 2130838172;
			
			// aapt resource value: 0x7f02029d
			public const int DeviceIcons50 = 2130838173;
			
			// aapt resource value: 0x7f02029e
			public const int DeviceIcons51 = 2130838174;
			
			// aapt resource value: 0x7f02029f
			public const int device_icon000 = 2130838175;
			
			// aapt resource value: 0x7f0202a0
			public const int device_icon001 = 2130838176;
			
			// aapt resource value: 0x7f0202a1
			public const int device_icon002 = 2130838177;
			
			// aapt resource value: 0x7f0202a2
			public const int device_icon003 = 2130838178;
			
			// aapt resource value: 0x7f0202a3
			public const int device_icon004 = 2130838179;
			
			// aapt resource value: 0x7f0202a4
			public const int device_icon005 = 2130838180;
			
			// aapt resource value: 0x7f0202a5
			public const int device_icon006 = 2130838181;
			
			// aapt resource value: 0x7f0202a6
			public const int device_icon007 = 2130838182;
			
			// aapt resource value: 0x7f0202a7
			public const int device_icon008 = 2130838183;
			
			// aapt resource value: 0x7f0202a8
			public const int device_icon009 = 2130838184;
			
			// aapt resource value: 0x7f0202a9
			public const int device_icon010 = 2130838185;
			
			// aapt resource value: 0x7f0202aa
			public const int device_icon011 = 2130838186;
			
			// aapt resource value: 0x7f0202ab
			public const int device_icon012 = 2130838187;
			
			// aapt resource value: 0x7f0202ac
			public const int device_icon013 = 2130838188;
			
			// aapt resource value: 0x7f0202ad
			public const int device_icon014 = 2130838189;
			
			// aapt resource value: 0x7f0202ae
			public const int device_icon015 = 2130838190;
			
			// aapt resource value: 0x7f0202af
			public const int device_icon016 = 2130838191;
			
			// aapt resource value: 0x7f0202b0
			public const int device_icon017 = 2130838192;
			
			// aapt resource value: 0x7f0202b1
			public const int device_icon018 = 2130838193;
			
			// aapt resource value: 0x7f0202b2
			public const int device_icon019 = 2130838194;
			
			// aapt resource value: 0x7f0202b3
			public const int device_icon020 = 2130838195;
			
			// aapt resource value: 0x7f0202b4
			public const int device_icon021 = 2130838196;
			
			// aapt resource value: 0x7f0202b5
			public const int device_icon022 = 2130838197;
			
			// aapt resource value: 0x7f0202b6
			public const int device_icon023 = 2130838198;
			
			// aapt resource value: 0x7f0202b7
			public const int device_icon024 = 2130838199;
			
			// aapt resource value: 0x7f0202b8
			public const int device_icon025 = 2130838200;
			
			// aapt resource value: 0x7f0202b9
			public const int device_icon026 = 2130838201;
			
			// aapt resource value: 0x7f0202ba
			public const int device_icon027 = 2130838202;
			
			// aapt resource value: 0x7f0202bb
			public const int device_icon028 = 2130838203;
			
			// aapt resource value: 0x7f0202bc
			public const int device_icon029 = 2130838204;
			
			// aapt resource value: 0x7f0202bd
			public const int device_icon030 = 2130838205;
			
			// aapt resource value: 0x7f0202be
			public const int device_icon031 = 2130838206;
			
			// aapt resource value: 0x7f0202bf
			public const int device_icon032 = 2130838207;
			
			// aapt resource value: 0x7f0202c0
			public const int device_icon033 = 2130838208;
			
			// aapt resource value: 0x7f0202c1
			public const int device_icon034 = 2130838209;
			
			// aapt resource value: 0x7f0202c2
			public const int device_icon035 = 2130838210;
			
			// aapt resource value: 0x7f0202c3
			public const int device_icon036 = 2130838211;
			
			// aapt resource value: 0x7f0202c4
			public const int device_icon037 = 2130838212;
			
			// aapt resource value: 0x7f0202c5
			public const int device_icon038 = 2130838213;
			
			// aapt resource value: 0x7f0202c6
			public const int device_icon039 = 2130838214;
			
			// aapt resource value: 0x7f0202c7
			public const int device_icon040 = 2130838215;
			
			// aapt resource value: 0x7f0202c8
			public const int device_icon041 = 2130838216;
			
			// aapt resource value: 0x7f0202c9
			public const int device_icon042 = 2130838217;
			
			// aapt resource value: 0x7f0202ca
			public const int device_icon043 = 2130838218;
			
			// aapt resource value: 0x7f0202cb
			public const int device_icon044 = 2130838219;
			
			// aapt resource value: 0x7f0202cc
			public const int device_icon045 = 2130838220;
			
			// aapt resource value: 0x7f0202cd
			public const int device_icon046 = 2130838221;
			
			// aapt resource value: 0x7f0202ce
			public const int device_icon047 = 2130838222;
			
			// aapt resource value: 0x7f0202cf
			public const int device_icon048 = 2130838223;
			
			// aapt resource value: 0x7f0202d0
			public const int device_icon049 = 2130838224;
			
			// aapt resource value: 0x7f0202d1
			public const int device_icon050 = 2130838225;
			
			// aapt resource value: 0x7f0202d2
			public const int device_icon051 = 2130838226;
			
			// aapt resource value: 0x7f0202d3
			public const int ic_device_0 = 2130838227;
			
			// aapt resource value: 0x7f0202d4
			public const int ic_device_1 = 2130838228;
			
			// aapt resource value: 0x7f0202d5
			public const int ic_device_2 = 2130838229;
			
			// aapt resource value: 0x7f0202d6
			public const int ic_device_3 = 2130838230;
			
			// aapt resource value: 0x7f0202d7
			public const int ic_device_4 = 2130838231;
			
			// aapt resource value: 0x7f0202d8
			public const int ic_device_5 = 2130838232;
			
			// aapt resource value: 0x7f0202d9
			public const int ic_device_6 = 2130838233;
			
			// aapt resource value: 0x7f0202da
			public const int ic_device_7 = 2130838234;
			
			// aapt resource value: 0x7f0202db
			public const int ic_device_8 = 2130838235;
			
			// aapt resource value: 0x7f0202dc
			public const int ic_device_9 = 2130838236;
			
			// aapt resource value: 0x7f0202dd
			public const int ic_device_10 = 2130838237;
			
			// aapt resource value: 0x7f0202de
			public const int ic_device_11 = 2130838238;
			
			// aapt resource value: 0x7f0202df
			public const int ic_device_12 = 2130838239;
			
			// aapt resource value: 0x7f0202e0
			public const int ic_device_13 = 2130838240;
			
			// aapt resource value: 0x7f0202e1
			public const int ic_device_14 = 2130838241;
			
			// aapt resource value: 0x7f0202e2
			public const int ic_device_15 = 2130838242;
			
			// aapt resource value: 0x7f0202e3
			public const int ic_device_16 = 2130838243;
			
			// aapt resource value: 0x7f0202e4
			public const int ic_device_17 = 2130838244;
			
			// aapt resource value: 0x7f0202e5
			public const int ic_device_18 = 2130838245;
			
			// aapt resource value: 0x7f0202e6
			public const int ic_device_19 = 2130838246;
			
			// aapt resource value: 0x7f0202e7
			public const int ic_device_20 = 2130838247;
			
			// aapt resource value: 0x7f0202e8
			public const int ic_device_21 = 2130838248;
			
			// aapt resource value: 0x7f0202e9
			public const int ic_device_22 = 2130838249;
			
			// aapt resource value: 0x7f0202ea
			public const int ic_device_23 = 2130838250;
			
			// aapt resource value: 0x7f0202eb
			public const int ic_device_24 = 2130838251;
			
			// aapt resource value: 0x7f0202ec
			public const int ic_device_25 = 2130838252;
			
			// aapt resource value: 0x7f0202ed
			public const int ic_device_26 = 2130838253;
			
			// aapt resource value: 0x7f0202ee
			public const int ic_device_27 = 2130838254;
			
			// aapt resource value: 0x7f0202ef
			public const int ic_device_28 = 2130838255;
			
			// aapt resource value: 0x7f0202f0
			public const int ic_device_29 = 2130838256;
			
			// aapt resource value: 0x7f0202f1
			public const int ic_device_30 = 2130838257;
			
			// aapt resource value: 0x7f0202f2
			public const int ic_device_31 = 2130838258;
			
			// aapt resource value: 0x7f0202f3
			public const int ic_device_32 = 2130838259;
			
			// aapt resource value: 0x7f0202f4
			public const int ic_device_33 = 2130838260;
			
			// aapt resource value: 0x7f0202f5
			public const int ic_device_34 = 2130838261;
			
			// aapt resource value: 0x7f0202f6
			public const int ic_device_35 = 2130838262;
			
			// aapt resource value: 0x7f0202f7
			public const int ic_device_36 = 2130838263;
			
			// aapt resource value: 0x7f0202f8
			public const int ic_device_37 = 2130838264;
			
			// aapt resource value: 0x7f0202f9
			public const int ic_device_38 = 2130838265;
			
			// aapt resource value: 0x7f0202fa
			public const int ic_device_39 = 2130838266;
			
			// aapt resource value: 0x7f0202fb
			public const int ic_device_40 = 2130838267;
			
			// aapt resource value: 0x7f0202fc
			public const int ic_device_41 = 2130838268;
			
			// aapt resource value: 0x7f0202fd
			public const int ic_device_42 = 2130838269;
			
			// aapt resource value: 0x7f0202fe
			public const int ic_device_43 = 2130838270;
			
			// aapt resource value: 0x7f0202ff
			public const int ic_device_44 = 2130838271;
			
			// aapt resource value: 0x7f020300
			public const int ic_device_45 = 2130838272;
			
			// aapt resource value: 0x7f020301
			public const int ic_device_46 = 2130838273;
			
			// aapt resource value: 0x7f020302
			public const int ic_device_47 = 2130838274;
			
			// aapt resource value: 0x7f020303
			public const int ic_device_48 = 2130838275;
			
			// aapt resource value: 0x7f020304
			public const int ic_device_49 = 2130838276;
			
			// aapt resource value: 0x7f020305
			public const int ic_device_50 = 2130838277;
			
			// aapt resource value: 0x7f020306
			public const int ic_device_51 = 2130838278;
			
			// aapt resource value: 0x7f020307
			public const int devtype_0 = 2130838279;
			
			// aapt resource value: 0x7f020308
			public const int devtype_1 = 2130838280;
			
			// aapt resource value: 0x7f020309
			public const int devtype_2 = 2130838281;
			
			// aapt resource value: 0x7f02030a
			public const int devtype_3 = 2130838282;
			
			// aapt resource value: 0x7f02030b
			public const int devtype_4 = 2130838283;
			
			// aapt resource value: 0x7f02030c
			public const int devtype_5 = 2130838284;
			
			// aapt resource value: 0x7f02030d
			public const int devtype_6 = 2130838285;
			
			// aapt resource value: 0x7f02030e
			public const int devtype_7 = 2130838286;
			
			// aapt resource value: 0x7f02030f
			public const int devtype_8 = 2130838287;
			
			// aapt resource value: 0x7f020310
			public const int devtype_9 = 2130838288;
			
			// aapt resource value: 0x7f020311
			public const int devtype_10 = 2130838289;
			
			// aapt resource value: 0x7f020312
			public const int devtype_11 = 2130838290;
			
			// aapt resource value: 0x7f020313
			public const int devtype_12 = 2130838291;
			
			// aapt resource value: 0x7f020314
			public const int devtype_13 = 2130838292;
			
			// aapt resource value: 0x7f020315
			public const int devtype_14 = 2130838293;
			
			// aapt resource value: 0x7f020316
			public const int devtype_15 = 2130838294;
			
			// aapt resource value: 0x7f020317
			public const int devtype_16 = 2130838295;
			
			// aapt resource value: 0x7f020318
			public const int devtype_17 = 2130838296;
			
			// aapt resource value: 0x7f020319
			public const int devtype_18 = 2130838297;
			
			// aapt resource value: 0x7f02031a
			public const int devtype_19 = 2130838298;
			
			// aapt resource value: 0x7f02031b
			public const int devtype_20 = 2130838299;
			
			// aapt resource value: 0x7f02031c
			public const int devtype_21 = 2130838300;
			
			// aapt resource value: 0x7f02031d
			public const int devtype_22 = 2130838301;
			
			// aapt resource value: 0x7f02031e
			public const int devtype_23 = 2130838302;
			
			// aapt resource value: 0x7f02031f
			public const int devtype_24 = 2130838303;
			
			// aapt resource value: 0x7f020320
			public const int devtype_25 = 2130838304;
			
			// aapt resource value: 0x7f020321
			public const int devtype_26 = 2130838305;
			
			// aapt resource value: 0x7f020322
			public const int devtype_27 = 2130838306;
			
			// aapt resource value: 0x7f020323
			public const int devtype_28 = 2130838307;
			
			// aapt resource value: 0x7f020324
			public const int devtype_29 = 2130838308;
			
			// aapt resource value: 0x7f020325
			public const int devtype_30 = 2130838309;
			
			// aapt resource value: 0x7f020326
			public const int devtype_31 = 2130838310;
			
			// aapt resource value: 0x7f020327
			public const int devtype_32 = 2130838311;
			
			// aapt resource value: 0x7f020328
			public const int devtype_33 = 2130838312;
			
			// aapt resource value: 0x7f020329
			public const int devtype_34 = 2130838313;
			
			// aapt resource value: 0x7f02032a
			public const int devtype_35 = 2130838314;
			
			// aapt resource value: 0x7f02032b
			public const int devtype_36 = 2130838315;
			
			// aapt resource value: 0x7f02032c
			public const int devtype_37 = 2130838316;
			
			// aapt resource value: 0x7f02032d
			public const int devtype_38 = 2130838317;
			
			// aapt resource value: 0x7f02032e
			public const int devtype_39 = 2130838318;
			
			// aapt resource value: 0x7f02032f
			public const int devtype_40 = 2130838319;
			
			// aapt resource value: 0x7f020330
			public const int devtype_41 = 2130838320;
			
			// aapt resource value: 0x7f020331
			public const int devtype_42 = 2130838321;
			
			// aapt resource value: 0x7f020332
			public const int devtype_43 = 2130838322;
			
			// aapt resource value: 0x7f020333
			public const int devtype_44 = 2130838323;
			
			// aapt resource value: 0x7f020334
			public const int devtype_45 = 2130838324;
			
			// aapt resource value: 0x7f020335
			public const int devtype_46 = 2130838325;
			
			// aapt resource value: 0x7f020336
			public const int devtype_47 = 2130838326;
			
			// aapt resource value: 0x7f020337
			public const int devtype_48 = 2130838327;
			
			// aapt resource value: 0x7f020338
			public const int devtype_49 = 2130838328;
			
			// aapt resource value: 0x7f020339
			public const int devtype_50 = 2130838329;
			
			// aapt resource value: 0x7f02033a
			public const int devtype_51 = 2130838330;
			
			// aapt resource value: 0x7f02033b
			public const int icon0 = 2130838331;
			
			// aapt resource value: 0x7f02033c
			public const int icon1 = 2130838332;
			
			// aapt resource value: 0x7f02033d
			public const int icon2 = 2130838333;
			
			// aapt resource value: 0x7f02033e
			public const int icon3 = 2130838334;
			
			// aapt resource value: 0x7f02033f
			public const int icon4 = 2130838335;
			
			// aapt resource value: 0x7f020340
			public const int icon5 = 2130838336;
			
			// aapt resource value: 0x7f020341
			public const int icon6 = 2130838337;
			
			// aapt resource value: 0x7f020342
			public const int icon7 = 2130838338;
			
			// aapt resource value: 0x7f020343
			public const int icon8 = 2130838339;
			
			// aapt resource value: 0x7f020344
			public const int icon9 = 2130838340;
			
			// aapt resource value: 0x7f020345
			public const int icon10 = 2130838341;
			
			// aapt resource value: 0x7f020346
			public const int icon11 = 2130838342;
			
			// aapt resource value: 0x7f020347
			public const int icon12 = 2130838343;
			
			// aapt resource value: 0x7f020348
			public const int icon13 = 2130838344;
			
			// aapt resource value: 0x7f020349
			public const int icon14 = 2130838345;
			
			// aapt resource value: 0x7f02034a
			public const int icon15 = 2130838346;
			
			// aapt resource value: 0x7f02034b
			public const int icon16 = 2130838347;
			
			// aapt resource value: 0x7f02034c
			public const int icon17 = 2130838348;
			
			// aapt resource value: 0x7f02034d
			public const int icon18 = 2130838349;
			
			// aapt resource value: 0x7f02034e
			public const int icon19 = 2130838350;
			
			// aapt resource value: 0x7f02034f
			public const int icon20 = 2130838351;
			
			// aapt resource value: 0x7f020350
			public const int icon21 = 2130838352;
			
			// aapt resource value: 0x7f020351
			public const int icon22 = 2130838353;
			
			// aapt resource value: 0x7f020352
			public const int icon23 = 2130838354;
			
			// aapt resource value: 0x7f020353
			public const int icon24 = 2130838355;
			
			// aapt resource value: 0x7f020354
			public const int icon25 = 2130838356;
			
			// aapt resource value: 0x7f020355
			public const int icon26 = 2130838357;
			
			// aapt resource value: 0x7f020356
			public const int icon27 = 2130838358;
			
			// aapt resource value: 0x7f020357
			public const int icon28 = 2130838359;
			
			// aapt resource value: 0x7f020358
			public const int icon29 = 2130838360;
			
			// aapt resource value: 0x7f020359
			public const int icon30 = 2130838361;
			
			// aapt resource value: 0x7f02035a
			public const int icon31 = 2130838362;
			
			// aapt resource value: 0x7f02035b
			public const int icon32 = 2130838363;
			
			// aapt resource value: 0x7f02035c
			public const int icon33 = 2130838364;
			
			// aapt resource value: 0x7f02035d
			public const int icon34 = 2130838365;
			
			// aapt resource value: 0x7f02035e
			public const int icon35 = 2130838366;
			
			// aapt resource value: 0x7f02035f
			public const int icon36 = 2130838367;
			
			// aapt resource value: 0x7f020360
			public const int icon37 = 2130838368;
			
			// aapt resource value: 0x7f020361
			public const int icon38 = 2130838369;
			
			// aapt resource value: 0x7f020362
			public const int icon39 = 2130838370;
			
			// aapt resource value: 0x7f020363
			public const int icon40 = 2130838371;
			
			// aapt resource value: 0x7f020364
			public const int icon41 = 2130838372;
			
			// aapt resource value: 0x7f020365
			public const int icon42 = 2130838373;
			
			// aapt resource value: 0x7f020366
			public const int icon43 = 2130838374;
			
			// aapt resource value: 0x7f020367
			public const int icon44 = 2130838375;
			
			// aapt resource value: 0x7f020368
			public const int icon45 = 2130838376;
			
			// aapt resource value: 0x7f020369
			public const int icon46 = 2130838377;
			
			// aapt resource value: 0x7f02036a
			public const int icon47 = 2130838378;
			
			// aapt resource value: 0x7f02036b
			public const int icon48 = 2130838379;
			
			// aapt resource value: 0x7f02036c
			public const int icon49 = 2130838380;
			
			// aapt resource value: 0x7f02036d
			public const int icon50 = 2130838381;
			
			// aapt resource value: 0x7f02036e
			public const int icon51 = 2130838382;
			
			// aapt resource value: 0x7f02036f
			public const int trigger_scene = 2130838383;
			
			// aapt resource value: 0x7f020370
			public const int trigger_scene01 = 2130838384;
			
			// aapt resource value: 0x7f020371
			public const int trigger_scene02 = 2130838385;
			
			// aapt resource value: 0x7f020372
			public const int trigger_scene03 = 2130838386;
			
			// aapt resource value: 0x7f020373
			public const int trigger_scene04 = 2130838387;
			
			// aapt resource value: 0x7f020374
			public const int trigger_scene05 = 2130838388;
			
			// aapt resource value: 0x7f020375
			public const int trigger_scene06 = 2130838389;
			
			// aapt resource value: 0x7f020376
			public const int trigger_scene07 = 2130838390;
			
			// aapt resource value: 0x7f020377
			public const int trigger_scene08 = 2130838391;
			
			// aapt resource value: 0x7f020378
			public const int trigger_scene09 = 2130838392;
			
			// aapt resource value: 0x7f020379
			public const int trigger_scene10 = 2130838393;
			
			// aapt resource value: 0x7f02037a
			public const int trigger_scene11 = 2130838394;
			
			// aapt resource value: 0x7f02037b
			public const int trigger_scene12 = 2130838395;
			
			// aapt resource value: 0x7f02037c
			public const int trigger_scene13 = 2130838396;
			
			// aapt resource value: 0x7f02037d
			public const int trigger_scene14 = 2130838397;
			
			// aapt resource value: 0x7f02037e
			public const int trigger_scene15 = 2130838398;
			
			// aapt resource value: 0x7f02037f
			public const int trigger_scene16 = 2130838399;
			
			// aapt resource value: 0x7f020380
			public const int trigger_scene17 = 2130838400;
			
			// aapt resource value: 0x7f020381
			public const int trigger_scene18 = 2130838401;
			
			// aapt resource value: 0x7f020382
			public const int trigger_scene19 = 2130838402;
			
			// aapt resource value: 0x7f020383
			public const int trigger_scene20 = 2130838403;
			
			// aapt resource value: 0x7f020384
			public const int trigger_scene21 = 2130838404;
			
			// aapt resource value: 0x7f020385
			public const int trigger_scene22 = 2130838405;
			
			// aapt resource value: 0x7f020386
			public const int trigger_scene23 = 2130838406;
			
			// aapt resource value: 0x7f020387
			public const int trigger_scene24 = 2130838407;
			
			// aapt resource value: 0x7f020388
			public const int trigger_scene25 = 2130838408;
			
			// aapt resource value: 0x7f020389
			public const int trigger_scene26 = 2130838409;
			
			// aapt resource value: 0x7f02038a
			public const int trigger_scene27 = 2130838410;
			
			// aapt resource value: 0x7f02038b
			public const int trigger_scene28 = 2130838411;
			
			// aapt resource value: 0x7f02038c
			public const int trigger_scene29 = 2130838412;
			
			// aapt resource value: 0x7f02038d
			public const int trigger_scene30 = 2130838413;
			
			// aapt resource value: 0x7f02038e
			public const int trigger_scene31 = 2130838414;
			
			// aapt resource value: 0x7f02038f
			public const int trigger_scene32 = 2130838415;
			
			// aapt resource value: 0x7f020390
			public const int trigger_scene33 = 2130838416;
			
			// aapt resource value: 0x7f020391
			public const int trigger_scene34 = 2130838417;
			
			// aapt resource value: 0x7f020392
			public const int trigger_scene35 = 2130838418;
			
			// aapt resource value: 0x7f020393
			public const int trigger_scene36 = 2130838419;
			
			// aapt resource value: 0x7f020394
			public const int trigger_scene37 = 2130838420;
			
			// aapt resource value: 0x7f020395
			public const int trigger_scene38 = 2130838421;
			
			// aapt resource value: 0x7f020396
			public const int trigger_scene39 = 2130838422;
			
			// aapt resource value: 0x7f020397
			public const int trigger_scene40 = 2130838423;
			
			// aapt resource value: 0x7f020398
			public const int trigger_scene41 = 2130838424;
			
			// aapt resource value: 0x7f020399
			public const int trigger_scene42 = 2130838425;
			
			// aapt resource value: 0x7f02039a
			public const int trigger_scene43 = 2130838426;
			
			// aapt resource value: 0x7f02039b
			public const int trigger_scene44 = 2130838427;
			
			// aapt resource value: 0x7f02039c
			public const int trigger_scene45 = 2130838428;
			
			// aapt resource value: 0x7f02039d
			public const int trigger_scene46 = 2130838429;
			
			// aapt resource value: 0x7f02039e
			public const int trigger_scene47 = 2130838430;
			
			// aapt resource value: 0x7f02039f
			public const int trigger_scene48 = 2130838431;
			
			// aapt resource value: 0x7f0203a0
			public const int trigger_scene49 = 2130838432;
			
			// aapt resource value: 0x7f0203a1
			public const int trigger_scene50 = 2130838433;
			
			// aapt resource value: 0x7f0203a2
			public const int trigger_scene51 = 2130838434;
			
			// aapt resource value: 0x7f0203a3
			public const int action_holder_image_placeholder = 2130838435;
			
			// aapt resource value: 0x7f0203a4
			public const int action_holder_image_placeholder01 = 2130838436;
			
			// aapt resource value: 0x7f0203a5
			public const int action_holder_image_placeholder02 = 2130838437;
			
			// aapt resource value: 0x7f0203a6
			public const int action_holder_image_placeholder03 = 2130838438;
			
			// aapt resource value: 0x7f0203a7
			public const int action_holder_image_placeholder04 = 2130838439;
			
			// aapt resource value: 0x7f0203a8
			public const int action_holder_image_placeholder05 = 2130838440;
			
			// aapt resource value: 0x7f0203a9
			public const int action_holder_image_placeholder06 = 2130838441;
			
			// aapt resource value: 0x7f0203aa
			public const int action_holder_image_placeholder07 = 2130838442;
			
			// aapt resource value: 0x7f0203ab
			public const int action_holder_image_placeholder08 = 2130838443;
			
			// aapt resource value: 0x7f0203ac
			public const int action_holder_image_placeholder09 = 2130838444;
			
			// aapt resource value: 0x7f0203ad
			public const int action_holder_image_placeholder10 = 2130838445;
			
			// aapt resource value: 0x7f0203ae
			public const int action_holder_image_placeholder11 = 2130838446;
			
			// aapt resource value: 0x7f0203af
			public const int action_holder_image_placeholder12 = 2130838447;
			
			// aapt resource value: 0x7f0203b0
			public const int action_holder_image_placeholder13 = 2130838448;
			
			// aapt resource value: 0x7f0203b1
			public const int action_holder_image_placeholder14 = 2130838449;
			
			// aapt resource value: 0x7f0203b2
			public const int action_holder_image_placeholder15 = 2130838450;
			
			// aapt resource value: 0x7f0203b3
			public const int action_holder_image_placeholder16 = 2130838451;
			
			// aapt resource value: 0x7f0203b4
			public const int action_holder_image_placeholder17 = 2130838452;
			
			// aapt resource value: 0x7f0203b5
			public const int action_holder_image_placeholder18 = 2130838453;
			
			// aapt resource value: 0x7f0203b6
			public const int action_holder_image_placeholder19 = 2130838454;
			
			// aapt resource value: 0x7f0203b7
			public const int action_holder_image_placeholder20 = 2130838455;
			
			// aapt resource value: 0x7f0203b8
			public const int action_holder_image_placeholder21 = 2130838456;
			
			// aapt resource value: 0x7f0203b9
			public const int action_holder_image_placeholder22 = 2130838457;
			
			// aapt resource value: 0x7f0203ba
			public const int action_holder_image_placeholder23 = 2130838458;
			
			// aapt resource value: 0x7f0203bb
			public const int action_holder_image_placeholder24 = 2130838459;
			
			// aapt resource value: 0x7f0203bc
			public const int action_holder_image_placeholder25 = 2130838460;
			
			// aapt resource value: 0x7f0203bd
			public const int action_holder_image_placeholder26 = 2130838461;
			
			// aapt resource value: 0x7f0203be
			public const int action_holder_image_placeholder27 = 2130838462;
			
			// aapt resource value: 0x7f0203bf
			public const int action_holder_image_placeholder28 = 2130838463;
			
			// aapt resource value: 0x7f0203c0
			public const int action_holder_image_placeholder29 = 2130838464;
			
			// aapt resource value: 0x7f0203c1
			public const int action_holder_image_placeholder30 = 2130838465;
			
			// aapt resource value: 0x7f0203c2
			public const int action_holder_image_placeholder31 = 2130838466;
			
			// aapt resource value: 0x7f0203c3
			public const int action_holder_image_placeholder32 = 2130838467;
			
			// aapt resource value: 0x7f0203c4
			public const int action_holder_image_placeholder33 = 2130838468;
			
			// aapt resource value: 0x7f0203c5
			public const int action_holder_image_placeholder34 = 2130838469;
			
			// aapt resource value: 0x7f0203c6
			public const int action_holder_image_placeholder35 = 2130838470;
			
			// aapt resource value: 0x7f0203c7
			public const int action_holder_image_placeholder36 = 2130838471;
			
			// aapt resource value: 0x7f0203c8
			public const int action_holder_image_placeholder37 = 2130838472;
			
			// aapt resource value: 0x7f0203c9
			public const int action_holder_image_placeholder38 = 2130838473;
			
			// aapt resource value: 0x7f0203ca
			public const int action_holder_image_placeholder39 = 2130838474;
			
			// aapt resource value: 0x7f0203cb
			public const int action_holder_image_placeholder40 = 2130838475;
			
			// aapt resource value: 0x7f0203cc
			public const int action_holder_image_placeholder41 = 2130838476;
			
			// aapt resource value: 0x7f0203cd
			public const int action_holder_image_placeholder42 = 2130838477;
			
			// aapt resource value: 0x7f0203ce
			public const int action_holder_image_placeholder43 = 2130838478;
			
			// aapt resource value: 0x7f0203cf
			public const int action_holder_image_placeholder44 = 2130838479;
			
			// aapt resource value: 0x7f0203d0
			public const int action_holder_image_placeholder45 = 2130838480;
			
			// aapt resource value: 0x7f0203d1
			public const int action_holder_image_placeholder46 = 2130838481;
			
			// aapt resource value: 0x7f0203d2
			public const int action_holder_image_placeholder47 = 2130838482;
			
			// aapt resource value: 0x7f0203d3
			public const int action_holder_image_placeholder48 = 2130838483;
			
			// aapt resource value: 0x7f0203d4
			public const int action_holder_image_placeholder49 = 2130838484;
			
			// aapt resource value: 0x7f0203d5
			public const int action_holder_image_placeholder50 = 2130838485;
			
			// aapt resource value: 0x7f0203d6
			public const int action_holder_image_placeholder51 = 2130838486;
			
			// aapt resource value: 0x7f0203d7
			public const int DividerDeviceItemDelete = 2130838487;
			
			// aapt resource value: 0x7f0203d8
			public const int discrete_seekbar_thumb_disabled_holo = 2130838488;
			
			// aapt resource value: 0x7f0203d9
			public const int discrete_seekbar_thumb_normal_holo = 2130838489;
			
			// aapt resource value: 0x7f0203da
			public const int discrete_seekbar_thumb_pressed_holo = 2130838490;
			
			// aapt resource value: 0x7f0203db
			public const int fm_dot = 2130838491;
			
			// aapt resource value: 0x7f0203dc
			public const int ic_action_add = 2130838492;
			
			// aapt resource value: 0x7f0203dd
			public const int ic_action_remove = 2130838493;
			
			// aapt resource value: 0x7f0203de
			public const int ic_changeinst = 2130838494;
			
			// aapt resource value: 0x7f0203df
			public const int ic_drawer = 2130838495;
			
			// aapt resource value: 0x7f0203e0
			public const int smart_rule_dimmer_on = 2130838496;
			
			// aapt resource value: 0x7f0203e1
			public const int smart_rule_hue_on = 2130838497;
			
			// aapt resource value: 0x7f0203e2
			public const int smart_rule_pushbutton_on = 2130838498;
			
			// aapt resource value: 0x7f0203e3
			public const int smart_rule_shading_bg = 2130838499;
			
			// aapt resource value: 0x7f0203e4
			public const int smart_rule_shading_l = 2130838500;
			
			// aapt resource value: 0x7f0203e5
			public const int smart_rule_switch_off = 2130838501;
			
			// aapt resource value: 0x7f0203e6
			public const int smart_rule_switch_on = 2130838502;
			
			// aapt resource value: 0x7f0203e7
			public const int smart_rule_switch_toggle = 2130838503;
			
			// aapt resource value: 0x7f0203e8
			public const int smart_rule_thermo_bg = 2130838504;
			
			// aapt resource value: 0x7f0203e9
			public const int star_gray = 2130838505;
			
			// aapt resource value: 0x7f0203ea
			public const int star_red = 2130838506;
			
			// aapt resource value: 0x7f0203eb
			public const int torsarex_logo_no_text = 2130838507;
			
			// aapt resource value: 0x7f0203ec
			public const int widget_icon00 = 2130838508;
			
			// aapt resource value: 0x7f0203ed
			public const int color_box = 2130838509;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f0f0000
			public const int ActionBar = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int ActivityDialogTheme = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int Design = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int DialogTheme = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int PlainTheme = 2131689476;
			
			// aapt resource value: 0x7f0f0005
			public const int Theme_TorsaRex_Dialog_Alert_Action = 2131689477;
			
			// aapt resource value: 0x7f0f0006
			public const int TorsaRex = 2131689478;
			
			// aapt resource value: 0x7f0f0007
			public const int TorsaRexDialogTheme = 2131689479;
			
			// aapt resource value: 0x7f0f0008
			public const int TorsaRexTheme = 2131689480;
			
			// aapt resource value: 0x7f0f0009
			public const int TorsaRexTheme_NoActionBar = 2131689481;
			
			// aapt resource value: 0x7f0f000a
			public const int TorsaRexTheme_SmartRule = 2131689482;
			
			// aapt resource value: 0x7f0f000b
			public const int TorsaRexTheme_TH_Dialog_Confirm = 2131689483;
			
			// aapt resource value: 0x7f0f000c
			public const int Widget_OperationModeTextView = 2131689484;
			
			// aapt resource value: 0x7f0f000d
			public const int textViewSensorShowing = 2131689485;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			public static int[] OperationModeTextView = new int[] {
					2130771969};
			
			// aapt resource value: 0
			public const int OperationModeTextView_includeFontPadding = 0;
			
			public static int[] RangeSeekBar = new int[] {
					2130771970};
			
			// aapt resource value: 0
			public const int RangeSeekBar_max = 0;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f040000
			public const int preference_headers = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int preferences_devices = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int preferences_user = 2130968578;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
