#pragma warning disable 1591

namespace Com.TorsaRex.Android {
	
	
	public partial class Resource {

		/// <summary>
		/// Each layout id packs three parts: package byte 0x7f, type byte 0x03 for layouts, and a
		/// 16-bit entry index. For example, 0x7f030019 = 2130903065 is package 0x7f, type 0x03,
		/// entry 0x19 = 25. Every comment's hex value must equal the decimal constant below it.
		/// </summary>
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_dialog_title_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_expanded_menu_layout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_list_menu_item_checkbox = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_icon = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_layout = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_radio = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_popup_menu_item_layout = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_screen_content_include = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_simple = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple_overlay_action_mode = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_toolbar = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_search_dropdown_item_icons_2line = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_view = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_select_dialog_material = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_simple_dropdown_hint = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int ActivityAllDevices = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int ActivityAllSmartRules = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int ActivityCoreSearching = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int ActivityCreateAccount = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int ActivityCreateInstallation = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int ActivityDashboard = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int ActivityDetails = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int ActivityDeviceSettings = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int ActivityInstallMode = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int ActivityIntro = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int ActivityLogin = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int ActivitySmartRule = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int BooleanElement = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int design_navigation_item = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int design_navigation_item_header = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int design_navigation_item_separator = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int design_navigation_item_subheader = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int design_navigation_menu = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int detail_footer = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int detail_header = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int DialogAdminMode = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int DialogEditBox = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int drawer_smartrule = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int FragmentAlarm = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int FragmentBlind = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int FragmentDetails = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int FragmentDetailsHeader = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int FragmentDeviceSettings = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int FragmentDimmer = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int FragmentHueBulb = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int FragmentPushButton = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int FragmentSensor = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int FragmentSwitch = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int FragmentThermostat = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int layout_snackbar = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int layout_snackbar_include = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int layout_tab_icon = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int layout_tab_text = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int LayoutActionBlinds = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int LayoutActionDimmer = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int LayoutActionHue = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int LayoutActionPushButton = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int LayoutActionSwitch = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int LayoutActionThermostat = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int LayoutAddDevice = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int LayoutAddDeviceItem = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int LayoutAddDeviceWaiting = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int LayoutAlarm = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int LayoutAlarmChangePinDlg = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int LayoutAlarmDelayDlg = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int LayoutAlarmPinDlg = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int LayoutAlarmSensorItem = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int LayoutAllDevices = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int LayoutBlind = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int LayoutDashboard = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int LayoutDetailAlarm = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int LayoutDetailBlindsAccordingToSun = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int LayoutDetailBoilerPID = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int LayoutDetailDeviceStatusNotification = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int LayoutDetailDisableBoiler = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int LayoutDetailEquithermicRegulation = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int LayoutDetailEvaluation = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int LayoutDetailEvaluationVariable = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int LayoutDetailHysteresisControl = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int LayoutDetailKeepDefault = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int LayoutDetailLightingTimer = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int LayoutDetailLightSceneSequence = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int LayoutDetailLimitFloorTemperature = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int LayoutDetailLink = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int LayoutDetailOnePushButtonBlindControl = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int LayoutDetailOpenBlindsOnSensor = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int LayoutDetailPresenceSimulation = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int LayoutDetailProtectBlindsFromWind = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int LayoutDetailPushButtonBlindControl = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int LayoutDetailReduceHeating = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int LayoutDetailSensorNotification = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int LayoutDetailSimpleAlarm = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int LayoutDetailSunEvent = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int LayoutDetailTemperaturePID = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int LayoutDetailTimer = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int LayoutDimmer = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int LayoutEquationDlg = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int LayoutHueBulb = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int LayoutIntro1 = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int LayoutIntro2 = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int LayoutIntro3 = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int LayoutIntro4 = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int LayoutManualOverride = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int LayoutNewDevice = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int LayoutNewDeviceRename = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int LayoutPushButton = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int LayoutSensor = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int LayoutSwitch = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int LayoutThermostat = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int ListItemDevice = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int ListItemHeader = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int ListItemSmartRule = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int navigation_header = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int notification_media_action = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int notification_media_cancel_action = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int notification_template_big_media = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int notification_template_big_media_narrow = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int notification_template_lines = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int notification_template_media = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int notification_template_part_chronometer = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int notification_template_part_time = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int RadioRootElement = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int section = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int select_dialog_item_material = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int select_dialog_multichoice_material = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int select_dialog_singlechoice_material = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int smartrule_rangeseekbar = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int smartrule_seekbar = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int SmartRuleAlarmPhase = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int SmartRuleDetailInfo = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int SmartRuleDetailSchedule = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int SmartRuleDetailScheduleSettings = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int support_simple_spinner_dropdown_item = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int tablayout = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int TorsaRexBusModuleConfig = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int toolbar = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int toolbar_elevated = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int ViewActionAdd = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int ViewActionGroup = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int ViewActionGroupDesc = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int ViewActionItem = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int ViewDeviceItem = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int ViewDeviceList = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int ViewDeviceProperty = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int ViewPhaseAdd = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int ViewPhaseItem = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int ViewVariableAdd = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int ViewVariableItem = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int WidgetAlarm = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int WidgetBlind = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int WidgetDimmer = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int WidgetHueBulb = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int WidgetPushButton = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int WidgetSensor = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int WidgetSwitch = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int WidgetThermostat = 2130903205;
			
			/// <summary>
			/// The static constructor runs only on first access to a static member that is not
			/// const. Reading one of these const ids does not trigger it, because C# copies const
			/// values into the calling assembly at compile time.
			/// </summary>
			static Layout() {
				// This refreshes resource ids at run time, per the description. Because the fields
				// are const, callers that were compiled against them keep the values they were
				// built with, whatever this call changes.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor stops the class from being instantiated, so it acts only as
			/// a holder for ids.
			/// </summary>
			private Layout() {
			}
		}
		
		/// <summary>
		/// Menu ids use type byte 0x0e in the same 0x7fTTEEEE layout. For example, 0x7f0e0008 =
		/// 2131623944 is entry 8. The entries here are numbered 0 through 8 without gaps.
		/// </summary>
		public class Menu {
			
			/// <summary>
			/// This follows the same refresh rule as Layout: it runs before the first non-const
			/// static access, and it cannot change const values already copied into callers.
			/// </summary>
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			// aapt resource value: 0x7f0e0000
			public const int action_menu = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int alldevices_menu = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int device_preferences = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int devicelistdialog_menu = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int drawer_menu = 2131623940;
			
			// aapt resource value: 0x7f0e0005
			public const int installmode_menu = 2131623941;
			
			// aapt resource value: 0x7f0e0006
			public const int preference_headers = 2131623942;
			
			// aapt resource value: 0x7f0e0007
			public const int smartrule_menu = 2131623943;
			
			// aapt resource value: 0x7f0e0008
			public const int user_preferences = 2131623944;
			
			/// <summary>
			/// The private constructor keeps this as an id holder that is never instantiated.
			/// </summary>
			private Menu() {
			}
		}
		
		/// <summary>
		/// Plural ids use type byte 0x0d. The fields are listed by name, but their entry numbers
		/// are out of order: smartrules_devicelist_count is 0x7f0d0000 = 2131558400 (entry 0),
		/// while smartrule_alarm_delay_info is entry 2. Match each name to its own value, not to
		/// its position in the list.
		/// </summary>
		public class Plurals {
			
			/// <summary>
			/// This follows the same refresh rule as the other nested classes. A reference to one
			/// of these consts never runs it.
			/// </summary>
			static Plurals() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			// aapt resource value: 0x7f0d0002
			public const int smartrule_alarm_delay_info = 2131558402;
			
			// aapt resource value: 0x7f0d0005
			public const int smartrule_phasealarm_activedevice_warning = 2131558405;
			
			// aapt resource value: 0x7f0d0004
			public const int smartrule_phasealarm_phase_actions = 2131558404;
			
			// aapt resource value: 0x7f0d0003
			public const int smartrule_phasealarm_phase_baseinfo = 2131558403;
			
			// aapt resource value: 0x7f0d0001
			public const int smartrules_action_title_many = 2131558401;
			
			// aapt resource value: 0x7f0d0000
			public const int smartrules_devicelist_count = 2131558400;
			
			/// <summary>
			/// The private constructor keeps this as an id holder that is never instantiated.
			/// </summary>
			private Plurals() {
			}
		}
	}
}
#pragma warning restore 1591
