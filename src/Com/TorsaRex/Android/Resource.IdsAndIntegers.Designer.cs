#pragma warning disable 1591

namespace Com.TorsaRex.Android {
	public partial class Resource {
		
		public class Id {
			
			public const int AdminNoticeContainer = 2131427860;
			
			public const int AllDevicesActivity_ListView = 2131427861;
			
			public const int AllDevicesActivity_Monitoring = 2131427862;
			
			public const int AllDevices_monitoring_start = 2131427863;
			
			public const int AllDevices_monitoring_stop = 2131427864;
			
			public const int BlindsList = 2131427865;
			
			public const int CbBooleanElementValue = 2131427866;
			
			public const int ChangeName = 2131427867;
			
			public const int Dashboard = 2131427868;
			
			public const int DashboardGrid = 2131427869;
			
			public const int DeviceListRow_DashboardIcon = 2131427870;
			
			public const int DeviceListRow_Icon = 2131427871;
			
			public const int DeviceListRow_LastActivity = 2131427872;
			
			public const int DeviceListRow_LastActivityDeviceName = 2131427873;
			
			public const int DeviceListRow_Name = 2131427874;
			
			public const int DeviceListRow_Zone = 2131427875;
			
			public const int DurationDialog_SeekBar = 2131427876;
			
			public const int EditDisplay = 2131427877;
			
			public const int FrameContent = 2131427878;
			
			public const int Icon = 2131427879;
			
			public const int Info = 2131427880;
			
			public const int LayoutProperties = 2131427881;
			
			public const int LayoutSmartRuleDetailDeviceList = 2131427882;
			
			public const int LayoutSmartRuleDetailTimerAddSensor = 2131427883;
			
			public const int LayoutSmartRuleDetailTimerDelaySeek = 2131427884;
			
			public const int LayoutSmartRuleDetailTimerDurationSeek = 2131427885;
			
			public const int LayoutSmartRuleDetailTimerKeepOff = 2131427886;
			
			public const int LayoutSmartRuleDetailTimerKeepOn = 2131427887;
			
			public const int LayoutSmartRuleDetailTimerTargetText = 2131427888;
			
			public const int LayoutSmartRuleDetailTimerTargetTitle = 2131427889;
			
			public const int LlBooleanElementMain = 2131427890;
			
			public const int MainLayout = 2131427827;
			
			public const int Manual1d = 2131427891;
			
			public const int Manual2h = 2131427892;
			
			public const int Manual4h = 2131427893;
			
			public const int ManualCustom = 2131427894;
			
			public const int ManualOverride = 2131427895;
			
			public const int Menu = 2131427896;
			
			public const int MenuRename = 2131427897;
			
			public const int RadioGroup = 2131427898;
			
			public const int RangeSeekbar = 2131427899;
			
			public const int RefreshLayoutTiles = 2131427900;
			
			public const int SRDSA_Check_GlobalAway = 2131427901;
			
			public const int SRDSA_Check_IgnoreInitial = 2131427902;
			
			public const int Seek = 2131427903;
			
			public const int SmartRuleDetailAlarm_ActionListPlaceHolderDelay = 2131427904;
			
			public const int SmartRuleDetailAlarm_AlarmPhaseListPlaceHolder = 2131427905;
			
			public const int SmartRuleDetailAlarm_ButtonAddSensor = 2131427906;
			
			public const int SmartRuleDetailAlarm_Button_DelayConfig = 2131427907;
			
			public const int SmartRuleDetailAlarm_Button_SecurityChangeCode = 2131427908;
			
			public const int SmartRuleDetailAlarm_Check_DelayBeep = 2131427909;
			
			public const int SmartRuleDetailAlarm_Check_SecurityArming = 2131427910;
			
			public const int SmartRuleDetailAlarm_Check_SecurityDisarming = 2131427911;
			
			public const int SmartRuleDetailAlarm_PasscodeDialog_EditCode = 2131427912;
			
			public const int SmartRuleDetailAlarm_PasscodeDialog_EditCode2 = 2131427913;
			
			public const int SmartRuleDetailAlarm_PasscodeDialog_EditCurrentCode = 2131427914;
			
			public const int SmartRuleDetailAlarm_PasscodeDialog_TextOcurrentCode = 2131427915;
			
			public const int SmartRuleDetailAlarm_SensorList = 2131427916;
			
			public const int SmartRuleDetailAlarm_TextView_DelayInfo = 2131427917;
			
			public const int SmartRuleDetailAlarm_Text_GlobalPasscodeHint = 2131427918;
			
			public const int TemperatureView = 2131427919;
			
			public const int Text = 2131427920;
			
			public const int TextDeviceInfo = 2131427921;
			
			public const int TextInterface = 2131427922;
			
			public const int TextMax = 2131427923;
			
			public const int TextMin = 2131427924;
			
			public const int TextOther = 2131427925;
			
			public const int TextSecondaryDesc = 2131427926;
			
			public const int TextSerialNumber = 2131427927;
			
			public const int TextValue = 2131427928;
			
			public const int Thermostat = 2131427929;
			
			public const int Toolbar = 2131427930;
			
			public const int TorsaRexBusModuleConfigActivity_MainLayout = 2131427931;
			
			public const int TvBooleanElementCaption = 2131427932;
			
			public const int action0 = 2131427772;
			
			public const int action_again = 2131427933;
			
			public const int action_bar = 2131427434;
			
			public const int action_bar_activity_content = 2131427328;
			
			public const int action_bar_container = 2131427433;
			
			public const int action_bar_root = 2131427429;
			
			public const int action_bar_spinner = 2131427329;
			
			public const int action_bar_subtitle = 2131427406;
			
			public const int action_bar_title = 2131427405;
			
			public const int action_context_bar = 2131427435;
			
			public const int action_divider = 2131427776;
			
			public const int action_menu_divider = 2131427330;
			
			public const int action_menu_presenter = 2131427331;
			
			public const int action_mode_bar = 2131427431;
			
			public const int action_mode_bar_stub = 2131427430;
			
			public const int action_mode_close_button = 2131427407;
			
			public const int action_refresh = 2131427848;
			
			public const int action_rename = 2131427851;
			
			public const int action_search = 2131427839;
			
			public const int action_smart_rule_rename = 2131427934;
			
			public const int action_type_info = 2131427935;
			
			public const int activity_chooser_view_content = 2131427408;
			
			public const int addBlind = 2131427936;
			
			public const int addBlinds = 2131427937;
			
			public const int addDevice = 2131427938;
			
			public const int addFloorSensor = 2131427939;
			
			public const int addOutput = 2131427940;
			
			public const int addSensor = 2131427941;
			
			public const int addSensorBtn = 2131427942;
			
			public const int addThermostat = 2131427943;
			
			public const int add_button_next = 2131427944;
			
			public const int add_button_prev = 2131427945;
			
			public const int add_device = 2131427946;
			
			public const int admin_notice_button = 2131427947;
			
			public const int alarmImage = 2131427948;
			
			public const int alarm_icon = 2131427949;
			
			public const int alarm_status_device = 2131427950;
			
			public const int alarmdetails_activezonecount = 2131427951;
			
			public const int alarmdetails_awayswitch = 2131427952;
			
			public const int alarmdetails_homeimg = 2131427953;
			
			public const int alarmdetails_homeswitch = 2131427954;
			
			public const int alarmdetails_status = 2131427955;
			
			public const int alertTitle = 2131427418;
			
			public const int always = 2131427362;
			
			public const int anchorActionList = 2131427956;
			
			public const int appbar = 2131427467;
			
			public const int beginning = 2131427359;
			
			public const int blindShade = 2131427501;
			
			public const int blindView_blindLevel = 2131427502;
			
			public const int blindWidgetImg = 2131427833;
			
			public const int blinddetails_blindview = 2131427957;
			
			public const int blinddetails_slope = 2131427958;
			
			public const int blinddetails_slope_area = 2131427959;
			
			public const int blinddetails_slope_info = 2131427960;
			
			public const int blindsList = 2131427961;
			
			public const int blinds_list = 2131427962;
			
			public const int bottom = 2131427381;
			
			public const int btn_SmartRule_DetailInfoStatus = 2131427963;
			
			public const int btn_angle_dontchange = 2131427545;
			
			public const int btn_angle_keep = 2131427546;
			
			public const int btn_angle_set = 2131427547;
			
			public const int btn_finish = 2131427964;
			
			public const int btn_position_dontset = 2131427541;
			
			public const int btn_position_set = 2131427542;
			
			public const int btn_pushButton = 2131427519;
			
			public const int butAddInput = 2131427965;
			
			public const int butAddThermostat = 2131427966;
			
			public const int butAddWindow = 2131427967;
			
			public const int button = 2131427402;
			
			public const int buttonAdvancedSettings = 2131427492;
			
			public const int buttonDashboard = 2131427490;
			
			public const int buttonFanAuto = 2131427968;
			
			public const int buttonFanHightLow = 2131427969;
			
			public const int buttonFanLow = 2131427970;
			
			public const int buttonFanMedium = 2131427971;
			
			public const int buttonFanOff = 2131427972;
			
			public const int buttonManualOverride = 2131427491;
			
			public const int buttonOff = 2131427973;
			
			public const int buttonOffCmd = 2131427974;
			
			public const int buttonOnCmd = 2131427975;
			
			public const int buttonPanel = 2131427424;
			
			public const int buttonPhaseName = 2131427976;
			
			public const int buttonRename = 2131427489;
			
			public const int button_action = 2131427769;
			
			public const int button_createAccount = 2131427481;
			
			public const int button_disable = 2131427808;
			
			public const int button_down_add = 2131427977;
			
			public const int button_enable = 2131427809;
			
			public const int button_fan1 = 2131427534;
			
			public const int button_fan2 = 2131427535;
			
			public const int button_fan3 = 2131427536;
			
			public const int button_fanAuto = 2131427537;
			
			public const int button_fanOff = 2131427533;
			
			public const int button_finish = 2131427456;
			
			public const int button_getStarted = 2131427478;
			
			public const int button_messageAdminMode = 2131427573;
			
			public const int button_next = 2131427978;
			
			public const int button_prev = 2131427979;
			
			public const int button_signOut = 2131427464;
			
			public const int button_state = 2131427806;
			
			public const int button_tryAgain = 2131427483;
			
			public const int button_uninstall = 2131427807;
			
			public const int button_up_add = 2131427980;
			
			public const int cancel_action = 2131427773;
			
			public const int center = 2131427382;
			
			public const int center_horizontal = 2131427383;
			
			public const int center_vertical = 2131427384;
			
			public const int checkBeep = 2131427981;
			
			public const int checkBoxDoubleHysteresis = 2131427982;
			
			public const int checkBox_awayMode = 2131427617;
			
			public const int checkBox_blindsDownAfterSunset = 2131427709;
			
			public const int checkBox_delay = 2131427697;
			
			public const int checkBox_duration_max = 2131427654;
			
			public const int checkBox_duration_min = 2131427651;
			
			public const int checkBox_grace = 2131427657;
			
			public const int checkBox_shortPressDownOnBottom = 2131427694;
			
			public const int checkBox_shortPressUpOnTop = 2131427693;
			
			public const int checkBox_statusError = 2131427629;
			
			public const int checkBox_statusOk = 2131427627;
			
			public const int checkBox_turnOff = 2131427742;
			
			public const int checkBox_turnOn = 2131427740;
			
			public const int checkHysteresisAway = 2131427983;
			
			public const int checkNotify = 2131427984;
			
			public const int check_awayMode = 2131427700;
			
			public const int check_delayBeep = 2131427581;
			
			public const int check_display_state_off = 2131427985;
			
			public const int check_display_state_on = 2131427986;
			
			public const int check_duration_max = 2131427987;
			
			public const int check_duration_min = 2131427988;
			
			public const int check_grace_period = 2131427989;
			
			public const int check_ignoreInitial = 2131427744;
			
			public const int check_phaseBeep = 2131427799;
			
			public const int check_phaseSendNotification = 2131427801;
			
			public const int check_securityArming = 2131427583;
			
			public const int check_securityDisarming = 2131427584;
			
			public const int check_sunEvents = 2131427722;
			
			public const int check_timeoutKeepsOff = 2131427754;
			
			public const int check_timeoutKeepsOn = 2131427753;
			
			public const int checkbox = 2131427426;
			
			public const int checkbox_value = 2131427488;
			
			public const int chronometer = 2131427779;
			
			public const int clickRemove = 2131427397;
			
			public const int clip_horizontal = 2131427385;
			
			public const int clip_vertical = 2131427386;
			
			public const int collapseActionView = 2131427363;
			
			public const int container = 2131427470;
			
			public const int content = 2131427511;
			
			public const int contentPanel = 2131427419;
			
			public const int controllerList = 2131427990;
			
			public const int create_account_email = 2131427991;
			
			public const int create_account_name = 2131427992;
			
			public const int create_account_password = 2131427993;
			
			public const int create_account_password2 = 2131427994;
			
			public const int create_inst_progress_panel = 2131427995;
			
			public const int create_inst_token_edit = 2131427996;
			
			public const int currentValue = 2131427997;
			
			public const int custom = 2131427423;
			
			public const int customPanel = 2131427422;
			
			public const int dailyView_fri = 2131427818;
			
			public const int dailyView_header = 2131427813;
			
			public const int dailyView_mon = 2131427814;
			
			public const int dailyView_sat = 2131427819;
			
			public const int dailyView_sun = 2131427820;
			
			public const int dailyView_thu = 2131427817;
			
			public const int dailyView_tue = 2131427815;
			
			public const int dailyView_wed = 2131427816;
			
			public const int decor_content_parent = 2131427432;
			
			public const int default_activity_button = 2131427411;
			
			public const int delayProgress = 2131427998;
			
			public const int delaySeek = 2131427999;
			
			public const int detail = 2131428000;
			
			public const int detailicon_icon = 2131428001;
			
			public const int details = 2131428002;
			
			public const int deviceList = 2131428003;
			
			public const int deviceManagement = 2131427849;
			
			public const int device_list = 2131428004;
			
			public const int dialog = 2131427367;
			
			public const int dialog_alarm_digits = 2131428005;
			
			public const int dimmerList = 2131428006;
			
			public const int dimmerSubitemLayout = 2131428007;
			
			public const int disableHome = 2131427352;
			
			public const int divider = 2131427510;
			
			public const int divider_container = 2131428008;
			
			public const int down_buttons_list = 2131428009;
			
			public const int drawer = 2131428010;
			
			public const int drawerInstallationName = 2131428011;
			
			public const int drawerUsername = 2131428012;
			
			public const int drawer_content = 2131428013;
			
			public const int drawer_layout = 2131427449;
			
			public const int dropdown = 2131427368;
			
			public const int dummy = 2131427828;
			
			public const int dummyBottomMarginFrame = 2131428014;
			
			public const int dummyDeviceView = 2131428015;
			
			public const int editEquation = 2131427756;
			
			public const int editPwd = 2131427493;
			
			public const int editTextEmail = 2131428016;
			
			public const int editTextPassword = 2131428017;
			
			public const int editText_login = 2131427459;
			
			public const int editText_name = 2131427458;
			
			public const int editText_password = 2131427460;
			
			public const int editText_passwordComfirm = 2131427461;
			
			public const int editText_statusError = 2131427630;
			
			public const int editText_statusOk = 2131427628;
			
			public const int editText_token = 2131427463;
			
			public const int editText_turnOff = 2131427743;
			
			public const int editText_turnOn = 2131427741;
			
			public const int edit_detailName = 2131427343;
			
			public const int edit_display_state_off = 2131428018;
			
			public const int edit_display_state_on = 2131428019;
			
			public const int edit_query = 2131427436;
			
			public const int elementLayout = 2131428020;
			
			public const int email = 2131427771;
			
			public const int empty_field = 2131428021;
			
			public const int end = 2131427360;
			
			public const int end_padder = 2131427783;
			
			public const int enterAlways = 2131427375;
			
			public const int enterAlwaysCollapsed = 2131427376;
			
			public const int exclusiveSelect = 2131427403;
			
			public const int exitUntilCollapsed = 2131427377;
			
			public const int expand_activities_button = 2131427409;
			
			public const int expanded_menu = 2131427425;
			
			public const int fill = 2131427387;
			
			public const int fill_horizontal = 2131427388;
			
			public const int fill_vertical = 2131427389;
			
			public const int @fixed = 2131427395;
			
			public const int flingRemove = 2131427398;
			
			public const int floorSensorList = 2131428022;
			
			public const int flow_layout = 2131427575;
			
			public const int formulaOutputLabel = 2131428023;
			
			public const int formulaOutputVariablesLabel = 2131428024;
			
			public const int formulaText = 2131428025;
			
			public const int formulaVariablesLabel = 2131428026;
			
			public const int fragment_container = 2131427466;
			
			public const int fragment_content = 2131428027;
			
			public const int fragment_drawer = 2131428028;
			
			public const int grid = 2131427561;
			
			public const int group_manualOverride = 2131427759;
			
			public const int group_other = 2131427846;
			
			public const int hasTimeLimit = 2131428029;
			
			public const int home = 2131427332;
			
			public const int homeAsUp = 2131427353;
			
			public const int hueSubitemLayout = 2131428030;
			
			public const int hueknobView_hue = 2131427515;
			
			public const int hysteresisControl = 2131428031;
			
			public const int icon = 2131427413;
			
			public const int ifRoom = 2131427364;
			
			public const int image = 2131427410;
			
			public const int imageViewDetailIcon = 2131428032;
			
			public const int imageView_device = 2131428033;
			
			public const int imageView_icon = 2131427494;
			
			public const int imageView_intro = 2131427757;
			
			public const int imageView_max = 2131427834;
			
			public const int image_accessory = 2131427786;
			
			public const int image_alarmState = 2131427832;
			
			public const int image_colorMask = 2131427835;
			
			public const int image_coreSuccess = 2131427452;
			
			public const int image_fanIcon = 2131427532;
			
			public const int image_introSlide1 = 2131427474;
			
			public const int image_introSlide2 = 2131427475;
			
			public const int image_introSlide3 = 2131427476;
			
			public const int image_introSlide4 = 2131427477;
			
			public const int image_state = 2131427496;
			
			public const int image_state2 = 2131427521;
			
			public const int info = 2131427782;
			
			public const int infoBri = 2131428034;
			
			public const int infoSat = 2131428035;
			
			public const int inputList = 2131428036;
			
			public const int intro_pager = 2131427471;
			
			public const int key_value = 2131428037;
			
			public const int knobView = 2131428038;
			
			public const int knobView_dimLevel = 2131427514;
			
			public const int knobView_temperature = 2131427529;
			
			public const int label = 2131428039;
			
			public const int labelActions = 2131428040;
			
			public const int labelFormulaVariables = 2131428041;
			
			public const int label_alarmPinOld = 2131427565;
			
			public const int layoutAngle = 2131428042;
			
			public const int layoutController = 2131428043;
			
			public const int layoutEditLabel = 2131428044;
			
			public const int layoutEditNotification = 2131428045;
			
			public const int layoutItemDevice = 2131428046;
			
			public const int layoutItemFloor = 2131428047;
			
			public const int layoutMinTemperature = 2131428048;
			
			public const int layoutModeView = 2131428049;
			
			public const int layoutPosition = 2131428050;
			
			public const int layoutSlope = 2131428051;
			
			public const int layoutSunriseActions = 2131428052;
			
			public const int layoutSunsetActions = 2131428053;
			
			public const int layoutTop = 2131428054;
			
			public const int layout_action = 2131427345;
			
			public const int layout_blindsAngle = 2131427548;
			
			public const int layout_blindsList = 2131427588;
			
			public const int layout_blindsPosition = 2131427543;
			
			public const int layout_blindsSlope = 2131427503;
			
			public const int layout_buttonsList = 2131427691;
			
			public const int layout_changeFrequency = 2131427597;
			
			public const int layout_controllerList = 2131427618;
			
			public const int layout_createAccount = 2131427457;
			
			public const int layout_createInstallation = 2131427462;
			
			public const int layout_dashboard = 2131427571;
			
			public const int layout_days = 2131427812;
			
			public const int layout_desiredTemp = 2131427524;
			
			public const int layout_detail = 2131427346;
			
			public const int layout_details = 2131427485;
			
			public const int layout_deviceList = 2131427576;
			
			public const int layout_dewPoint = 2131427641;
			
			public const int layout_dimmerList = 2131427625;
			
			public const int layout_dimmerSubItem = 2131427550;
			
			public const int layout_disconnected = 2131427482;
			
			public const int layout_downButtonsList = 2131427734;
			
			public const int layout_elementsLayout = 2131427788;
			
			public const int layout_fan = 2131428055;
			
			public const int layout_fanControl = 2131427531;
			
			public const int layout_fan_buttons = 2131428056;
			
			public const int layout_floor = 2131428057;
			
			public const int layout_floorList = 2131427663;
			
			public const int layout_hueSubItem = 2131427552;
			
			public const int layout_humidity = 2131427527;
			
			public const int layout_humidityList = 2131427643;
			
			public const int layout_hysteresisControl = 2131427607;
			
			public const int layout_hysteresisLabels = 2131427614;
			
			public const int layout_inputList = 2131427669;
			
			public const int layout_intensity = 2131427710;
			
			public const int layout_introSlider = 2131427472;
			
			public const int layout_knob = 2131428058;
			
			public const int layout_labels = 2131427810;
			
			public const int layout_lightsList = 2131427706;
			
			public const int layout_limit = 2131427662;
			
			public const int layout_login = 2131427480;
			
			public const int layout_main = 2131427486;
			
			public const int layout_mastersList = 2131427686;
			
			public const int layout_messageAdminMode = 2131427572;
			
			public const int layout_mode = 2131427605;
			
			public const int layout_nextButton = 2131427829;
			
			public const int layout_nextList = 2131427677;
			
			public const int layout_passcode = 2131427585;
			
			public const int layout_phaseInfo = 2131427794;
			
			public const int layout_phaseNotificationMessage = 2131427802;
			
			public const int layout_prevList = 2131427679;
			
			public const int layout_sensitivity = 2131427719;
			
			public const int layout_sensorDevice = 2131427715;
			
			public const int layout_sensorLayout = 2131427836;
			
			public const int layout_sensorLayout2 = 2131427837;
			
			public const int layout_sensorList = 2131427739;
			
			public const int layout_sensorsList = 2131427695;
			
			public const int layout_setDelay = 2131427579;
			
			public const int layout_slavesList = 2131427688;
			
			public const int layout_sunEvents = 2131427721;
			
			public const int layout_sun_text_range = 2131427724;
			
			public const int layout_switchList = 2131427623;
			
			public const int layout_switches = 2131428059;
			
			public const int layout_targetDevice = 2131427752;
			
			public const int layout_temp = 2131427523;
			
			public const int layout_temperatureList = 2131427635;
			
			public const int layout_temperatureOffsetLabels = 2131427609;
			
			public const int layout_thermostat = 2131427603;
			
			public const int layout_thermostatList = 2131427624;
			
			public const int layout_thermostatsList = 2131427738;
			
			public const int layout_timeInterval = 2131427590;
			
			public const int layout_timeIntervalLabels = 2131427593;
			
			public const int layout_transparency = 2131427784;
			
			public const int layout_upButtonsList = 2131427732;
			
			public const int layout_wind_night = 2131427727;
			
			public const int layout_windowsList = 2131427736;
			
			public const int left = 2131427390;
			
			public const int levelNoAction = 2131428060;
			
			public const int levelSetPosition = 2131428061;
			
			public const int light_scene_sequence = 2131428062;
			
			public const int line1 = 2131427777;
			
			public const int line3 = 2131427781;
			
			public const int linearLayoutDisconnected = 2131428063;
			
			public const int linearLayoutSignIn = 2131428064;
			
			public const int linkButtonMaster = 2131428065;
			
			public const int linkButtonSlave = 2131428066;
			
			public const int list = 2131428067;
			
			public const int listMode = 2131427349;
			
			public const int listView = 2131427451;
			
			public const int list_devices = 2131428068;
			
			public const int list_item = 2131427412;
			
			public const int ll_smart_rule_details = 2131428069;
			
			public const int logoImage = 2131427484;
			
			public const int logout = 2131427850;
			
			public const int masterList = 2131428070;
			
			public const int media_actions = 2131427775;
			
			public const int menu_bar = 2131428071;
			
			public const int menu_bar2 = 2131428072;
			
			public const int middle = 2131427361;
			
			public const int mini = 2131427394;
			
			public const int mode = 2131428073;
			
			public const int mode_row = 2131428074;
			
			public const int monitor = 2131427840;
			
			public const int monitor_close = 2131427841;
			
			public const int multiply = 2131427370;
			
			public const int name = 2131428075;
			
			public const int navigation = 2131428076;
			
			public const int navigation_allDevices = 2131427843;
			
			public const int navigation_allSmartRules = 2131427844;
			
			public const int navigation_dashboard = 2131427842;
			
			public const int navigation_drawer = 2131427465;
			
			public const int navigation_installation = 2131427845;
			
			public const int navigation_item_all = 2131428077;
			
			public const int navigation_item_dashboard = 2131428078;
			
			public const int navigation_item_rules = 2131428079;
			
			public const int navigation_item_settings = 2131428080;
			
			public const int navigation_item_sub_installations = 2131428081;
			
			public const int navigation_settings = 2131427847;
			
			public const int never = 2131427365;
			
			public const int nextButtonLayout = 2131428082;
			
			public const int none = 2131427354;
			
			public const int normal = 2131427350;
			
			public const int onDown = 2131427399;
			
			public const int onLongPress = 2131427400;
			
			public const int onMove = 2131427401;
			
			public const int panel_buttons = 2131428083;
			
			public const int panel_core_not_registered = 2131428084;
			
			public const int panel_progress = 2131428085;
			
			public const int panel_search = 2131428086;
			
			public const int parallax = 2131427379;
			
			public const int parentPanel = 2131427415;
			
			public const int phaseEditActions = 2131428087;
			
			public const int phaseEditBeep = 2131428088;
			
			public const int phaseEditDuration = 2131428089;
			
			public const int phaseEditInfo = 2131428090;
			
			public const int phaseEditMessage = 2131428091;
			
			public const int phaseEditName = 2131428092;
			
			public const int phaseEditNotify = 2131428093;
			
			public const int phaseEditNotifyMessageButton = 2131428094;
			
			public const int phaseEditSeekBar = 2131428095;
			
			public const int pin = 2131427380;
			
			public const int placeholderActions = 2131428096;
			
			public const int placeholderActionsFalse = 2131428097;
			
			public const int placeholderVariables = 2131428098;
			
			public const int progressBar = 2131427453;
			
			public const int progressBarFan = 2131428099;
			
			public const int progressBar_fanControl = 2131427538;
			
			public const int progressBrightness = 2131428100;
			
			public const int progressDuration = 2131428101;
			
			public const int progressTemp = 2131428102;
			
			public const int progress_circular = 2131427333;
			
			public const int progress_horizontal = 2131427334;
			
			public const int radio = 2131427428;
			
			public const int radioButton_modeFull = 2131427824;
			
			public const int radioButton_modeSimple = 2131427826;
			
			public const int radioButton_modeWeekend = 2131427825;
			
			public const int radioButton_zoomCondensed = 2131427821;
			
			public const int radioButton_zoomDetailed = 2131427823;
			
			public const int radioButton_zoomMedium = 2131427822;
			
			public const int radioKeepOn = 2131428103;
			
			public const int radioTransparencyLayout = 2131428104;
			
			public const int radioTurnOff = 2131428105;
			
			public const int radio_manualDontAllow = 2131427765;
			
			public const int radio_manualKeep = 2131427764;
			
			public const int radio_manualNextChange = 2131427763;
			
			public const int radio_manualTime = 2131427760;
			
			public const int rangeSeek = 2131428106;
			
			public const int rangeSeekBar_timeInterval = 2131427596;
			
			public const int refresh_layout = 2131427574;
			
			public const int registering = 2131427563;
			
			public const int registeringFailed = 2131427564;
			
			public const int relativeLayout1 = 2131427592;
			
			public const int relativeLayout_login = 2131427479;
			
			public const int right = 2131427391;
			
			public const int right_drawer = 2131427450;
			
			public const int rootElementCaption = 2131428107;
			
			public const int rootRadioElementLayout = 2131428108;
			
			public const int row_derivative = 2131428109;
			
			public const int row_integral = 2131428110;
			
			public const int row_proportional = 2131428111;
			
			public const int row_temperature = 2131428112;
			
			public const int rules = 2131428113;
			
			public const int screen = 2131427371;
			
			public const int scroll = 2131427378;
			
			public const int scrollView = 2131427420;
			
			public const int scrollViewFooter = 2131428114;
			
			public const int scrollable = 2131427396;
			
			public const int search = 2131428115;
			
			public const int search_badge = 2131427438;
			
			public const int search_bar = 2131427437;
			
			public const int search_button = 2131427439;
			
			public const int search_close_btn = 2131427444;
			
			public const int search_edit_frame = 2131427440;
			
			public const int search_go_btn = 2131427446;
			
			public const int search_mag_icon = 2131427441;
			
			public const int search_plate = 2131427442;
			
			public const int search_src_text = 2131427443;
			
			public const int search_voice_btn = 2131427447;
			
			public const int sectionHeader = 2131428116;
			
			public const int seek = 2131427551;
			
			public const int seekAngle = 2131427549;
			
			public const int seekBarBrightness = 2131428117;
			
			public const int seekBar_bri = 2131427517;
			
			public const int seekBar_changeFrequency = 2131427600;
			
			public const int seekBar_hysteresisControl = 2131427616;
			
			public const int seekBar_slope = 2131427504;
			
			public const int seekBar_temperatureOffsetControl = 2131427612;
			
			public const int seekBri = 2131427560;
			
			public const int seekChangeFrequency = 2131428118;
			
			public const int seekChangeFrequencyTime = 2131428119;
			
			public const int seekDuration = 2131428120;
			
			public const int seekHue = 2131427554;
			
			public const int seekHysteresisControl = 2131428121;
			
			public const int seekHysteresisValue = 2131428122;
			
			public const int seekLevel = 2131428123;
			
			public const int seekPosition = 2131427544;
			
			public const int seekSat = 2131427557;
			
			public const int seekSlope = 2131428124;
			
			public const int seekTemperatureOffsetControl = 2131428125;
			
			public const int seekTemperatureOffsetValue = 2131428126;
			
			public const int seek_delay = 2131427699;
			
			public const int seek_duration_max = 2131427656;
			
			public const int seek_duration_min = 2131427653;
			
			public const int seek_grace = 2131427659;
			
			public const int seek_grace_period = 2131428127;
			
			public const int seek_manualOverride = 2131427762;
			
			public const int seek_phaseDuration = 2131427798;
			
			public const int seek_range = 2131427705;
			
			public const int seekbar = 2131427792;
			
			public const int seekbarForSunriseAdjust = 2131428128;
			
			public const int seekbarForSunsetAdjust = 2131428129;
			
			public const int seekview_brightness = 2131427674;
			
			public const int seekview_delay = 2131427755;
			
			public const int seekview_derivative = 2131427622;
			
			public const int seekview_dewPoint = 2131427642;
			
			public const int seekview_duration = 2131427676;
			
			public const int seekview_floor = 2131427666;
			
			public const int seekview_hysteresis = 2131427661;
			
			public const int seekview_integral = 2131427621;
			
			public const int seekview_limit = 2131427639;
			
			public const int seekview_proportional = 2131427620;
			
			public const int seekview_ratio = 2131427640;
			
			public const int seekview_shift = 2131427638;
			
			public const int seekview_slope = 2131427637;
			
			public const int seekview_sunrise = 2131427749;
			
			public const int seekview_sunset = 2131427746;
			
			public const int seekview_temperature = 2131427684;
			
			public const int seekview_valveState = 2131427632;
			
			public const int seekview_windspeed = 2131427717;
			
			public const int select = 2131427404;
			
			public const int selectMode = 2131428130;
			
			public const int selectThermostat = 2131428131;
			
			public const int select_dialog_listview = 2131427448;
			
			public const int sensitivity = 2131428132;
			
			public const int sensitivity_info = 2131428133;
			
			public const int sensorHumValueImage = 2131428134;
			
			public const int sensorHumValueText = 2131428135;
			
			public const int sensorValueText = 2131428136;
			
			public const int sensor_info = 2131428137;
			
			public const int sensorsList = 2131428138;
			
			public const int separator1 = 2131427555;
			
			public const int separator2 = 2131427558;
			
			public const int serialnumber = 2131428139;
			
			public const int shortcut = 2131427427;
			
			public const int showCustom = 2131427355;
			
			public const int showHome = 2131427356;
			
			public const int showTitle = 2131427357;
			
			public const int slaveList = 2131428140;
			
			public const int slide_1 = 2131428141;
			
			public const int slide_2 = 2131428142;
			
			public const int slide_3 = 2131428143;
			
			public const int slide_4 = 2131428144;
			
			public const int slopeKeepAngle = 2131428145;
			
			public const int slopeNoAction = 2131428146;
			
			public const int slopeSetAngle = 2131428147;
			
			public const int smartRuleDetailEquithermicRegulation_addFormBtns = 2131428148;
			
			public const int smartRuleDetailEquithermicRegulation_addHumidityBtn = 2131428149;
			
			public const int smartRuleDetailEquithermicRegulation_addTemperatureBtn = 2131428150;
			
			public const int smartRuleDetailEquithermicRegulation_addThermostatBtn = 2131428151;
			
			public const int smartRuleDetailEquithermicRegulation_controllerForm = 2131428152;
			
			public const int smartRuleDetailEquithermicRegulation_controllerItemText = 2131428153;
			
			public const int smartRuleDetailEquithermicRegulation_dewPointSb = 2131428154;
			
			public const int smartRuleDetailEquithermicRegulation_humiditiesList = 2131428155;
			
			public const int smartRuleDetailEquithermicRegulation_limitSb = 2131428156;
			
			public const int smartRuleDetailEquithermicRegulation_modeForm = 2131428157;
			
			public const int smartRuleDetailEquithermicRegulation_modeText = 2131428158;
			
			public const int smartRuleDetailEquithermicRegulation_ratioSb = 2131428159;
			
			public const int smartRuleDetailEquithermicRegulation_shiftSb = 2131428160;
			
			public const int smartRuleDetailEquithermicRegulation_slopeSb = 2131428161;
			
			public const int smartRuleDetailEquithermicRegulation_temperaturesList = 2131428162;
			
			public const int smartRuleDetailEquithermicRegulation_thermostatsList = 2131428163;
			
			public const int smartRuleDetailFragment_blindsDownAfterSunset = 2131428164;
			
			public const int smartRuleDetailPresence_actionsBlindsAdd = 2131428165;
			
			public const int smartRuleDetailPresence_actionsLightsAdd = 2131428166;
			
			public const int smartRuleDetailPresence_blinds = 2131428167;
			
			public const int smartRuleDetailPresence_checkAway = 2131428168;
			
			public const int smartRuleDetailPresence_intensityValue = 2131428169;
			
			public const int smartRuleDetailPresence_lights = 2131428170;
			
			public const int smartRuleDetailPresence_range = 2131428171;
			
			public const int smartRuleDetailPresence_valueDo = 2131428172;
			
			public const int smartRuleDetailPresence_valueFrom = 2131428173;
			
			public const int smartRuleDetailSchedule_addDevice = 2131428174;
			
			public const int smartRuleDetailSchedule_devices = 2131428175;
			
			public const int smartRuleDetailSchedule_modeFull = 2131428176;
			
			public const int smartRuleDetailSchedule_modeSimple = 2131428177;
			
			public const int smartRuleDetailSchedule_modeWeekend = 2131428178;
			
			public const int smartRuleDetailSchedule_zoomCondensed = 2131428179;
			
			public const int smartRuleDetailSchedule_zoomDetailed = 2131428180;
			
			public const int smartRuleDetailSchedule_zoomMedium = 2131428181;
			
			public const int smartRuleOnePushButtonBlindControlShortPressDownOnBottomCheckbox = 2131428182;
			
			public const int smartRuleOnePushButtonBlindControlShortPressUpOnTopCheckbox = 2131428183;
			
			public const int smartRules_content = 2131427506;
			
			public const int smart_rule_dso = 2131427852;
			
			public const int smart_rule_dso1 = 2131427853;
			
			public const int smart_rule_dso2 = 2131427854;
			
			public const int smart_rule_dso3 = 2131427855;
			
			public const int smart_rule_dso4 = 2131427856;
			
			public const int smart_rule_dso5 = 2131427857;
			
			public const int smart_rule_dso6 = 2131427858;
			
			public const int smart_rule_dso7 = 2131427859;
			
			public const int smart_rule_day_entries = 2131428184;
			
			public const int smart_rule_day_labels = 2131428185;
			
			public const int smart_rule_device_status_notification_error = 2131428186;
			
			public const int smart_rule_device_status_notification_error_check = 2131428187;
			
			public const int smart_rule_device_status_notification_ok = 2131428188;
			
			public const int smart_rule_device_status_notification_ok_check = 2131428189;
			
			public const int smart_rule_dso_time = 2131428190;
			
			public const int smart_rule_hsv = 2131428191;
			
			public const int smart_rule_one_push_button_blind_add_blind = 2131428192;
			
			public const int smart_rule_one_push_button_blind_add_push_button = 2131428193;
			
			public const int smart_rule_one_push_button_blind_blind_ids = 2131428194;
			
			public const int smart_rule_one_push_button_blind_push_buttons_ids = 2131428195;
			
			public const int smartrule_dayEnd = 2131428196;
			
			public const int smartrule_dayNightCheck = 2131428197;
			
			public const int smartrule_dayStart = 2131428198;
			
			public const int smartrule_day_night = 2131428199;
			
			public const int smartrule_day_night_title = 2131428200;
			
			public const int smartrule_quiet_at_night = 2131428201;
			
			public const int smartrule_quiteAtNightCheck = 2131428202;
			
			public const int smartrule_quiteAtNightMax = 2131428203;
			
			public const int smartrule_quiteAtNightMin = 2131428204;
			
			public const int smartrule_quiteAtNightSeek = 2131428205;
			
			public const int smartrule_sun_event_info = 2131428206;
			
			public const int smartrule_sun_event_offsets = 2131428207;
			
			public const int smartrule_threshold_foreWarning = 2131428208;
			
			public const int smartrule_threshold_title = 2131428209;
			
			public const int smartrule_threshold_value_info = 2131428210;
			
			public const int smartrulegroup_txtthreshold = 2131428211;
			
			public const int snackbar_action = 2131427540;
			
			public const int snackbar_text = 2131427539;
			
			public const int split_action_bar = 2131427335;
			
			public const int src_atop = 2131427372;
			
			public const int src_in = 2131427373;
			
			public const int src_over = 2131427374;
			
			public const int start = 2131427392;
			
			public const int startBtn = 2131428212;
			
			public const int statusDeviceAdd = 2131428213;
			
			public const int statusDeviceIds = 2131428214;
			
			public const int status_bar_latest_event_content = 2131427774;
			
			public const int submit_area = 2131427445;
			
			public const int sunriseEvent = 2131428215;
			
			public const int sunsetEvent = 2131428216;
			
			public const int switchImage = 2131428217;
			
			public const int switchList = 2131428218;
			
			public const int switchTopImage = 2131428219;
			
			public const int switch_buttonCenter = 2131427499;
			
			public const int switch_buttonLeft = 2131427498;
			
			public const int switch_buttonRight = 2131427500;
			
			public const int tabMode = 2131427351;
			
			public const int tablayout = 2131427469;
			
			public const int temperature_offset_description = 2131428220;
			
			public const int text = 2131427562;
			
			public const int text2 = 2131427780;
			
			public const int textBri = 2131427559;
			
			public const int textBrightnessItem = 2131428221;
			
			public const int textBrightnessValue = 2131428222;
			
			public const int textDuration = 2131428223;
			
			public const int textFloorTemperature = 2131428224;
			
			public const int textFormula = 2131428225;
			
			public const int textGracePeriod = 2131428226;
			
			public const int textHue = 2131427553;
			
			public const int textHysteresis = 2131428227;
			
			public const int textInfo = 2131428228;
			
			public const int textLastState = 2131428229;
			
			public const int textLayoutDerivative = 2131428230;
			
			public const int textLayoutIntegral = 2131428231;
			
			public const int textLayoutProportional = 2131428232;
			
			public const int textMaxDuration = 2131428233;
			
			public const int textMessage = 2131428234;
			
			public const int textMinDuration = 2131428235;
			
			public const int textMonitorDesc = 2131427570;
			
			public const int textName = 2131428236;
			
			public const int textNotEnabledBelow = 2131428237;
			
			public const int textSat = 2131427556;
			
			public const int textSectionVariablesTitle = 2131428238;
			
			public const int textSpacerNoButtons = 2131427421;
			
			public const int textView1 = 2131427631;
			
			public const int textViewControllerItem = 2131428239;
			
			public const int textViewDesiredTemperature = 2131428240;
			
			public const int textViewDetailName = 2131428241;
			
			public const int textViewDetailZone = 2131428242;
			
			public const int textViewManualTimeout = 2131428243;
			
			public const int textViewMode = 2131428244;
			
			public const int textViewOperationMode = 2131428245;
			
			public const int textViewPercent = 2131428246;
			
			public const int textViewReadTemperature = 2131428247;
			
			public const int textViewSignUp = 2131428248;
			
			public const int textView_addBlinds = 2131427708;
			
			public const int textView_addLight = 2131427707;
			
			public const int textView_alarmMessage = 2131427348;
			
			public const int textView_coreLogin = 2131427454;
			
			public const int textView_coreSuccess = 2131427455;
			
			public const int textView_currentTemp = 2131427525;
			
			public const int textView_description = 2131427805;
			
			public const int textView_detail = 2131427508;
			
			public const int textView_detailName = 2131427342;
			
			public const int textView_detailZone = 2131427344;
			
			public const int textView_deviceName = 2131428249;
			
			public const int textView_deviceState = 2131428250;
			
			public const int textView_deviceValue = 2131428251;
			
			public const int textView_deviceZone = 2131428252;
			
			public const int textView_hue = 2131427516;
			
			public const int textView_humidity = 2131427528;
			
			public const int textView_intensity = 2131427711;
			
			public const int textView_introHeader = 2131427758;
			
			public const int textView_lastTrigger = 2131427495;
			
			public const int textView_linkedTo = 2131427804;
			
			public const int textView_manualTimeout = 2131427509;
			
			public const int textView_message = 2131427347;
			
			public const int textView_min = 2131427530;
			
			public const int textView_modified = 2131427768;
			
			public const int textView_name = 2131427338;
			
			public const int textView_operationMode = 2131427831;
			
			public const int textView_serailNumber = 2131427766;
			
			public const int textView_serial = 2131427513;
			
			public const int textView_serialNumber = 2131427767;
			
			public const int textView_sleepTime = 2131427704;
			
			public const int textView_sleepTimeTitle = 2131427703;
			
			public const int textView_state = 2131427341;
			
			public const int textView_temp = 2131427526;
			
			public const int textView_tempHumidity = 2131428253;
			
			public const int textView_time = 2131427811;
			
			public const int textView_type = 2131427512;
			
			public const int textView_value = 2131427340;
			
			public const int textView_value2 = 2131427838;
			
			public const int textView_variable = 2131427830;
			
			public const int textView_wakeupTime = 2131427702;
			
			public const int textView_wakeupTimeTitle = 2131427701;
			
			public const int textView_zone = 2131427339;
			
			public const int text_action = 2131427713;
			
			public const int text_actionsFalseTitle = 2131427650;
			
			public const int text_actionsTitle = 2131427649;
			
			public const int text_addBlind = 2131427589;
			
			public const int text_addBlinds = 2131427696;
			
			public const int text_addButton = 2131427692;
			
			public const int text_addDevice = 2131427577;
			
			public const int text_addDownButton = 2131427735;
			
			public const int text_addFloorSensor = 2131427664;
			
			public const int text_addHumidity = 2131427644;
			
			public const int text_addInput = 2131427670;
			
			public const int text_addMaster = 2131427687;
			
			public const int text_addNext = 2131427678;
			
			public const int text_addOutput = 2131427626;
			
			public const int text_addPrev = 2131427680;
			
			public const int text_addSensor = 2131427690;
			
			public const int text_addSlave = 2131427689;
			
			public const int text_addTemperature = 2131427636;
			
			public const int text_addThermostat = 2131427619;
			
			public const int text_addUpButton = 2131427733;
			
			public const int text_addWindow = 2131427737;
			
			public const int text_alarmPin = 2131427569;
			
			public const int text_alarmPinNew = 2131427567;
			
			public const int text_alarmPinNew2 = 2131427568;
			
			public const int text_alarmPinOld = 2131427566;
			
			public const int text_alarmStatusIcon = 2131427497;
			
			public const int text_armingTitle = 2131427578;
			
			public const int text_blindsListTitle = 2131427712;
			
			public const int text_blindsSlopeInfo = 2131427505;
			
			public const int text_brightnessItem = 2131427672;
			
			public const int text_brightnessValue = 2131427673;
			
			public const int text_caption = 2131427487;
			
			public const int text_changeFrequency = 2131427599;
			
			public const int text_controllerItem = 2131427646;
			
			public const int text_controller_item = 2131428254;
			
			public const int text_delay = 2131427698;
			
			public const int text_delayInfo = 2131427580;
			
			public const int text_description_temperatureOffset = 2131427608;
			
			public const int text_deviceInfo = 2131427685;
			
			public const int text_durationEnd = 2131427655;
			
			public const int text_durationInfo = 2131427761;
			
			public const int text_durationStart = 2131427652;
			
			public const int text_equation = 2131427648;
			
			public const int text_floorTemperature = 2131428255;
			
			public const int text_grace = 2131427658;
			
			public const int text_hueBriInfo = 2131427518;
			
			public const int text_hysteresisValue = 2131427615;
			
			public const int text_lightsTitle = 2131427675;
			
			public const int text_max = 2131427791;
			
			public const int text_min = 2131427790;
			
			public const int text_mode = 2131427606;
			
			public const int text_mode_info = 2131428256;
			
			public const int text_motionTitle = 2131427668;
			
			public const int text_operationMode = 2131427507;
			
			public const int text_outputVariablesTitle = 2131427660;
			
			public const int text_passcode = 2131427586;
			
			public const int text_phaseDuration = 2131427797;
			
			public const int text_phaseDurationTitle = 2131427796;
			
			public const int text_phaseInfo = 2131427795;
			
			public const int text_phaseName = 2131427793;
			
			public const int text_phaseNotificationMessage = 2131427803;
			
			public const int text_phaseNotificationsTitle = 2131427800;
			
			public const int text_propertiesTitle = 2131427667;
			
			public const int text_range = 2131427610;
			
			public const int text_rangeMax = 2131427595;
			
			public const int text_rangeMin = 2131427594;
			
			public const int text_range_max = 2131427726;
			
			public const int text_range_min = 2131427725;
			
			public const int text_sectionHeader = 2131427787;
			
			public const int text_securityTitle = 2131427582;
			
			public const int text_selectThermostat = 2131427602;
			
			public const int text_sensitivity = 2131427720;
			
			public const int text_sensitivityTitle = 2131427718;
			
			public const int text_sensorTitle = 2131427714;
			
			public const int text_sequenceActionsTitle = 2131427681;
			
			public const int text_setBrightness = 2131427671;
			
			public const int text_setController = 2131427645;
			
			public const int text_setTargetDevice = 2131427633;
			
			public const int text_setTemperature = 2131427682;
			
			public const int text_state = 2131427520;
			
			public const int text_state2 = 2131427522;
			
			public const int text_sunEventInfo = 2131427723;
			
			public const int text_sunriseActionsTitle = 2131427750;
			
			public const int text_sunriseInfo = 2131427748;
			
			public const int text_sunsetActionsTitle = 2131427747;
			
			public const int text_sunsetInfo = 2131427745;
			
			public const int text_targetDevice = 2131427634;
			
			public const int text_targetDeviceTitle = 2131427751;
			
			public const int text_temperature = 2131428257;
			
			public const int text_temperatureItem = 2131427683;
			
			public const int text_temperatureOffsetValue = 2131427611;
			
			public const int text_temperatureValue = 2131427665;
			
			public const int text_temperature_value = 2131428258;
			
			public const int text_thresholdValueTitle = 2131427716;
			
			public const int text_title = 2131427789;
			
			public const int text_title_blindsList = 2131427587;
			
			public const int text_title_changeFrequency = 2131427598;
			
			public const int text_title_hysteresisControl = 2131427613;
			
			public const int text_title_mode = 2131427604;
			
			public const int text_title_thermostat = 2131427601;
			
			public const int text_title_timeInterval = 2131427591;
			
			public const int text_try_again = 2131428259;
			
			public const int text_value = 2131427785;
			
			public const int text_variablesTitle = 2131427647;
			
			public const int thermoStatList = 2131428260;
			
			public const int thermostatList = 2131428261;
			
			public const int thermostatsList = 2131428262;
			
			public const int threshold_value_info = 2131428263;
			
			public const int time = 2131427778;
			
			public const int title = 2131427414;
			
			public const int title_template = 2131427417;
			
			public const int tml_smart_rule_menu = 2131428264;
			
			public const int toolbar = 2131427468;
			
			public const int toolbar_actionbar = 2131428265;
			
			public const int top = 2131427393;
			
			public const int topPanel = 2131427416;
			
			public const int try_again_progress = 2131428266;
			
			public const int txtProgress = 2131428267;
			
			public const int txtTargetDevice = 2131428268;
			
			public const int txtTargetDeviceTitle = 2131428269;
			
			public const int txtTriggerDelayDesc = 2131428270;
			
			public const int txtTriggerLengthDesc = 2131428271;
			
			public const int txt_SmartRule_DetailInfo = 2131428272;
			
			public const int txt_SmartRule_DetailInfoStatusOff = 2131428273;
			
			public const int txt_SmartRule_DetailInfoStatusOn = 2131428274;
			
			public const int txt_SmartRule_DetailInfoStatusUninstall = 2131428275;
			
			public const int txt_alarm_message = 2131428276;
			
			public const int txt_message = 2131428277;
			
			public const int txt_smart_rule_detail_linked_device = 2131428278;
			
			public const int up = 2131427336;
			
			public const int up_buttons_list = 2131428279;
			
			public const int useLogo = 2131427358;
			
			public const int user_mode_settings = 2131428280;
			
			public const int username = 2131427770;
			
			public const int vHue = 2131428281;
			
			public const int value_operationMode = 2131428282;
			
			public const int valveSeekBar = 2131428283;
			
			public const int valve_state_layout = 2131428284;
			
			public const int variable_title = 2131428285;
			
			public const int variable_value = 2131428286;
			
			public const int viewBrightness = 2131428287;
			
			public const int view_controller = 2131428288;
			
			public const int view_introDivider = 2131427473;
			
			public const int view_offset_helper = 2131427337;
			
			public const int view_pager = 2131428289;
			
			public const int weekday_from_label = 2131428290;
			
			public const int weekday_to_label = 2131428291;
			
			public const int widgetBlindsIcon = 2131428292;
			
			public const int widgetImage = 2131428293;
			
			public const int widgetLayout1 = 2131428294;
			
			public const int widgetLayout2 = 2131428295;
			
			public const int widgetMask = 2131428296;
			
			public const int widgetMax = 2131428297;
			
			public const int widgetState = 2131428298;
			
			public const int widgetValue = 2131428299;
			
			public const int widget_detail = 2131428300;
			
			public const int wind_night_check = 2131427728;
			
			public const int wind_seek_range = 2131427731;
			
			public const int wind_text_range_max = 2131427730;
			
			public const int wind_text_range_min = 2131427729;
			
			public const int windowsList = 2131428301;
			
			public const int withText = 2131427366;
			
			public const int wrap_content = 2131427369;
			
			public const int zone = 2131428302;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131296257;
			
			public const int abc_config_activityShortDur = 2131296258;
			
			public const int abc_max_action_buttons = 2131296256;
			
			public const int cancel_button_image_alpha = 2131296259;
			
			public const int detail_deviceSettings_Blinds_propertyDownTime_input = 2131296265;
			
			public const int detail_deviceSettings_Blinds_propertySlopeTime_input = 2131296266;
			
			public const int detail_deviceSettings_Blinds_propertyStartCompensationTime_input = 2131296267;
			
			public const int detail_deviceSettings_Blinds_propertyUpTime_input = 2131296264;
			
			public const int detail_deviceSettings_Dimmer_propertyChannel_input = 2131296275;
			
			public const int detail_deviceSettings_Dimmer_propertyMaxPercent_input = 2131296274;
			
			public const int detail_deviceSettings_Dimmer_propertyMinPercent_input = 2131296273;
			
			public const int detail_deviceSettings_HueBulb_propertyBlueChannel_input = 2131296278;
			
			public const int detail_deviceSettings_HueBulb_propertyGreenChannel_input = 2131296277;
			
			public const int detail_deviceSettings_HueBulb_propertyRedChannel_input = 2131296276;
			
			public const int detail_deviceSettings_Slide_propertyDownTime_input = 2131296263;
			
			public const int detail_deviceSettings_Slide_propertyUpTime_input = 2131296262;
			
			public const int detail_deviceSettings_TemperatureSensor_propertyHumidityCalibration_input = 2131296269;
			
			public const int detail_deviceSettings_TemperatureSensor_propertyTemperatureCalibration_input = 2131296268;
			
			public const int detail_deviceSettings_Thermostat_propertyMaxTemperature_input = 2131296271;
			
			public const int detail_deviceSettings_Thermostat_propertyMinTemperature_input = 2131296270;
			
			public const int detail_deviceSettings_Thermostat_propertyTemperatureVariance_input = 2131296272;
			
			public const int snackbar_text_max_lines = 2131296261;
			
			public const int status_bar_notification_info_maxnum = 2131296260;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
	}
}
#pragma warning restore 1591
