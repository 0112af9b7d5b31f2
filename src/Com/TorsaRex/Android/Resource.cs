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
			
			// aapt resource value: 0x7f0300a6
			public const int AlarmPhaseEdit = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int AllDevices = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int ControlBinaryOutputs = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int ControlDimmer = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int ControlHueBulb = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int ControlPushButton = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int DashboardLayout = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int DetailGroup = 2130903213;
			
			// aapt resource value: 0x7f0300ae
			public const int Details = 2130903214;
			
			// aapt resource value: 0x7f0300af
			public const int DetailsHeader = 2130903215;
			
			// aapt resource value: 0x7f0300b0
			public const int DeviceListRow = 2130903216;
			
			// aapt resource value: 0x7f0300b1
			public const int DeviceSettingsContent = 2130903217;
			
			// aapt resource value: 0x7f0300b2
			public const int DurationDialog = 2130903218;
			
			// aapt resource value: 0x7f0300b3
			public const int EditTextDialog = 2130903219;
			
			// aapt resource value: 0x7f0300b4
			public const int GenericDialogRenameId = 2130903220;
			
			// aapt resource value: 0x7f0300b5
			public const int LayoutSmartRuleDetailTimer = 2130903221;
			
			// aapt resource value: 0x7f0300b6
			public const int LayoutSmartRuleGroupEditorItem = 2130903222;
			
			// aapt resource value: 0x7f0300b7
			public const int ListViewFooter = 2130903223;
			
			// aapt resource value: 0x7f0300b8
			public const int ListViewHeader = 2130903224;
			
			// aapt resource value: 0x7f0300b9
			public const int ListViewItemDetailsSmartRules = 2130903225;
			
			// aapt resource value: 0x7f0300ba
			public const int ManualOverrideEditor = 2130903226;
			
			// aapt resource value: 0x7f0300bb
			public const int SensorShowing = 2130903227;
			
			// aapt resource value: 0x7f0300bc
			public const int SmartRuleActionDeviceItem = 2130903228;
			
			// aapt resource value: 0x7f0300bd
			public const int SmartRuleDetailAlarm = 2130903229;
			
			// aapt resource value: 0x7f0300be
			public const int SmartRuleDetailAlarm_PasscodeDialog = 2130903230;
			
			// aapt resource value: 0x7f0300bf
			public const int SmartRuleDetailBlindsAccordingToSun = 2130903231;
			
			// aapt resource value: 0x7f0300c0
			public const int SmartRuleDetailDisableBoiler = 2130903232;
			
			// aapt resource value: 0x7f0300c1
			public const int SmartRuleDetailHysteresisControl = 2130903233;
			
			// aapt resource value: 0x7f0300c2
			public const int SmartRuleDetailLimitFloorTemperature = 2130903234;
			
			// aapt resource value: 0x7f0300c3
			public const int SmartRuleDetailPresenceSimulationSettings = 2130903235;
			
			// aapt resource value: 0x7f0300c4
			public const int SmartRuleDetailSimpleAlarm = 2130903236;
			
			// aapt resource value: 0x7f0300c5
			public const int SmartRuleDetailSunEvent = 2130903237;
			
			// aapt resource value: 0x7f0300c6
			public const int SmartRuleRangeSeekbar = 2130903238;
			
			// aapt resource value: 0x7f0300c7
			public const int SmartRuleSeekBar = 2130903239;
			
			// aapt resource value: 0x7f0300c8
			public const int SmartRuleTemperaturePID = 2130903240;
			
			// aapt resource value: 0x7f0300c9
			public const int TorsaRexBusModuleConfigActivity = 2130903241;
			
			// aapt resource value: 0x7f0300ca
			public const int activity_details = 2130903242;
			
			// aapt resource value: 0x7f0300cb
			public const int activity_login = 2130903243;
			
			// aapt resource value: 0x7f0300cc
			public const int activity_smart_rule = 2130903244;
			
			// aapt resource value: 0x7f0300cd
			public const int add_device_dialog = 2130903245;
			
			// aapt resource value: 0x7f0300ce
			public const int alert_text_entry = 2130903246;
			
			// aapt resource value: 0x7f0300cf
			public const int blind_widget = 2130903247;
			
			// aapt resource value: 0x7f0300d0
			public const int core_searching = 2130903248;
			
			// aapt resource value: 0x7f0300d1
			public const int create_account = 2130903249;
			
			// aapt resource value: 0x7f0300d2
			public const int create_installation = 2130903250;
			
			// aapt resource value: 0x7f0300d3
			public const int detail_devicesettings = 2130903251;
			
			// aapt resource value: 0x7f0300d4
			public const int detail_devicesettings_input = 2130903252;
			
			// aapt resource value: 0x7f0300d5
			public const int detail_devicesettings_item_category = 2130903253;
			
			// aapt resource value: 0x7f0300d6
			public const int detail_devicesettings_item_property = 2130903254;
			
			// aapt resource value: 0x7f0300d7
			public const int detail_lightsceneseq = 2130903255;
			
			// aapt resource value: 0x7f0300d8
			public const int detail_protect = 2130903256;
			
			// aapt resource value: 0x7f0300d9
			public const int detailsFormula = 2130903257;
			
			// aapt resource value: 0x7f0300da
			public const int device_list_item_multiple = 2130903258;
			
			// aapt resource value: 0x7f0300db
			public const int dialogSmartRuleFormula = 2130903259;
			
			// aapt resource value: 0x7f0300dc
			public const int dialog_admin = 2130903260;
			
			// aapt resource value: 0x7f0300dd
			public const int dialog_alarm = 2130903261;
			
			// aapt resource value: 0x7f0300de
			public const int dialog_txt_edit = 2130903262;
			
			// aapt resource value: 0x7f0300df
			public const int dimmer_widget = 2130903263;
			
			// aapt resource value: 0x7f0300e0
			public const int element_boolean = 2130903264;
			
			// aapt resource value: 0x7f0300e1
			public const int exp_list_group = 2130903265;
			
			// aapt resource value: 0x7f0300e2
			public const int fragment_detail_alarm = 2130903266;
			
			// aapt resource value: 0x7f0300e3
			public const int fragment_detail_blind = 2130903267;
			
			// aapt resource value: 0x7f0300e4
			public const int fragment_thermostat = 2130903268;
			
			// aapt resource value: 0x7f0300e5
			public const int huebulb_widget = 2130903269;
			
			// aapt resource value: 0x7f0300e6
			public const int install_mode = 2130903270;
			
			// aapt resource value: 0x7f0300e7
			public const int intro = 2130903271;
			
			// aapt resource value: 0x7f0300e8
			public const int intro_fragment1 = 2130903272;
			
			// aapt resource value: 0x7f0300e9
			public const int intro_fragment2 = 2130903273;
			
			// aapt resource value: 0x7f0300ea
			public const int intro_fragment3 = 2130903274;
			
			// aapt resource value: 0x7f0300eb
			public const int intro_fragment4 = 2130903275;
			
			// aapt resource value: 0x7f0300ec
			public const int item_alarm = 2130903276;
			
			// aapt resource value: 0x7f0300ed
			public const int item_blind = 2130903277;
			
			// aapt resource value: 0x7f0300ee
			public const int item_dimmer = 2130903278;
			
			// aapt resource value: 0x7f0300ef
			public const int item_hue = 2130903279;
			
			// aapt resource value: 0x7f0300f0
			public const int item_push_button = 2130903280;
			
			// aapt resource value: 0x7f0300f1
			public const int item_sensor = 2130903281;
			
			// aapt resource value: 0x7f0300f2
			public const int item_switch = 2130903282;
			
			// aapt resource value: 0x7f0300f3
			public const int item_thermostat = 2130903283;
			
			// aapt resource value: 0x7f0300f4
			public const int list = 2130903284;
			
			// aapt resource value: 0x7f0300f5
			public const int list_item_add_icon = 2130903285;
			
			// aapt resource value: 0x7f0300f6
			public const int listitem_onoff = 2130903286;
			
			// aapt resource value: 0x7f0300f7
			public const int newdevice = 2130903287;
			
			// aapt resource value: 0x7f0300f8
			public const int phasealarm_phase_activity = 2130903288;
			
			// aapt resource value: 0x7f0300f9
			public const int phasealarm_phase_item = 2130903289;
			
			// aapt resource value: 0x7f0300fa
			public const int pushbutton_widget = 2130903290;
			
			// aapt resource value: 0x7f0300fb
			public const int root_radio_element = 2130903291;
			
			// aapt resource value: 0x7f0300fc
			public const int sensor_widget = 2130903292;
			
			// aapt resource value: 0x7f0300fd
			public const int smartRuleDetailEquithermicRegulation = 2130903293;
			
			// aapt resource value: 0x7f0300fe
			public const int smartRuleDetailSensorsBlinds = 2130903294;
			
			// aapt resource value: 0x7f0300ff
			public const int smart_rule_day_scheduler = 2130903295;
			
			// aapt resource value: 0x7f030100
			public const int smart_rule_detail_device_status_notification = 2130903296;
			
			// aapt resource value: 0x7f030101
			public const int smart_rule_detail_evaluation = 2130903297;
			
			// aapt resource value: 0x7f030102
			public const int smart_rule_detail_evaluation_dlg = 2130903298;
			
			// aapt resource value: 0x7f030103
			public const int smart_rule_detail_keep_default_values = 2130903299;
			
			// aapt resource value: 0x7f030104
			public const int smart_rule_detail_one_push_button_blind_control = 2130903300;
			
			// aapt resource value: 0x7f030105
			public const int smart_rule_lighting_timer = 2130903301;
			
			// aapt resource value: 0x7f030106
			public const int smart_rule_reduce_heating = 2130903302;
			
			// aapt resource value: 0x7f030107
			public const int smart_rule_section = 2130903303;
			
			// aapt resource value: 0x7f030108
			public const int smart_rule_timer_detail = 2130903304;
			
			// aapt resource value: 0x7f030109
			public const int smart_rule_update_setting_link = 2130903305;
			
			// aapt resource value: 0x7f03010a
			public const int smartrule_detail_boiler_pid = 2130903306;
			
			// aapt resource value: 0x7f03010b
			public const int smartrule_push_button_blind_control = 2130903307;
			
			// aapt resource value: 0x7f03010c
			public const int smartrule_sensor_notification = 2130903308;
			
			// aapt resource value: 0x7f03010d
			public const int sub_section_separator = 2130903309;
			
			// aapt resource value: 0x7f03010e
			public const int txt_smartactiondialog_blinds = 2130903310;
			
			// aapt resource value: 0x7f03010f
			public const int txt_smartactiondialog_button = 2130903311;
			
			// aapt resource value: 0x7f030110
			public const int txt_smartactiondialog_dimmer = 2130903312;
			
			// aapt resource value: 0x7f030111
			public const int txt_smartactiondialog_hue = 2130903313;
			
			// aapt resource value: 0x7f030112
			public const int txt_smartactiondialog_switch = 2130903314;
			
			// aapt resource value: 0x7f030113
			public const int txt_smartactiondialog_thermo = 2130903315;
			
			// aapt resource value: 0x7f030114
			public const int view_widget_alarm = 2130903316;
			
			// aapt resource value: 0x7f030115
			public const int view_widget_switch = 2130903317;
			
			// aapt resource value: 0x7f030116
			public const int viewvariable_btnadd = 2130903318;
			
			// aapt resource value: 0x7f030117
			public const int viewvariable_item = 2130903319;
			
			// aapt resource value: 0x7f030118
			public const int widget_text_radiobutton = 2130903320;
			
			// aapt resource value: 0x7f030119
			public const int widget_thermostat = 2130903321;
			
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
			
			// aapt resource value: 0x7f0e0009
			public const int DashboardOptions = 2131623945;
			
			// aapt resource value: 0x7f0e000a
			public const int DeviceSettingsOptions = 2131623946;
			
			// aapt resource value: 0x7f0e000b
			public const int activity_smart_rule = 2131623947;
			
			// aapt resource value: 0x7f0e000c
			public const int all_devices = 2131623948;
			
			// aapt resource value: 0x7f0e000d
			public const int device_list = 2131623949;
			
			// aapt resource value: 0x7f0e000e
			public const int install_mode = 2131623950;
			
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
			
			// aapt resource value: 0x7f0d0006
			public const int Minutes = 2131558406;
			
			// aapt resource value: 0x7f0d0007
			public const int action_dialog_head_device_plural = 2131558407;
			
			// aapt resource value: 0x7f0d0008
			public const int alarmctive_dialog_message = 2131558408;
			
			// aapt resource value: 0x7f0d0009
			public const int number_of_selections = 2131558409;
			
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
			
			// aapt resource value: 0x7f0d000a
			public const int smartrules_actions_text = 2131558410;
			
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
