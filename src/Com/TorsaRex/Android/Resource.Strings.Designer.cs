#pragma warning disable 1591

namespace Com.TorsaRex.Android {
	
	
	public partial class Resource {
		
		public partial class String {
			
			// aapt resource value: 0x7f05034c
			public const int ActionLimitFloorTemperatureLabel = 2131034956;
			
			// aapt resource value: 0x7f05034d
			public const int AddToDashboard = 2131034957;
			
			// aapt resource value: 0x7f05034e
			public const int AdminModeLongClickInfo = 2131034958;
			
			// aapt resource value: 0x7f05034f
			public const int AffectedBySmartRulesTitle = 2131034959;
			
			// aapt resource value: 0x7f050350
			public const int AlarmPasscode_CodeIncorrect = 2131034960;
			
			// aapt resource value: 0x7f050351
			public const int AlarmPasscode_Mismatch = 2131034961;
			
			// aapt resource value: 0x7f050352
			public const int AlarmPhase_DefaultDescription = 2131034962;
			
			// aapt resource value: 0x7f050353
			public const int AlarmPhase_NewName_Format = 2131034963;
			
			// aapt resource value: 0x7f050354
			public const int AlarmStartDelay_Title = 2131034964;
			
			// aapt resource value: 0x7f050355
			public const int AssignedSmartRulesTitle = 2131034965;
			
			// aapt resource value: 0x7f050356
			public const int ButtonChange = 2131034966;
			
			// aapt resource value: 0x7f050357
			public const int ButtonClose = 2131034967;
			
			// aapt resource value: 0x7f050358
			public const int ButtonRemove = 2131034968;
			
			// aapt resource value: 0x7f050359
			public const int Cancel = 2131034969;
			
			// aapt resource value: 0x7f05035a
			public const int Celsius = 2131034970;
			
			// aapt resource value: 0x7f05035b
			public const int Delete = 2131034971;
			
			// aapt resource value: 0x7f05035c
			public const int DeleteDeviceBody = 2131034972;
			
			// aapt resource value: 0x7f05035d
			public const int DeleteDeviceTitle = 2131034973;
			
			// aapt resource value: 0x7f05035e
			public const int DeleteSensorBody = 2131034974;
			
			// aapt resource value: 0x7f05035f
			public const int DeleteSensorTitle = 2131034975;
			
			// aapt resource value: 0x7f050360
			public const int DeviceSettingsMenuDevice = 2131034976;
			
			// aapt resource value: 0x7f050361
			public const int DeviceSettingsMenuGeneral = 2131034977;
			
			// aapt resource value: 0x7f050362
			public const int DeviceWasAddedToDashboard = 2131034978;
			
			// aapt resource value: 0x7f050363
			public const int DeviceWasRemovedFromDashboard = 2131034979;
			
			// aapt resource value: 0x7f050364
			public const int DialogTitleRename = 2131034980;
			
			// aapt resource value: 0x7f050365
			public const int Dialog_Discard = 2131034981;
			
			// aapt resource value: 0x7f050366
			public const int Dialog_Save = 2131034982;
			
			// aapt resource value: 0x7f050367
			public const int Edit = 2131034983;
			
			// aapt resource value: 0x7f050368
			public const int FloorTemperature = 2131034984;
			
			// aapt resource value: 0x7f050369
			public const int FloorTemperatureGeneric = 2131034985;
			
			// aapt resource value: 0x7f05036a
			public const int Format_C_degree = 2131034986;
			
			// aapt resource value: 0x7f05036b
			public const int Format_Temperature = 2131034987;
			
			// aapt resource value: 0x7f05036c
			public const int ManualOverrideTitle = 2131034988;
			
			// aapt resource value: 0x7f05036d
			public const int Max_Pulse_Width = 2131034989;
			
			// aapt resource value: 0x7f05036e
			public const int No = 2131034990;
			
			// aapt resource value: 0x7f05036f
			public const int NoStartDelay = 2131034991;
			
			// aapt resource value: 0x7f050370
			public const int No_Sensor = 2131034992;
			
			// aapt resource value: 0x7f050371
			public const int OK = 2131034993;
			
			// aapt resource value: 0x7f050372
			public const int Ok = 2131034994;
			
			// aapt resource value: 0x7f050373
			public const int Remove = 2131034995;
			
			// aapt resource value: 0x7f050374
			public const int RemoveFromDashboard = 2131034996;
			
			// aapt resource value: 0x7f050375
			public const int SelectSmartRule = 2131034997;
			
			// aapt resource value: 0x7f050376
			public const int ServerError = 2131034998;
			
			// aapt resource value: 0x7f050377
			public const int SmartRuleAffectingDevice = 2131034999;
			
			// aapt resource value: 0x7f050378
			public const int SmartRuleAssignedToDevice = 2131035000;
			
			// aapt resource value: 0x7f050379
			public const int SmartRuleAssignedToDeviceMulti = 2131035001;
			
			// aapt resource value: 0x7f05037a
			public const int SmartRuleDetailTimerDelayInfo = 2131035002;
			
			// aapt resource value: 0x7f05037b
			public const int SmartRuleDetailTimerDurationInfo = 2131035003;
			
			// aapt resource value: 0x7f05037c
			public const int SmartRuleDetailTimertTargetTitle = 2131035004;
			
			// aapt resource value: 0x7f05037d
			public const int SmartRuleDetail_SimulationIntensity = 2131035005;
			
			// aapt resource value: 0x7f05037e
			public const int SmartRule_ActionError_NoProperties = 2131035006;
			
			// aapt resource value: 0x7f05037f
			public const int SmartRule_Description_AlarmState = 2131035007;
			
			// aapt resource value: 0x7f050380
			public const int SmartRule_Description_HysteresisAwayMode = 2131035008;
			
			// aapt resource value: 0x7f050381
			public const int SmartRule_Description_HysteresisController = 2131035009;
			
			// aapt resource value: 0x7f050382
			public const int SmartRule_Description_HysteresisDiff = 2131035010;
			
			// aapt resource value: 0x7f050383
			public const int SmartRule_Description_NotEnabledBelow = 2131035011;
			
			// aapt resource value: 0x7f050384
			public const int SmartRule_Detail_Formula_Dlg = 2131035012;
			
			// aapt resource value: 0x7f050385
			public const int SmartRule_Detail_Selector_DlgNew = 2131035013;
			
			// aapt resource value: 0x7f050386
			public const int SmartRule_Detail_Variables = 2131035014;
			
			// aapt resource value: 0x7f050387
			public const int SmartRule_Header_AlarmStateArmed = 2131035015;
			
			// aapt resource value: 0x7f050388
			public const int SmartRule_Header_AlarmStateDisarmed = 2131035016;
			
			// aapt resource value: 0x7f050389
			public const int SmartRule_Header_HysteresisController = 2131035017;
			
			// aapt resource value: 0x7f05038a
			public const int SmartRule_Header_HysteresisMode = 2131035018;
			
			// aapt resource value: 0x7f05038b
			public const int SmartRule_SchedulerClearWarning = 2131035019;
			
			// aapt resource value: 0x7f05038c
			public const int SmartRule_Temperature_Away_Info = 2131035020;
			
			// aapt resource value: 0x7f05038d
			public const int SmartRule_VariableDelete_Dlg_Text = 2131035021;
			
			// aapt resource value: 0x7f05038e
			public const int SmartRule_VariableDelete_Dlg_Title = 2131035022;
			
			// aapt resource value: 0x7f05038f
			public const int SmartRules_Monday = 2131035023;
			
			// aapt resource value: 0x7f050390
			public const int SmartRules_OffAction = 2131035024;
			
			// aapt resource value: 0x7f050391
			public const int SmartRules_OnAction = 2131035025;
			
			// aapt resource value: 0x7f050392
			public const int SmartRules_Saturday = 2131035026;
			
			// aapt resource value: 0x7f050393
			public const int SmartRules_ToggleAction = 2131035027;
			
			// aapt resource value: 0x7f050394
			public const int SmartRules_UsedInputDevices = 2131035028;
			
			// aapt resource value: 0x7f050395
			public const int SmartRules_Weekend = 2131035029;
			
			// aapt resource value: 0x7f050396
			public const int SmartRules_Workdays = 2131035030;
			
			// aapt resource value: 0x7f050397
			public const int StorageConflict = 2131035031;
			
			// aapt resource value: 0x7f050398
			public const int TempPID_ChaneController = 2131035032;
			
			// aapt resource value: 0x7f050399
			public const int TempPID_ChaneController_Title = 2131035033;
			
			// aapt resource value: 0x7f05039a
			public const int TempPID_Derivative = 2131035034;
			
			// aapt resource value: 0x7f05039b
			public const int TempPID_Integfral = 2131035035;
			
			// aapt resource value: 0x7f05039c
			public const int TempPID_MaxTemperature = 2131035036;
			
			// aapt resource value: 0x7f05039d
			public const int TempPID_Proportional = 2131035037;
			
			// aapt resource value: 0x7f05039e
			public const int Temperature = 2131035038;
			
			// aapt resource value: 0x7f05039f
			public const int TemperatureCurrentValue = 2131035039;
			
			// aapt resource value: 0x7f0503a0
			public const int TemperatureInfo = 2131035040;
			
			// aapt resource value: 0x7f0503a1
			public const int TemperatureModeTitle = 2131035041;
			
			// aapt resource value: 0x7f0503a2
			public const int TemperatureValueString = 2131035042;
			
			// aapt resource value: 0x7f0503a3
			public const int TextCancel = 2131035043;
			
			// aapt resource value: 0x7f0503a4
			public const int TextOk = 2131035044;
			
			// aapt resource value: 0x7f0503a5
			public const int TextRemove = 2131035045;
			
			// aapt resource value: 0x7f0503a6
			public const int TorsaRexBusModuleConfigActivity_AO_Section = 2131035046;
			
			// aapt resource value: 0x7f0503a7
			public const int TorsaRexBusModuleConfigActivity_BlindText = 2131035047;
			
			// aapt resource value: 0x7f0503a8
			public const int TorsaRexBusModuleConfigActivity_DI_Section = 2131035048;
			
			// aapt resource value: 0x7f0503a9
			public const int TorsaRexBusModuleConfigActivity_DO_Section = 2131035049;
			
			// aapt resource value: 0x7f0503aa
			public const int TorsaRexBusModuleConfigActivity_Input_Button = 2131035050;
			
			// aapt resource value: 0x7f0503ab
			public const int TorsaRexBusModuleConfigActivity_Input_Contact = 2131035051;
			
			// aapt resource value: 0x7f0503ac
			public const int TorsaRexBusModuleConfigActivity_Input_Counter = 2131035052;
			
			// aapt resource value: 0x7f0503ad
			public const int TorsaRexBusModuleConfigActivity_Output_NotConfigured = 2131035053;
			
			// aapt resource value: 0x7f0503ae
			public const int TorsaRexBusModuleConfigActivity_Output_Switch = 2131035054;
			
			// aapt resource value: 0x7f0503af
			public const int TorsaRexBusModuleConfigActivity_Output_Used = 2131035055;
			
			// aapt resource value: 0x7f0503b0
			public const int TorsaRexBusModuleConfigActivity_RequestFailed = 2131035056;
			
			// aapt resource value: 0x7f0503b1
			public const int TorsaRexBusModuleConfigActivity_SaveBeforeClosing = 2131035057;
			
			// aapt resource value: 0x7f0503b2
			public const int TorsaRexBusModuleConfigActivity_TerminalDn = 2131035058;
			
			// aapt resource value: 0x7f0503b3
			public const int TorsaRexBusModuleConfigActivity_TerminalUp = 2131035059;
			
			// aapt resource value: 0x7f0503b4
			public const int TorsaRexBusModuleConfigActivity_UpdateConflict = 2131035060;
			
			// aapt resource value: 0x7f060000
			public const int abc_action_bar_home_description = 2131034112;
			
			// aapt resource value: 0x7f06000d
			public const int abc_action_bar_home_description_format = 2131034125;
			
			// aapt resource value: 0x7f06000e
			public const int abc_action_bar_home_subtitle_description_format = 2131034126;
			
			// aapt resource value: 0x7f060001
			public const int abc_action_bar_up_description = 2131034113;
			
			// aapt resource value: 0x7f060002
			public const int abc_action_menu_overflow_description = 2131034114;
			
			// aapt resource value: 0x7f060003
			public const int abc_action_mode_done = 2131034115;
			
			// aapt resource value: 0x7f060004
			public const int abc_activity_chooser_view_see_all = 2131034116;
			
			// aapt resource value: 0x7f060005
			public const int abc_activitychooserview_choose_application = 2131034117;
			
			// aapt resource value: 0x7f06000f
			public const int abc_search_hint = 2131034127;
			
			// aapt resource value: 0x7f060006
			public const int abc_searchview_description_clear = 2131034118;
			
			// aapt resource value: 0x7f060007
			public const int abc_searchview_description_query = 2131034119;
			
			// aapt resource value: 0x7f060008
			public const int abc_searchview_description_search = 2131034120;
			
			// aapt resource value: 0x7f060009
			public const int abc_searchview_description_submit = 2131034121;
			
			// aapt resource value: 0x7f06000a
			public const int abc_searchview_description_voice = 2131034122;
			
			// aapt resource value: 0x7f06000b
			public const int abc_shareactionprovider_share_with = 2131034123;
			
			// aapt resource value: 0x7f06000c
			public const int abc_shareactionprovider_share_with_application = 2131034124;
			
			// aapt resource value: 0x7f060010
			public const int abc_toolbar_collapse_description = 2131034128;
			
			// aapt resource value: 0x7f0503b5
			public const int action_dialog_head_device = 2131035061;
			
			// aapt resource value: 0x7f0600b2
			public const int adddevice_alarm = 2131034290;
			
			// aapt resource value: 0x7f0600b6
			public const int adddevice_analogout = 2131034294;
			
			// aapt resource value: 0x7f0600b1
			public const int adddevice_devicedialog_title = 2131034289;
			
			// aapt resource value: 0x7f0600b9
			public const int adddevice_dmxlight = 2131034297;
			
			// aapt resource value: 0x7f0600ba
			public const int adddevice_dmxrgblight = 2131034298;
			
			// aapt resource value: 0x7f0600b3
			public const int adddevice_lightscene = 2131034291;
			
			// aapt resource value: 0x7f0600b8
			public const int adddevice_pushbutton = 2131034296;
			
			// aapt resource value: 0x7f0600b5
			public const int adddevice_rgblight = 2131034293;
			
			// aapt resource value: 0x7f0600b7
			public const int adddevice_simplealarm = 2131034295;
			
			// aapt resource value: 0x7f0600bb
			public const int adddevice_switch = 2131034299;
			
			// aapt resource value: 0x7f0600b4
			public const int adddevice_thermostat = 2131034292;
			
			// aapt resource value: 0x7f050348
			public const int alarm_state_idle = 2131034952;
			
			// aapt resource value: 0x7f050349
			public const int alarm_state_arming = 2131034953;
			
			// aapt resource value: 0x7f05034a
			public const int alarm_state_armed = 2131034954;
			
			// aapt resource value: 0x7f05034b
			public const int alarm_state_active = 2131034955;
			
			// aapt resource value: 0x7f0503b6
			public const int alarm_details_zone_ok = 2131035062;
			
			// aapt resource value: 0x7f0503b7
			public const int alarm_dialog_pincode_error = 2131035063;
			
			// aapt resource value: 0x7f0503b8
			public const int alarm_ok = 2131035064;
			
			// aapt resource value: 0x7f0503b9
			public const int alarm_phase_info = 2131035065;
			
			// aapt resource value: 0x7f0503ba
			public const int alarm_phase_info_dialog_message = 2131035066;
			
			// aapt resource value: 0x7f0503bb
			public const int alarm_phase_info_dialog_title = 2131035067;
			
			// aapt resource value: 0x7f0503bc
			public const int alarm_phase_info_hint = 2131035068;
			
			// aapt resource value: 0x7f0503bd
			public const int alarm_phase_notify_message = 2131035069;
			
			// aapt resource value: 0x7f0503be
			public const int alarm_phase_notify_message_dialog_message = 2131035070;
			
			// aapt resource value: 0x7f0503bf
			public const int alarm_phase_notify_message_dialog_title = 2131035071;
			
			// aapt resource value: 0x7f0503c0
			public const int alarm_phase_notify_message_hint = 2131035072;
			
			// aapt resource value: 0x7f0600b0
			public const int alldevices_addedToDashboard = 2131034288;
			
			// aapt resource value: 0x7f0600c3
			public const int alldevices_allZones = 2131034307;
			
			// aapt resource value: 0x7f0600bf
			public const int alldevices_monitor = 2131034303;
			
			// aapt resource value: 0x7f0600c0
			public const int alldevices_monitor_close = 2131034304;
			
			// aapt resource value: 0x7f0600c1
			public const int alldevices_monitor_desc = 2131034305;
			
			// aapt resource value: 0x7f0600c2
			public const int alldevices_noZone = 2131034306;
			
			// aapt resource value: 0x7f0600bd
			public const int alldevices_removedFromDashboard = 2131034301;
			
			// aapt resource value: 0x7f0600be
			public const int alldevices_search = 2131034302;
			
			// aapt resource value: 0x7f060023
			public const int app_name = 2131034147;
			
			// aapt resource value: 0x7f060012
			public const int appbar_scrolling_view_behavior = 2131034130;
			
			// aapt resource value: 0x7f0503c1
			public const int blind_details_slope_angle = 2131035073;
			
			// aapt resource value: 0x7f0503c2
			public const int blinds_info_formatter_1 = 2131035074;
			
			// aapt resource value: 0x7f0503c3
			public const int blinds_info_formatter_2 = 2131035075;
			
			// aapt resource value: 0x7f0602f5
			public const int bus_module_analog_outputs = 2131034869;
			
			// aapt resource value: 0x7f0602fa
			public const int bus_module_blind = 2131034874;
			
			// aapt resource value: 0x7f0602fd
			public const int bus_module_config_done = 2131034877;
			
			// aapt resource value: 0x7f0602f6
			public const int bus_module_configured = 2131034870;
			
			// aapt resource value: 0x7f0602fc
			public const int bus_module_down = 2131034876;
			
			// aapt resource value: 0x7f0602f9
			public const int bus_module_impulse_computer = 2131034873;
			
			// aapt resource value: 0x7f0602f3
			public const int bus_module_inputs = 2131034867;
			
			// aapt resource value: 0x7f0602f7
			public const int bus_module_not_configured = 2131034871;
			
			// aapt resource value: 0x7f0602f4
			public const int bus_module_outputs = 2131034868;
			
			// aapt resource value: 0x7f0602f8
			public const int bus_module_reed_contact = 2131034872;
			
			// aapt resource value: 0x7f0602fb
			public const int bus_module_up = 2131034875;
			
			// aapt resource value: 0x7f0503c4
			public const int button_cancel = 2131035076;
			
			// aapt resource value: 0x7f0503c5
			public const int button_no = 2131035077;
			
			// aapt resource value: 0x7f0503c6
			public const int button_ok = 2131035078;
			
			// aapt resource value: 0x7f0503c7
			public const int cancel = 2131035079;
			
			// aapt resource value: 0x7f0503c8
			public const int common_cancel = 2131035080;
			
			// aapt resource value: 0x7f0503c9
			public const int common_degree_celsius = 2131035081;
			
			// aapt resource value: 0x7f0503ca
			public const int common_delete = 2131035082;
			
			// aapt resource value: 0x7f0503cb
			public const int common_keep = 2131035083;
			
			// aapt resource value: 0x7f0503cc
			public const int common_warning = 2131035084;
			
			// aapt resource value: 0x7f0503cd
			public const int confirm = 2131035085;
			
			// aapt resource value: 0x7f060347
			public const int contact_support = 2131034951;
			
			// aapt resource value: 0x7f0503ce
			public const int controls_shiftLabel = 2131035086;
			
			// aapt resource value: 0x7f0503cf
			public const int controls_slopeLabel = 2131035087;
			
			// aapt resource value: 0x7f060324
			public const int core_description = 2131034916;
			
			// aapt resource value: 0x7f060326
			public const int core_description2 = 2131034918;
			
			// aapt resource value: 0x7f060325
			public const int core_instruction_power_warning = 2131034917;
			
			// aapt resource value: 0x7f0503d0
			public const int core_not_working = 2131035088;
			
			// aapt resource value: 0x7f06032a
			public const int core_searching_detected = 2131034922;
			
			// aapt resource value: 0x7f060328
			public const int core_searching_header = 2131034920;
			
			// aapt resource value: 0x7f060329
			public const int core_searching_login = 2131034921;
			
			// aapt resource value: 0x7f060327
			public const int core_send_link_email = 2131034919;
			
			// aapt resource value: 0x7f060313
			public const int create_account_allField_requered = 2131034899;
			
			// aapt resource value: 0x7f060312
			public const int create_account_continue = 2131034898;
			
			// aapt resource value: 0x7f0503d1
			public const int create_account_error_fillall = 2131035089;
			
			// aapt resource value: 0x7f0503d2
			public const int create_account_error_passwordnomatch = 2131035090;
			
			// aapt resource value: 0x7f0503d3
			public const int create_account_error_userexists = 2131035091;
			
			// aapt resource value: 0x7f060316
			public const int create_account_exists = 2131034902;
			
			// aapt resource value: 0x7f06030b
			public const int create_account_header = 2131034891;
			
			// aapt resource value: 0x7f06030e
			public const int create_account_login = 2131034894;
			
			// aapt resource value: 0x7f06030f
			public const int create_account_login_hint = 2131034895;
			
			// aapt resource value: 0x7f06030c
			public const int create_account_name = 2131034892;
			
			// aapt resource value: 0x7f06030d
			public const int create_account_name_hint = 2131034893;
			
			// aapt resource value: 0x7f060310
			public const int create_account_password = 2131034896;
			
			// aapt resource value: 0x7f060311
			public const int create_account_password_comfirm = 2131034897;
			
			// aapt resource value: 0x7f060314
			public const int create_account_password_minLen = 2131034900;
			
			// aapt resource value: 0x7f060315
			public const int create_account_password_notMatch = 2131034901;
			
			// aapt resource value: 0x7f06031c
			public const int create_installation_create = 2131034908;
			
			// aapt resource value: 0x7f060346
			public const int create_installation_description = 2131034950;
			
			// aapt resource value: 0x7f060321
			public const int create_installation_empty_name = 2131034913;
			
			// aapt resource value: 0x7f060323
			public const int create_installation_exists = 2131034915;
			
			// aapt resource value: 0x7f060317
			public const int create_installation_header = 2131034903;
			
			// aapt resource value: 0x7f060322
			public const int create_installation_invalid_token = 2131034914;
			
			// aapt resource value: 0x7f060318
			public const int create_installation_name = 2131034904;
			
			// aapt resource value: 0x7f060319
			public const int create_installation_name_hint = 2131034905;
			
			// aapt resource value: 0x7f0503d4
			public const int create_installation_separator = 2131035092;
			
			// aapt resource value: 0x7f06031a
			public const int create_installation_token = 2131034906;
			
			// aapt resource value: 0x7f06031d
			public const int create_installation_token_dash = 2131034909;
			
			// aapt resource value: 0x7f06031b
			public const int create_installation_token_hint = 2131034907;
			
			// aapt resource value: 0x7f060096
			public const int dashboard = 2131034262;
			
			// aapt resource value: 0x7f0503d5
			public const int dashboardDeviceAdded = 2131035093;
			
			// aapt resource value: 0x7f0503d6
			public const int dashboardDeviceRemoved = 2131035094;
			
			// aapt resource value: 0x7f06009d
			public const int dashboard_addDevice = 2131034269;
			
			// aapt resource value: 0x7f0600ab
			public const int dashboard_adminMode = 2131034283;
			
			// aapt resource value: 0x7f0600ad
			public const int dashboard_adminModeEnabled = 2131034285;
			
			// aapt resource value: 0x7f0600ae
			public const int dashboard_adminModeMsg = 2131034286;
			
			// aapt resource value: 0x7f0600af
			public const int dashboard_adminModePwd = 2131034287;
			
			// aapt resource value: 0x7f0600ac
			public const int dashboard_adminMode_info = 2131034284;
			
			// aapt resource value: 0x7f06009a
			public const int dashboard_allDevices = 2131034266;
			
			// aapt resource value: 0x7f0503d7
			public const int dashboard_allDevices_lastActivity = 2131035095;
			
			// aapt resource value: 0x7f06009b
			public const int dashboard_allSmartRules = 2131034267;
			
			// aapt resource value: 0x7f0600a2
			public const int dashboard_deviceAlarm = 2131034274;
			
			// aapt resource value: 0x7f0600a1
			public const int dashboard_deviceAnalogOutput = 2131034273;
			
			// aapt resource value: 0x7f0600a5
			public const int dashboard_deviceDmxLight = 2131034277;
			
			// aapt resource value: 0x7f0600a6
			public const int dashboard_deviceDmxRgbLight = 2131034278;
			
			// aapt resource value: 0x7f06009e
			public const int dashboard_deviceLightScene = 2131034270;
			
			// aapt resource value: 0x7f0600a4
			public const int dashboard_devicePushButton = 2131034276;
			
			// aapt resource value: 0x7f0600a0
			public const int dashboard_deviceRGBLight = 2131034272;
			
			// aapt resource value: 0x7f0600a3
			public const int dashboard_deviceSimpleAlarm = 2131034275;
			
			// aapt resource value: 0x7f0600a7
			public const int dashboard_deviceSwitch = 2131034279;
			
			// aapt resource value: 0x7f06009f
			public const int dashboard_deviceThermostat = 2131034271;
			
			// aapt resource value: 0x7f060098
			public const int dashboard_installMode = 2131034264;
			
			// aapt resource value: 0x7f060099
			public const int dashboard_installMode_info = 2131034265;
			
			// aapt resource value: 0x7f060097
			public const int dashboard_installation = 2131034263;
			
			// aapt resource value: 0x7f06009c
			public const int dashboard_logout = 2131034268;
			
			// aapt resource value: 0x7f06030a
			public const int dashboard_product_tour = 2131034890;
			
			// aapt resource value: 0x7f0600a9
			public const int dashboard_registeringDevice = 2131034281;
			
			// aapt resource value: 0x7f0600aa
			public const int dashboard_registeringDeviceFailed = 2131034282;
			
			// aapt resource value: 0x7f0600a8
			public const int dashboard_userMode = 2131034280;
			
			// aapt resource value: 0x7f0503d8
			public const int deleteSmartRuleButton = 2131035096;
			
			// aapt resource value: 0x7f0503d9
			public const int delete_single_device_prompt = 2131035097;
			
			// aapt resource value: 0x7f0503da
			public const int derivative = 2131035098;
			
			// aapt resource value: 0x7f0600d9
			public const int detail_affectedBy = 2131034329;
			
			// aapt resource value: 0x7f0600db
			public const int detail_affectsDevice = 2131034331;
			
			// aapt resource value: 0x7f0600d6
			public const int detail_alarm_arm = 2131034326;
			
			// aapt resource value: 0x7f0600d7
			public const int detail_alarm_disarm = 2131034327;
			
			// aapt resource value: 0x7f0600d4
			public const int detail_blinds_slope = 2131034324;
			
			// aapt resource value: 0x7f0600d5
			public const int detail_blinds_slope_info = 2131034325;
			
			// aapt resource value: 0x7f06033f
			public const int detail_brightness = 2131034943;
			
			// aapt resource value: 0x7f0600d3
			public const int detail_button_start = 2131034323;
			
			// aapt resource value: 0x7f060341
			public const int detail_co2 = 2131034945;
			
			// aapt resource value: 0x7f0600fa
			public const int detail_deviceSettings_Blinds_categoryAngleTiming = 2131034362;
			
			// aapt resource value: 0x7f0600f9
			public const int detail_deviceSettings_Blinds_categoryTiming = 2131034361;
			
			// aapt resource value: 0x7f0600fc
			public const int detail_deviceSettings_Blinds_propertyDownTime = 2131034364;
			
			// aapt resource value: 0x7f0600fd
			public const int detail_deviceSettings_Blinds_propertySlopeTime = 2131034365;
			
			// aapt resource value: 0x7f0600ff
			public const int detail_deviceSettings_Blinds_propertySlopeTime_desc = 2131034367;
			
			// aapt resource value: 0x7f0600fe
			public const int detail_deviceSettings_Blinds_propertySlopeTime_value = 2131034366;
			
			// aapt resource value: 0x7f060100
			public const int detail_deviceSettings_Blinds_propertyStartCompensationTime = 2131034368;
			
			// aapt resource value: 0x7f060102
			public const int detail_deviceSettings_Blinds_propertyStartCompensationTime_desc = 2131034370;
			
			// aapt resource value: 0x7f060101
			public const int detail_deviceSettings_Blinds_propertyStartCompensationTime_value = 2131034369;
			
			// aapt resource value: 0x7f0600fb
			public const int detail_deviceSettings_Blinds_propertyUpTime = 2131034363;
			
			// aapt resource value: 0x7f0600e8
			public const int detail_deviceSettings_Device = 2131034344;
			
			// aapt resource value: 0x7f06011f
			public const int detail_deviceSettings_Dimmer_propertyChannel = 2131034399;
			
			// aapt resource value: 0x7f06011e
			public const int detail_deviceSettings_Dimmer_propertyMaxPercent = 2131034398;
			
			// aapt resource value: 0x7f06011d
			public const int detail_deviceSettings_Dimmer_propertyMinPercent = 2131034397;
			
			// aapt resource value: 0x7f060119
			public const int detail_deviceSettings_Dimmer_propertyRelay01 = 2131034393;
			
			// aapt resource value: 0x7f060019
			public const int detail_deviceSettings_Dimmer_propertyRelay01_devices = 2131034137;
			
			// aapt resource value: 0x7f06011a
			public const int detail_deviceSettings_Dimmer_propertyRelay02 = 2131034394;
			
			// aapt resource value: 0x7f06001a
			public const int detail_deviceSettings_Dimmer_propertyRelay02_devices = 2131034138;
			
			// aapt resource value: 0x7f06011b
			public const int detail_deviceSettings_Dimmer_propertyRelay03 = 2131034395;
			
			// aapt resource value: 0x7f06001b
			public const int detail_deviceSettings_Dimmer_propertyRelay03_devices = 2131034139;
			
			// aapt resource value: 0x7f06011c
			public const int detail_deviceSettings_Dimmer_propertyRelay04 = 2131034396;
			
			// aapt resource value: 0x7f06001c
			public const int detail_deviceSettings_Dimmer_propertyRelay04_devices = 2131034140;
			
			// aapt resource value: 0x7f0600e9
			public const int detail_deviceSettings_General = 2131034345;
			
			// aapt resource value: 0x7f0600ec
			public const int detail_deviceSettings_General_categoryAppearance = 2131034348;
			
			// aapt resource value: 0x7f0600ea
			public const int detail_deviceSettings_General_categoryDeviceType = 2131034346;
			
			// aapt resource value: 0x7f0600ee
			public const int detail_deviceSettings_General_propertyLogValues = 2131034350;
			
			// aapt resource value: 0x7f060020
			public const int detail_deviceSettings_General_propertyLogValues_input = 2131034144;
			
			// aapt resource value: 0x7f0600eb
			public const int detail_deviceSettings_General_propertyModel = 2131034347;
			
			// aapt resource value: 0x7f0600ed
			public const int detail_deviceSettings_General_propertyVisibility = 2131034349;
			
			// aapt resource value: 0x7f060115
			public const int detail_deviceSettings_HueBulb_propertyBDimmer = 2131034389;
			
			// aapt resource value: 0x7f06001f
			public const int detail_deviceSettings_HueBulb_propertyBDimmer_devices = 2131034143;
			
			// aapt resource value: 0x7f060118
			public const int detail_deviceSettings_HueBulb_propertyBlueChannel = 2131034392;
			
			// aapt resource value: 0x7f060114
			public const int detail_deviceSettings_HueBulb_propertyGDimmer = 2131034388;
			
			// aapt resource value: 0x7f06001e
			public const int detail_deviceSettings_HueBulb_propertyGDimmer_devices = 2131034142;
			
			// aapt resource value: 0x7f060117
			public const int detail_deviceSettings_HueBulb_propertyGreenChannel = 2131034391;
			
			// aapt resource value: 0x7f060113
			public const int detail_deviceSettings_HueBulb_propertyRDimmer = 2131034387;
			
			// aapt resource value: 0x7f06001d
			public const int detail_deviceSettings_HueBulb_propertyRDimmer_devices = 2131034141;
			
			// aapt resource value: 0x7f060116
			public const int detail_deviceSettings_HueBulb_propertyRedChannel = 2131034390;
			
			// aapt resource value: 0x7f0600f6
			public const int detail_deviceSettings_Slide_categoryTiming = 2131034358;
			
			// aapt resource value: 0x7f0600f8
			public const int detail_deviceSettings_Slide_propertyDownTime = 2131034360;
			
			// aapt resource value: 0x7f0600f7
			public const int detail_deviceSettings_Slide_propertyUpTime = 2131034359;
			
			// aapt resource value: 0x7f0600f5
			public const int detail_deviceSettings_Switch_propertyNegateState = 2131034357;
			
			// aapt resource value: 0x7f060021
			public const int detail_deviceSettings_Switch_propertyNegateState_input = 2131034145;
			
			// aapt resource value: 0x7f060103
			public const int detail_deviceSettings_TemperatureSensor_categoryCalibration = 2131034371;
			
			// aapt resource value: 0x7f060106
			public const int detail_deviceSettings_TemperatureSensor_propertyHumidityCalibration = 2131034374;
			
			// aapt resource value: 0x7f060107
			public const int detail_deviceSettings_TemperatureSensor_propertyHumidityCalibration_value = 2131034375;
			
			// aapt resource value: 0x7f060104
			public const int detail_deviceSettings_TemperatureSensor_propertyTemperatureCalibration = 2131034372;
			
			// aapt resource value: 0x7f060105
			public const int detail_deviceSettings_TemperatureSensor_propertyTemperatureCalibration_value = 2131034373;
			
			// aapt resource value: 0x7f06010d
			public const int detail_deviceSettings_Thermostat_propertyCoolingSwitch = 2131034381;
			
			// aapt resource value: 0x7f060017
			public const int detail_deviceSettings_Thermostat_propertyCoolingSwitch_devices = 2131034135;
			
			// aapt resource value: 0x7f060109
			public const int detail_deviceSettings_Thermostat_propertyFloorTemperature = 2131034377;
			
			// aapt resource value: 0x7f060015
			public const int detail_deviceSettings_Thermostat_propertyFloorTemperature_devices = 2131034133;
			
			// aapt resource value: 0x7f06010c
			public const int detail_deviceSettings_Thermostat_propertyHeatingSwitch = 2131034380;
			
			// aapt resource value: 0x7f060016
			public const int detail_deviceSettings_Thermostat_propertyHeatingSwitch_devices = 2131034134;
			
			// aapt resource value: 0x7f060111
			public const int detail_deviceSettings_Thermostat_propertyMaxTemperature = 2131034385;
			
			// aapt resource value: 0x7f060112
			public const int detail_deviceSettings_Thermostat_propertyMaxTemperature_value = 2131034386;
			
			// aapt resource value: 0x7f06010f
			public const int detail_deviceSettings_Thermostat_propertyMinTemperature = 2131034383;
			
			// aapt resource value: 0x7f060110
			public const int detail_deviceSettings_Thermostat_propertyMinTemperature_value = 2131034384;
			
			// aapt resource value: 0x7f06010e
			public const int detail_deviceSettings_Thermostat_propertyModeSensor = 2131034382;
			
			// aapt resource value: 0x7f060018
			public const int detail_deviceSettings_Thermostat_propertyModeSensor_devices = 2131034136;
			
			// aapt resource value: 0x7f06010a
			public const int detail_deviceSettings_Thermostat_propertyTemperatureMode = 2131034378;
			
			// aapt resource value: 0x7f060108
			public const int detail_deviceSettings_Thermostat_propertyTemperatureSensor = 2131034376;
			
			// aapt resource value: 0x7f060014
			public const int detail_deviceSettings_Thermostat_propertyTemperatureSensor_devices = 2131034132;
			
			// aapt resource value: 0x7f06010b
			public const int detail_deviceSettings_Thermostat_propertyWakeOnRadio = 2131034379;
			
			// aapt resource value: 0x7f060022
			public const int detail_deviceSettings_Thermostat_propertyWakeOnRadio_input = 2131034146;
			
			// aapt resource value: 0x7f0600f4
			public const int detail_deviceSettings_categoryOther = 2131034356;
			
			// aapt resource value: 0x7f0503db
			public const int detail_deviceSettings_deviceInterface = 2131035099;
			
			// aapt resource value: 0x7f0503dc
			public const int detail_deviceSettings_deviceSerialNumber = 2131035100;
			
			// aapt resource value: 0x7f0600f3
			public const int detail_deviceSettings_false = 2131034355;
			
			// aapt resource value: 0x7f0503dd
			public const int detail_deviceSettings_general = 2131035101;
			
			// aapt resource value: 0x7f0600f1
			public const int detail_deviceSettings_serial = 2131034353;
			
			// aapt resource value: 0x7f0600f2
			public const int detail_deviceSettings_true = 2131034354;
			
			// aapt resource value: 0x7f0600f0
			public const int detail_deviceSettings_type = 2131034352;
			
			// aapt resource value: 0x7f0600ef
			public const int detail_deviceSettings_update_success = 2131034351;
			
			// aapt resource value: 0x7f0600d1
			public const int detail_hue_intensity = 2131034321;
			
			// aapt resource value: 0x7f0600d2
			public const int detail_hue_intensity_info = 2131034322;
			
			// aapt resource value: 0x7f060340
			public const int detail_humidity = 2131034944;
			
			// aapt resource value: 0x7f0600c4
			public const int detail_manualTimeoutUntil = 2131034308;
			
			// aapt resource value: 0x7f0600c5
			public const int detail_manualTimeoutUntilNextChange = 2131034309;
			
			// aapt resource value: 0x7f0600c6
			public const int detail_manualTooOften = 2131034310;
			
			// aapt resource value: 0x7f060343
			public const int detail_motion_last_changed = 2131034947;
			
			// aapt resource value: 0x7f060342
			public const int detail_rain = 2131034946;
			
			// aapt resource value: 0x7f0600d8
			public const int detail_smartRules = 2131034328;
			
			// aapt resource value: 0x7f0600dd
			public const int detail_smartRules_add = 2131034333;
			
			// aapt resource value: 0x7f0600e5
			public const int detail_smartRules_addToDashboard = 2131034341;
			
			// aapt resource value: 0x7f0600e7
			public const int detail_smartRules_advancedSettings = 2131034343;
			
			// aapt resource value: 0x7f0600de
			public const int detail_smartRules_manualOverride = 2131034334;
			
			// aapt resource value: 0x7f0600e3
			public const int detail_smartRules_manualOverride_disabled = 2131034339;
			
			// aapt resource value: 0x7f0600e2
			public const int detail_smartRules_manualOverride_forever = 2131034338;
			
			// aapt resource value: 0x7f0600df
			public const int detail_smartRules_manualOverride_info = 2131034335;
			
			// aapt resource value: 0x7f0600e1
			public const int detail_smartRules_manualOverride_nextChange = 2131034337;
			
			// aapt resource value: 0x7f0600e0
			public const int detail_smartRules_manualOverride_time = 2131034336;
			
			// aapt resource value: 0x7f0600e6
			public const int detail_smartRules_removeFromDashboard = 2131034342;
			
			// aapt resource value: 0x7f0600e4
			public const int detail_smartRules_rename = 2131034340;
			
			// aapt resource value: 0x7f0600c8
			public const int detail_switch_off = 2131034312;
			
			// aapt resource value: 0x7f0600ca
			public const int detail_switch_off_AwayMode = 2131034314;
			
			// aapt resource value: 0x7f0600c7
			public const int detail_switch_on = 2131034311;
			
			// aapt resource value: 0x7f0600c9
			public const int detail_switch_on_AwayMode = 2131034313;
			
			// aapt resource value: 0x7f06033d
			public const int detail_temperature = 2131034941;
			
			// aapt resource value: 0x7f0600cb
			public const int detail_thermostat_actual = 2131034315;
			
			// aapt resource value: 0x7f0600ce
			public const int detail_thermostat_fanAuto = 2131034318;
			
			// aapt resource value: 0x7f0600cd
			public const int detail_thermostat_fanOff = 2131034317;
			
			// aapt resource value: 0x7f0600cc
			public const int detail_thermostat_humidity = 2131034316;
			
			// aapt resource value: 0x7f0600d0
			public const int detail_thermostat_max = 2131034320;
			
			// aapt resource value: 0x7f0600cf
			public const int detail_thermostat_min = 2131034319;
			
			// aapt resource value: 0x7f0600dc
			public const int detail_triggeredByAffectsDevice = 2131034332;
			
			// aapt resource value: 0x7f0600da
			public const int detail_triggeredByDevice = 2131034330;
			
			// aapt resource value: 0x7f06033e
			public const int detail_windspeed = 2131034942;
			
			// aapt resource value: 0x7f06012d
			public const int device_comm_error = 2131034413;
			
			// aapt resource value: 0x7f0600bc
			public const int device_list_activity_title = 2131034300;
			
			// aapt resource value: 0x7f060044
			public const int device_mode_Automatic = 2131034180;
			
			// aapt resource value: 0x7f060043
			public const int device_mode_Cooling = 2131034179;
			
			// aapt resource value: 0x7f060042
			public const int device_mode_Heating = 2131034178;
			
			// aapt resource value: 0x7f060041
			public const int device_mode_Sensor = 2131034177;
			
			// aapt resource value: 0x7f0503de
			public const int device_noZone = 2131035102;
			
			// aapt resource value: 0x7f060045
			public const int device_not_found = 2131034181;
			
			// aapt resource value: 0x7f06003d
			public const int device_temperatueMode_OnlyAirTemperature = 2131034173;
			
			// aapt resource value: 0x7f060040
			public const int device_temperatueMode_OnlyFloorTemperature = 2131034176;
			
			// aapt resource value: 0x7f06003e
			public const int device_temperatueMode_PreferAirTemperature = 2131034174;
			
			// aapt resource value: 0x7f06003f
			public const int device_temperatueMode_PreferFloorTemperature = 2131034175;
			
			// aapt resource value: 0x7f06005c
			public const int device_variable_activedevicescount = 2131034204;
			
			// aapt resource value: 0x7f06005a
			public const int device_variable_alarmmode = 2131034202;
			
			// aapt resource value: 0x7f06005b
			public const int device_variable_alarmstate = 2131034203;
			
			// aapt resource value: 0x7f060049
			public const int device_variable_brightness = 2131034185;
			
			// aapt resource value: 0x7f06005f
			public const int device_variable_cloudiness = 2131034207;
			
			// aapt resource value: 0x7f0503df
			public const int device_variable_co2 = 2131035103;
			
			// aapt resource value: 0x7f060059
			public const int device_variable_color = 2131034201;
			
			// aapt resource value: 0x7f060057
			public const int device_variable_desiredtemperature = 2131034199;
			
			// aapt resource value: 0x7f0503e0
			public const int device_variable_dialog_title = 2131035104;
			
			// aapt resource value: 0x7f06004b
			public const int device_variable_floodstate = 2131034187;
			
			// aapt resource value: 0x7f060060
			public const int device_variable_forecasttargettime = 2131034208;
			
			// aapt resource value: 0x7f0503e1
			public const int device_variable_format_activedevicescount = 2131035105;
			
			// aapt resource value: 0x7f060083
			public const int device_variable_format_alarmmode_away = 2131034243;
			
			// aapt resource value: 0x7f060082
			public const int device_variable_format_alarmmode_home = 2131034242;
			
			// aapt resource value: 0x7f060084
			public const int device_variable_format_alarmmode_night = 2131034244;
			
			// aapt resource value: 0x7f060088
			public const int device_variable_format_alarmstate_active = 2131034248;
			
			// aapt resource value: 0x7f060087
			public const int device_variable_format_alarmstate_armed = 2131034247;
			
			// aapt resource value: 0x7f060086
			public const int device_variable_format_alarmstate_arming = 2131034246;
			
			// aapt resource value: 0x7f060085
			public const int device_variable_format_alarmstate_disarmed = 2131034245;
			
			// aapt resource value: 0x7f06006b
			public const int device_variable_format_brightness = 2131034219;
			
			// aapt resource value: 0x7f06008e
			public const int device_variable_format_cloudiness = 2131034254;
			
			// aapt resource value: 0x7f06008a
			public const int device_variable_format_co2 = 2131034250;
			
			// aapt resource value: 0x7f060081
			public const int device_variable_format_color = 2131034241;
			
			// aapt resource value: 0x7f06007f
			public const int device_variable_format_desiredtemperature = 2131034239;
			
			// aapt resource value: 0x7f060070
			public const int device_variable_format_floodstate_critical = 2131034224;
			
			// aapt resource value: 0x7f06006f
			public const int device_variable_format_floodstate_detected = 2131034223;
			
			// aapt resource value: 0x7f06006e
			public const int device_variable_format_floodstate_noflood = 2131034222;
			
			// aapt resource value: 0x7f06008f
			public const int device_variable_format_forecasttargettime = 2131034255;
			
			// aapt resource value: 0x7f060093
			public const int device_variable_format_heldstate_false = 2131034259;
			
			// aapt resource value: 0x7f060092
			public const int device_variable_format_heldstate_true = 2131034258;
			
			// aapt resource value: 0x7f060094
			public const int device_variable_format_huedegrees = 2131034260;
			
			// aapt resource value: 0x7f060075
			public const int device_variable_format_humidity = 2131034229;
			
			// aapt resource value: 0x7f06006a
			public const int device_variable_format_ismotion_false = 2131034218;
			
			// aapt resource value: 0x7f060069
			public const int device_variable_format_ismotion_true = 2131034217;
			
			// aapt resource value: 0x7f06006d
			public const int device_variable_format_isopen_false = 2131034221;
			
			// aapt resource value: 0x7f06006c
			public const int device_variable_format_isopen_true = 2131034220;
			
			// aapt resource value: 0x7f060077
			public const int device_variable_format_israining_false = 2131034231;
			
			// aapt resource value: 0x7f060076
			public const int device_variable_format_israining_true = 2131034230;
			
			// aapt resource value: 0x7f060072
			public const int device_variable_format_issmoke_false = 2131034226;
			
			// aapt resource value: 0x7f060071
			public const int device_variable_format_issmoke_true = 2131034225;
			
			// aapt resource value: 0x7f060068
			public const int device_variable_format_istilted_false = 2131034216;
			
			// aapt resource value: 0x7f060067
			public const int device_variable_format_istilted_true = 2131034215;
			
			// aapt resource value: 0x7f06007e
			public const int device_variable_format_level = 2131034238;
			
			// aapt resource value: 0x7f06008b
			public const int device_variable_format_noise = 2131034251;
			
			// aapt resource value: 0x7f060089
			public const int device_variable_format_pressure = 2131034249;
			
			// aapt resource value: 0x7f060078
			public const int device_variable_format_raincounter = 2131034232;
			
			// aapt resource value: 0x7f060095
			public const int device_variable_format_saturation = 2131034261;
			
			// aapt resource value: 0x7f060080
			public const int device_variable_format_slopelevel = 2131034240;
			
			// aapt resource value: 0x7f060090
			public const int device_variable_format_snowcounter = 2131034256;
			
			// aapt resource value: 0x7f06007d
			public const int device_variable_format_state_false = 2131034237;
			
			// aapt resource value: 0x7f06007c
			public const int device_variable_format_state_true = 2131034236;
			
			// aapt resource value: 0x7f06007b
			public const int device_variable_format_sunshineduration = 2131034235;
			
			// aapt resource value: 0x7f060073
			public const int device_variable_format_temperature = 2131034227;
			
			// aapt resource value: 0x7f060091
			public const int device_variable_format_valvestate = 2131034257;
			
			// aapt resource value: 0x7f06008c
			public const int device_variable_format_weathercondition = 2131034252;
			
			// aapt resource value: 0x7f060079
			public const int device_variable_format_winddirection = 2131034233;
			
			// aapt resource value: 0x7f06007a
			public const int device_variable_format_winddirectionrange = 2131034234;
			
			// aapt resource value: 0x7f06008d
			public const int device_variable_format_windgust = 2131034253;
			
			// aapt resource value: 0x7f060074
			public const int device_variable_format_windspeed = 2131034228;
			
			// aapt resource value: 0x7f060064
			public const int device_variable_heldstate = 2131034212;
			
			// aapt resource value: 0x7f060065
			public const int device_variable_huedegrees = 2131034213;
			
			// aapt resource value: 0x7f06004f
			public const int device_variable_humidity = 2131034191;
			
			// aapt resource value: 0x7f060048
			public const int device_variable_ismotion = 2131034184;
			
			// aapt resource value: 0x7f06004a
			public const int device_variable_isopen = 2131034186;
			
			// aapt resource value: 0x7f060050
			public const int device_variable_israining = 2131034192;
			
			// aapt resource value: 0x7f06004c
			public const int device_variable_issmoke = 2131034188;
			
			// aapt resource value: 0x7f060047
			public const int device_variable_istilted = 2131034183;
			
			// aapt resource value: 0x7f060056
			public const int device_variable_level = 2131034198;
			
			// aapt resource value: 0x7f060046
			public const int device_variable_missing = 2131034182;
			
			// aapt resource value: 0x7f0503e2
			public const int device_variable_noise = 2131035106;
			
			// aapt resource value: 0x7f060061
			public const int device_variable_pressure = 2131034209;
			
			// aapt resource value: 0x7f060051
			public const int device_variable_raincounter = 2131034193;
			
			// aapt resource value: 0x7f060066
			public const int device_variable_saturation = 2131034214;
			
			// aapt resource value: 0x7f060058
			public const int device_variable_slopelevel = 2131034200;
			
			// aapt resource value: 0x7f060062
			public const int device_variable_snowcounter = 2131034210;
			
			// aapt resource value: 0x7f060055
			public const int device_variable_state = 2131034197;
			
			// aapt resource value: 0x7f060054
			public const int device_variable_sunshineduration = 2131034196;
			
			// aapt resource value: 0x7f06004d
			public const int device_variable_temperature = 2131034189;
			
			// aapt resource value: 0x7f060063
			public const int device_variable_valvestate = 2131034211;
			
			// aapt resource value: 0x7f06005d
			public const int device_variable_weathercondition = 2131034205;
			
			// aapt resource value: 0x7f060052
			public const int device_variable_winddirection = 2131034194;
			
			// aapt resource value: 0x7f060053
			public const int device_variable_winddirectionrange = 2131034195;
			
			// aapt resource value: 0x7f06005e
			public const int device_variable_windgust = 2131034206;
			
			// aapt resource value: 0x7f06004e
			public const int device_variable_windspeed = 2131034190;
			
			// aapt resource value: 0x7f06003a
			public const int device_visibility_AdminOnly = 2131034170;
			
			// aapt resource value: 0x7f06003c
			public const int device_visibility_DashboardDefault = 2131034172;
			
			// aapt resource value: 0x7f06003b
			public const int device_visibility_Standard = 2131034171;
			
			// aapt resource value: 0x7f0503e3
			public const int deviceconfig_deleted_property = 2131035107;
			
			// aapt resource value: 0x7f0503e4
			public const int deviceconfig_no_device_selected = 2131035108;
			
			// aapt resource value: 0x7f0503e5
			public const int dialogRetry = 2131035109;
			
			// aapt resource value: 0x7f0503e6
			public const int dialog_cancel_caption = 2131035110;
			
			// aapt resource value: 0x7f0503e7
			public const int dialog_create_button_positive = 2131035111;
			
			// aapt resource value: 0x7f0503e8
			public const int dialog_ok_caption = 2131035112;
			
			// aapt resource value: 0x7f0503e9
			public const int dimmer_info_formatter = 2131035113;
			
			// aapt resource value: 0x7f0503ea
			public const int dlg_cancel = 2131035114;
			
			// aapt resource value: 0x7f0503eb
			public const int dnd_dialog_message = 2131035115;
			
			// aapt resource value: 0x7f0503ec
			public const int dnd_dialog_title = 2131035116;
			
			// aapt resource value: 0x7f0503ed
			public const int edit_name = 2131035117;
			
			// aapt resource value: 0x7f060122
			public const int error_api_409 = 2131034402;
			
			// aapt resource value: 0x7f060121
			public const int error_internet_connection = 2131034401;
			
			// aapt resource value: 0x7f060320
			public const int finish = 2131034912;
			
			// aapt resource value: 0x7f0503ee
			public const int formula_device_no_props = 2131035118;
			
			// aapt resource value: 0x7f0503ef
			public const int formula_dialog_title = 2131035119;
			
			// aapt resource value: 0x7f0503f0
			public const int formula_variable_remove = 2131035120;
			
			// aapt resource value: 0x7f0503f1
			public const int formula_variable_title = 2131035121;
			
			// aapt resource value: 0x7f060013
			public const int ga_trackingId = 2131034131;
			
			// aapt resource value: 0x7f060028
			public const int general_back = 2131034152;
			
			// aapt resource value: 0x7f060025
			public const int general_cancel = 2131034149;
			
			// aapt resource value: 0x7f0503f2
			public const int general_continue = 2131035122;
			
			// aapt resource value: 0x7f06018d
			public const int general_dismiss = 2131034509;
			
			// aapt resource value: 0x7f060026
			public const int general_done = 2131034150;
			
			// aapt resource value: 0x7f060027
			public const int general_menu = 2131034151;
			
			// aapt resource value: 0x7f060024
			public const int general_ok = 2131034148;
			
			// aapt resource value: 0x7f060029
			public const int general_save = 2131034153;
			
			// aapt resource value: 0x7f0503f3
			public const int heating_seek_param_format = 2131035123;
			
			// aapt resource value: 0x7f0503f4
			public const int hue_info_formatter_1 = 2131035124;
			
			// aapt resource value: 0x7f0503f5
			public const int hue_info_formatter_2 = 2131035125;
			
			// aapt resource value: 0x7f0503f6
			public const int hvac_status_title = 2131035126;
			
			// aapt resource value: 0x7f0503f7
			public const int input_variables = 2131035127;
			
			// aapt resource value: 0x7f0503f8
			public const int installMode_addToDashboardMessage = 2131035128;
			
			// aapt resource value: 0x7f0503f9
			public const int installMode_addToDashboardTitle = 2131035129;
			
			// aapt resource value: 0x7f0503fa
			public const int installMode_blocked = 2131035130;
			
			// aapt resource value: 0x7f0503fb
			public const int installMode_deviceRename = 2131035131;
			
			// aapt resource value: 0x7f060031
			public const int installMode_title = 2131034161;
			
			// aapt resource value: 0x7f060034
			public const int installmode_addToDashboard_desc = 2131034164;
			
			// aapt resource value: 0x7f060033
			public const int installmode_addToDashboard_title = 2131034163;
			
			// aapt resource value: 0x7f060032
			public const int installmode_refresh = 2131034162;
			
			// aapt resource value: 0x7f0503fc
			public const int integral = 2131035132;
			
			// aapt resource value: 0x7f060307
			public const int intro_button = 2131034887;
			
			// aapt resource value: 0x7f060300
			public const int intro_description_1 = 2131034880;
			
			// aapt resource value: 0x7f060302
			public const int intro_description_2 = 2131034882;
			
			// aapt resource value: 0x7f060304
			public const int intro_description_3 = 2131034884;
			
			// aapt resource value: 0x7f060306
			public const int intro_description_4 = 2131034886;
			
			// aapt resource value: 0x7f0602ff
			public const int intro_header_1 = 2131034879;
			
			// aapt resource value: 0x7f060301
			public const int intro_header_2 = 2131034881;
			
			// aapt resource value: 0x7f060303
			public const int intro_header_3 = 2131034883;
			
			// aapt resource value: 0x7f060305
			public const int intro_header_4 = 2131034885;
			
			// aapt resource value: 0x7f0503fd
			public const int key_value = 2131035133;
			
			// aapt resource value: 0x7f0503fe
			public const int lifecycle = 2131035134;
			
			// aapt resource value: 0x7f0503ff
			public const int login = 2131035135;
			
			// aapt resource value: 0x7f06002a
			public const int login_button = 2131034154;
			
			// aapt resource value: 0x7f06002d
			public const int login_copyright = 2131034157;
			
			// aapt resource value: 0x7f060309
			public const int login_create_account = 2131034889;
			
			// aapt resource value: 0x7f06002e
			public const int login_disconnected = 2131034158;
			
			// aapt resource value: 0x7f06002c
			public const int login_editPswHint = 2131034156;
			
			// aapt resource value: 0x7f06002b
			public const int login_editUserNameHint = 2131034155;
			
			// aapt resource value: 0x7f060308
			public const int login_header = 2131034888;
			
			// aapt resource value: 0x7f06002f
			public const int login_tryAgain = 2131034159;
			
			// aapt resource value: 0x7f050400
			public const int main_hub_offline = 2131035136;
			
			// aapt resource value: 0x7f050401
			public const int manual_change_waiting = 2131035137;
			
			// aapt resource value: 0x7f06012b
			public const int message_coreDown = 2131034411;
			
			// aapt resource value: 0x7f050402
			public const int message_core_offline = 2131035138;
			
			// aapt resource value: 0x7f050403
			public const int misc_off = 2131035139;
			
			// aapt resource value: 0x7f050404
			public const int mode_cooling = 2131035140;
			
			// aapt resource value: 0x7f050405
			public const int mode_heating = 2131035141;
			
			// aapt resource value: 0x7f060030
			public const int new_device_title = 2131034160;
			
			// aapt resource value: 0x7f06031e
			public const int next = 2131034910;
			
			// aapt resource value: 0x7f06012c
			public const int notification_coreDownDesc = 2131034412;
			
			// aapt resource value: 0x7f050406
			public const int ok = 2131035142;
			
			// aapt resource value: 0x7f050407
			public const int oldSmartRuleDoneButton = 2131035143;
			
			// aapt resource value: 0x7f060345
			public const int old_message = 2131034949;
			
			// aapt resource value: 0x7f060344
			public const int old_title = 2131034948;
			
			// aapt resource value: 0x7f050408
			public const int option_OK = 2131035144;
			
			// aapt resource value: 0x7f050409
			public const int percent = 2131035145;
			
			// aapt resource value: 0x7f05040a
			public const int proportional = 2131035146;
			
			// aapt resource value: 0x7f05040b
			public const int pulse_width = 2131035147;
			
			// aapt resource value: 0x7f05040c
			public const int push_action = 2131035148;
			
			// aapt resource value: 0x7f05040d
			public const int push_action_bottom = 2131035149;
			
			// aapt resource value: 0x7f05040e
			public const int push_and_hold_action = 2131035150;
			
			// aapt resource value: 0x7f05040f
			public const int remove = 2131035151;
			
			// aapt resource value: 0x7f050410
			public const int remove_action = 2131035152;
			
			// aapt resource value: 0x7f050411
			public const int rename = 2131035153;
			
			// aapt resource value: 0x7f050412
			public const int save = 2131035154;
			
			// aapt resource value: 0x7f0602fe
			public const int saveChanges = 2131034878;
			
			// aapt resource value: 0x7f050413
			public const int saveSmartRulesErrorMessage = 2131035155;
			
			// aapt resource value: 0x7f050414
			public const int saveSmartRulesErrorTitle = 2131035156;
			
			// aapt resource value: 0x7f06032e
			public const int sendlink_contentHtml = 2131034926;
			
			// aapt resource value: 0x7f06032d
			public const int sendlink_contentText = 2131034925;
			
			// aapt resource value: 0x7f06032b
			public const int sendlink_pickAction = 2131034923;
			
			// aapt resource value: 0x7f06032c
			public const int sendlink_subject = 2131034924;
			
			// aapt resource value: 0x7f050415
			public const int sensitivity = 2131035157;
			
			// aapt resource value: 0x7f050416
			public const int sensorBrightness = 2131035158;
			
			// aapt resource value: 0x7f050417
			public const int sensorCo2 = 2131035159;
			
			// aapt resource value: 0x7f050418
			public const int sensorHumidity = 2131035160;
			
			// aapt resource value: 0x7f050419
			public const int sensorRain = 2131035161;
			
			// aapt resource value: 0x7f05041a
			public const int sensorTemperature = 2131035162;
			
			// aapt resource value: 0x7f05041b
			public const int sensorWind = 2131035163;
			
			// aapt resource value: 0x7f05041c
			public const int sensor_widget_brightness = 2131035164;
			
			// aapt resource value: 0x7f05041d
			public const int sensor_widget_co2 = 2131035165;
			
			// aapt resource value: 0x7f05041e
			public const int sensor_widget_raincounter = 2131035166;
			
			// aapt resource value: 0x7f05041f
			public const int sensor_widget_value1 = 2131035167;
			
			// aapt resource value: 0x7f050420
			public const int sensor_widget_value2 = 2131035168;
			
			// aapt resource value: 0x7f050421
			public const int sensor_widget_windspeed = 2131035169;
			
			// aapt resource value: 0x7f050422
			public const int server_conflict_warning = 2131035170;
			
			// aapt resource value: 0x7f050423
			public const int set_installation_already_exists = 2131035171;
			
			// aapt resource value: 0x7f050424
			public const int set_installation_name = 2131035172;
			
			// aapt resource value: 0x7f050425
			public const int set_installation_token = 2131035173;
			
			// aapt resource value: 0x7f060035
			public const int settings = 2131034165;
			
			// aapt resource value: 0x7f060038
			public const int settings_deviceManagement = 2131034168;
			
			// aapt resource value: 0x7f060039
			public const int settings_deviceManagement_info = 2131034169;
			
			// aapt resource value: 0x7f060036
			public const int settings_userManagement = 2131034166;
			
			// aapt resource value: 0x7f060037
			public const int settings_userManagement_info = 2131034167;
			
			// aapt resource value: 0x7f06031f
			public const int sign_out = 2131034911;
			
			// aapt resource value: 0x7f050426
			public const int since = 2131035174;
			
			// aapt resource value: 0x7f050427
			public const int smartRuleBoundToDevice = 2131035175;
			
			// aapt resource value: 0x7f050428
			public const int smartRuleDetailEquithermicRegulation_controllerDeleteMessage = 2131035176;
			
			// aapt resource value: 0x7f050429
			public const int smartRuleDetailEquithermicRegulation_dewPointLabel = 2131035177;
			
			// aapt resource value: 0x7f05042a
			public const int smartRuleDetailEquithermicRegulation_dewPointValue = 2131035178;
			
			// aapt resource value: 0x7f05042b
			public const int smartRuleDetailEquithermicRegulation_limitLabel = 2131035179;
			
			// aapt resource value: 0x7f05042c
			public const int smartRuleDetailEquithermicRegulation_modeLabel = 2131035180;
			
			// aapt resource value: 0x7f05042d
			public const int smartRuleDetailEquithermicRegulation_ratioLabel = 2131035181;
			
			// aapt resource value: 0x7f05042e
			public const int smartRuleErrorMessageNotSupported = 2131035182;
			
			// aapt resource value: 0x7f05042f
			public const int smartRuleErrorNotSupported = 2131035183;
			
			// aapt resource value: 0x7f050430
			public const int smartRuleInfoBrightnessAvailable = 2131035184;
			
			// aapt resource value: 0x7f050431
			public const int smartRuleInfoBrightnessAwaitSetup = 2131035185;
			
			// aapt resource value: 0x7f050432
			public const int smartRuleLightingTimerBrightness = 2131035186;
			
			// aapt resource value: 0x7f050433
			public const int smartRuleLightingTimerDuration = 2131035187;
			
			// aapt resource value: 0x7f050434
			public const int smartRuleLightingTimerSetBrightnessReplace = 2131035188;
			
			// aapt resource value: 0x7f050435
			public const int smartRuleLightingTimerSetBrightnessSensor = 2131035189;
			
			// aapt resource value: 0x7f050436
			public const int smartRuleReduceHeatingTemp = 2131035190;
			
			// aapt resource value: 0x7f050437
			public const int smartRuleTab = 2131035191;
			
			// aapt resource value: 0x7f050438
			public const int smartRuleTabEvents = 2131035192;
			
			// aapt resource value: 0x7f050439
			public const int smartRuleTabInfo = 2131035193;
			
			// aapt resource value: 0x7f05043a
			public const int smartRuleTabSettings = 2131035194;
			
			// aapt resource value: 0x7f05043b
			public const int smart_button_timer_delay_title = 2131035195;
			
			// aapt resource value: 0x7f05043c
			public const int smart_button_timer_duration_title = 2131035196;
			
			// aapt resource value: 0x7f05043d
			public const int smart_timer_normal_onoff_title = 2131035197;
			
			// aapt resource value: 0x7f06016f
			public const int smartrule_action_angle_info = 2131034479;
			
			// aapt resource value: 0x7f06016b
			public const int smartrule_action_blinds_angle = 2131034475;
			
			// aapt resource value: 0x7f06016c
			public const int smartrule_action_blinds_angle_dontchange = 2131034476;
			
			// aapt resource value: 0x7f06016d
			public const int smartrule_action_blinds_angle_keep = 2131034477;
			
			// aapt resource value: 0x7f06016e
			public const int smartrule_action_blinds_angle_set = 2131034478;
			
			// aapt resource value: 0x7f060168
			public const int smartrule_action_blinds_noposition = 2131034472;
			
			// aapt resource value: 0x7f060167
			public const int smartrule_action_blinds_position = 2131034471;
			
			// aapt resource value: 0x7f060169
			public const int smartrule_action_blinds_setposition = 2131034473;
			
			// aapt resource value: 0x7f060174
			public const int smartrule_action_brightness_info = 2131034484;
			
			// aapt resource value: 0x7f06015e
			public const int smartrule_action_cancel = 2131034462;
			
			// aapt resource value: 0x7f060165
			public const int smartrule_action_dimmer_intensity = 2131034469;
			
			// aapt resource value: 0x7f060173
			public const int smartrule_action_hue_brightness = 2131034483;
			
			// aapt resource value: 0x7f060170
			public const int smartrule_action_hue_hue = 2131034480;
			
			// aapt resource value: 0x7f060171
			public const int smartrule_action_hue_saturation = 2131034481;
			
			// aapt resource value: 0x7f060166
			public const int smartrule_action_intensity_info = 2131034470;
			
			// aapt resource value: 0x7f06016a
			public const int smartrule_action_position_info = 2131034474;
			
			// aapt resource value: 0x7f060175
			public const int smartrule_action_pushbutton_click = 2131034485;
			
			// aapt resource value: 0x7f060176
			public const int smartrule_action_pushbutton_longclick = 2131034486;
			
			// aapt resource value: 0x7f06015f
			public const int smartrule_action_remove = 2131034463;
			
			// aapt resource value: 0x7f060172
			public const int smartrule_action_saturation_info = 2131034482;
			
			// aapt resource value: 0x7f06015d
			public const int smartrule_action_set = 2131034461;
			
			// aapt resource value: 0x7f060161
			public const int smartrule_action_switch_off = 2131034465;
			
			// aapt resource value: 0x7f060160
			public const int smartrule_action_switch_on = 2131034464;
			
			// aapt resource value: 0x7f060162
			public const int smartrule_action_switch_toggle = 2131034466;
			
			// aapt resource value: 0x7f060164
			public const int smartrule_action_temerature_info = 2131034468;
			
			// aapt resource value: 0x7f060163
			public const int smartrule_action_thermostat_temerature = 2131034467;
			
			// aapt resource value: 0x7f060184
			public const int smartrule_actiontext_blinds_keepangle = 2131034500;
			
			// aapt resource value: 0x7f060186
			public const int smartrule_actiontext_blinds_noangle = 2131034502;
			
			// aapt resource value: 0x7f060181
			public const int smartrule_actiontext_blinds_nopos_keepangle = 2131034497;
			
			// aapt resource value: 0x7f060183
			public const int smartrule_actiontext_blinds_nopos_noangle = 2131034499;
			
			// aapt resource value: 0x7f060182
			public const int smartrule_actiontext_blinds_nopos_setangle = 2131034498;
			
			// aapt resource value: 0x7f060185
			public const int smartrule_actiontext_blinds_setangle = 2131034501;
			
			// aapt resource value: 0x7f060177
			public const int smartrule_actiontext_device_count = 2131034487;
			
			// aapt resource value: 0x7f06017c
			public const int smartrule_actiontext_dimmer_off = 2131034492;
			
			// aapt resource value: 0x7f06017b
			public const int smartrule_actiontext_dimmer_set = 2131034491;
			
			// aapt resource value: 0x7f06017d
			public const int smartrule_actiontext_dimmer_toggle = 2131034493;
			
			// aapt resource value: 0x7f06017f
			public const int smartrule_actiontext_hue_off = 2131034495;
			
			// aapt resource value: 0x7f06017e
			public const int smartrule_actiontext_hue_on = 2131034494;
			
			// aapt resource value: 0x7f060180
			public const int smartrule_actiontext_hue_toggle = 2131034496;
			
			// aapt resource value: 0x7f060188
			public const int smartrule_actiontext_pushbutton_click = 2131034504;
			
			// aapt resource value: 0x7f060189
			public const int smartrule_actiontext_pushbutton_longclick = 2131034505;
			
			// aapt resource value: 0x7f060179
			public const int smartrule_actiontext_switch_off = 2131034489;
			
			// aapt resource value: 0x7f060178
			public const int smartrule_actiontext_switch_on = 2131034488;
			
			// aapt resource value: 0x7f06017a
			public const int smartrule_actiontext_switch_toggle = 2131034490;
			
			// aapt resource value: 0x7f060187
			public const int smartrule_actiontext_thermostat_set = 2131034503;
			
			// aapt resource value: 0x7f0601d1
			public const int smartrule_alarm_adddevice = 2131034577;
			
			// aapt resource value: 0x7f0601cf
			public const int smartrule_alarm_awayMode = 2131034575;
			
			// aapt resource value: 0x7f0601d2
			public const int smartrule_alarm_delay = 2131034578;
			
			// aapt resource value: 0x7f0601d4
			public const int smartrule_alarm_delay_infoNone = 2131034580;
			
			// aapt resource value: 0x7f0601d7
			public const int smartrule_alarm_ensureRemove = 2131034583;
			
			// aapt resource value: 0x7f0601d5
			public const int smartrule_alarm_ignoreInitial = 2131034581;
			
			// aapt resource value: 0x7f0601d6
			public const int smartrule_alarm_removeDevice = 2131034582;
			
			// aapt resource value: 0x7f0601d0
			public const int smartrule_alarm_sensorList = 2131034576;
			
			// aapt resource value: 0x7f0601d3
			public const int smartrule_alarm_setDelay = 2131034579;
			
			// aapt resource value: 0x7f0601d9
			public const int smartrule_alarmstate_actions_armed = 2131034585;
			
			// aapt resource value: 0x7f0601da
			public const int smartrule_alarmstate_actions_disarmed = 2131034586;
			
			// aapt resource value: 0x7f0601d8
			public const int smartrule_alarmstate_info = 2131034584;
			
			// aapt resource value: 0x7f0602ec
			public const int smartrule_blindsaccordingtosun_addBlinds = 2131034860;
			
			// aapt resource value: 0x7f0602f1
			public const int smartrule_blindsaccordingtosun_awayMode = 2131034865;
			
			// aapt resource value: 0x7f0602eb
			public const int smartrule_blindsaccordingtosun_blinds = 2131034859;
			
			// aapt resource value: 0x7f0602ee
			public const int smartrule_blindsaccordingtosun_changeFrequency = 2131034862;
			
			// aapt resource value: 0x7f0602f0
			public const int smartrule_blindsaccordingtosun_coolingHeating = 2131034864;
			
			// aapt resource value: 0x7f0602ef
			public const int smartrule_blindsaccordingtosun_selectThermostat = 2131034863;
			
			// aapt resource value: 0x7f0602f2
			public const int smartrule_blindsaccordingtosun_thermostat_desc = 2131034866;
			
			// aapt resource value: 0x7f0602ed
			public const int smartrule_blindsaccordingtosun_timeInterval = 2131034861;
			
			// aapt resource value: 0x7f0602dc
			public const int smartrule_boilerpid_addDevice = 2131034844;
			
			// aapt resource value: 0x7f0602d5
			public const int smartrule_boilerpid_addThermostat = 2131034837;
			
			// aapt resource value: 0x7f0602da
			public const int smartrule_boilerpid_derivative = 2131034842;
			
			// aapt resource value: 0x7f0602db
			public const int smartrule_boilerpid_group_output = 2131034843;
			
			// aapt resource value: 0x7f0602d6
			public const int smartrule_boilerpid_group_pid = 2131034838;
			
			// aapt resource value: 0x7f0602d7
			public const int smartrule_boilerpid_group_pid_desc = 2131034839;
			
			// aapt resource value: 0x7f0602d4
			public const int smartrule_boilerpid_group_thermostats = 2131034836;
			
			// aapt resource value: 0x7f0602d9
			public const int smartrule_boilerpid_integral = 2131034841;
			
			// aapt resource value: 0x7f0602d8
			public const int smartrule_boilerpid_proportional = 2131034840;
			
			// aapt resource value: 0x7f0602dd
			public const int smartrule_boilerpid_pulseWidth = 2131034845;
			
			// aapt resource value: 0x7f06018a
			public const int smartrule_cant_change_order = 2131034506;
			
			// aapt resource value: 0x7f06018c
			public const int smartrule_cant_edit_message = 2131034508;
			
			// aapt resource value: 0x7f06018b
			public const int smartrule_cant_edit_title = 2131034507;
			
			// aapt resource value: 0x7f0601b5
			public const int smartrule_desc_alarmstatetrigger = 2131034549;
			
			// aapt resource value: 0x7f0601b4
			public const int smartrule_desc_alarmtrigger = 2131034548;
			
			// aapt resource value: 0x7f05043e
			public const int smartrule_desc_blindsaccordingtosuntrigger = 2131035198;
			
			// aapt resource value: 0x7f0601cb
			public const int smartrule_desc_boilerpidtrigger = 2131034571;
			
			// aapt resource value: 0x7f0601c5
			public const int smartrule_desc_countdowntimertrigger = 2131034565;
			
			// aapt resource value: 0x7f0601c6
			public const int smartrule_desc_delayedairventtrigger = 2131034566;
			
			// aapt resource value: 0x7f0601c9
			public const int smartrule_desc_devicestatusnotificationtrigger = 2131034569;
			
			// aapt resource value: 0x7f0601c7
			public const int smartrule_desc_disableboilertrigger = 2131034567;
			
			// aapt resource value: 0x7f0601c4
			public const int smartrule_desc_equithermicregulationtrigger = 2131034564;
			
			// aapt resource value: 0x7f0601bd
			public const int smartrule_desc_evaluationtrigger = 2131034557;
			
			// aapt resource value: 0x7f0601be
			public const int smartrule_desc_formulatrigger = 2131034558;
			
			// aapt resource value: 0x7f0601cd
			public const int smartrule_desc_hysteresiscontroltrigger = 2131034573;
			
			// aapt resource value: 0x7f0601bf
			public const int smartrule_desc_keepdefaultvaluestrigger = 2131034559;
			
			// aapt resource value: 0x7f0601c0
			public const int smartrule_desc_lightingtimertrigger = 2131034560;
			
			// aapt resource value: 0x7f0601b8
			public const int smartrule_desc_lightscenesequencetrigger = 2131034552;
			
			// aapt resource value: 0x7f0601c2
			public const int smartrule_desc_limitfloortemperaturetrigger = 2131034562;
			
			// aapt resource value: 0x7f0601ca
			public const int smartrule_desc_linktrigger = 2131034570;
			
			// aapt resource value: 0x7f05043f
			public const int smartrule_desc_onepushbuttonblindcontroltrigger = 2131035199;
			
			// aapt resource value: 0x7f0601cc
			public const int smartrule_desc_openblindsonsensortrigger = 2131034572;
			
			// aapt resource value: 0x7f0601bb
			public const int smartrule_desc_presencesimulationtrigger = 2131034555;
			
			// aapt resource value: 0x7f0601b9
			public const int smartrule_desc_protectblindsfromwindtrigger = 2131034553;
			
			// aapt resource value: 0x7f0601ba
			public const int smartrule_desc_protectfromoverheattrigger = 2131034554;
			
			// aapt resource value: 0x7f0601ce
			public const int smartrule_desc_pushbuttonblindcontroltrigger = 2131034574;
			
			// aapt resource value: 0x7f0601b2
			public const int smartrule_desc_pushbuttontrigger = 2131034546;
			
			// aapt resource value: 0x7f0601c1
			public const int smartrule_desc_reduceheatingtrigger = 2131034561;
			
			// aapt resource value: 0x7f0601c8
			public const int smartrule_desc_sensornotificationtrigger = 2131034568;
			
			// aapt resource value: 0x7f0601b3
			public const int smartrule_desc_simplealarmtrigger = 2131034547;
			
			// aapt resource value: 0x7f0601b6
			public const int smartrule_desc_suneventtrigger = 2131034550;
			
			// aapt resource value: 0x7f0601b1
			public const int smartrule_desc_switchtrigger = 2131034545;
			
			// aapt resource value: 0x7f0601c3
			public const int smartrule_desc_temperaturepidtrigger = 2131034563;
			
			// aapt resource value: 0x7f050440
			public const int smartrule_desc_timeouttrigger = 2131035200;
			
			// aapt resource value: 0x7f0601b7
			public const int smartrule_desc_timertrigger = 2131034551;
			
			// aapt resource value: 0x7f0601bc
			public const int smartrule_desc_watchdogtrigger = 2131034556;
			
			// aapt resource value: 0x7f0601b0
			public const int smartrule_desc_weekscheduletrigger = 2131034544;
			
			// aapt resource value: 0x7f0602cf
			public const int smartrule_devicestatusnotification_addDevice = 2131034831;
			
			// aapt resource value: 0x7f0602cc
			public const int smartrule_devicestatusnotification_group_notifications = 2131034828;
			
			// aapt resource value: 0x7f0602cb
			public const int smartrule_devicestatusnotification_group_sensor_desc = 2131034827;
			
			// aapt resource value: 0x7f0602d0
			public const int smartrule_devicestatusnotification_messageHint = 2131034832;
			
			// aapt resource value: 0x7f0602ce
			public const int smartrule_devicestatusnotification_status_error = 2131034830;
			
			// aapt resource value: 0x7f0602cd
			public const int smartrule_devicestatusnotification_status_ok = 2131034829;
			
			// aapt resource value: 0x7f0602bf
			public const int smartrule_disable_boiler_addDevice = 2131034815;
			
			// aapt resource value: 0x7f0602c3
			public const int smartrule_disable_boiler_boiler_desc = 2131034819;
			
			// aapt resource value: 0x7f0602c1
			public const int smartrule_disable_boiler_changeTarget = 2131034817;
			
			// aapt resource value: 0x7f0602c2
			public const int smartrule_disable_boiler_changeTargetMsg = 2131034818;
			
			// aapt resource value: 0x7f0602c0
			public const int smartrule_disable_boiler_setTarget = 2131034816;
			
			// aapt resource value: 0x7f0602c4
			public const int smartrule_disable_boiler_thermostats_desc = 2131034820;
			
			// aapt resource value: 0x7f0602bd
			public const int smartrule_disable_boiler_valveState = 2131034813;
			
			// aapt resource value: 0x7f0602be
			public const int smartrule_disable_boiler_valveState_desc = 2131034814;
			
			// aapt resource value: 0x7f06018e
			public const int smartrule_edit = 2131034510;
			
			// aapt resource value: 0x7f0602bc
			public const int smartrule_equithermic_addHumidity = 2131034812;
			
			// aapt resource value: 0x7f0602af
			public const int smartrule_equithermic_addTemperature = 2131034799;
			
			// aapt resource value: 0x7f0602ac
			public const int smartrule_equithermic_addThermostat = 2131034796;
			
			// aapt resource value: 0x7f0602b2
			public const int smartrule_equithermic_changeController = 2131034802;
			
			// aapt resource value: 0x7f0602b3
			public const int smartrule_equithermic_changeControllerMsg = 2131034803;
			
			// aapt resource value: 0x7f0602b4
			public const int smartrule_equithermic_changeTemperatureSensor = 2131034804;
			
			// aapt resource value: 0x7f0602b5
			public const int smartrule_equithermic_changeTemperatureSensorMsg = 2131034805;
			
			// aapt resource value: 0x7f0602bb
			public const int smartrule_equithermic_dewPoint = 2131034811;
			
			// aapt resource value: 0x7f0602a6
			public const int smartrule_equithermic_dewPoint_info = 2131034790;
			
			// aapt resource value: 0x7f0602b0
			public const int smartrule_equithermic_group_controller = 2131034800;
			
			// aapt resource value: 0x7f0602b7
			public const int smartrule_equithermic_group_dewPoint = 2131034807;
			
			// aapt resource value: 0x7f0602b8
			public const int smartrule_equithermic_group_dewPoint_desc = 2131034808;
			
			// aapt resource value: 0x7f0602b9
			public const int smartrule_equithermic_group_dewPoint_desc2 = 2131034809;
			
			// aapt resource value: 0x7f0602ba
			public const int smartrule_equithermic_group_dewPoint_desc3 = 2131034810;
			
			// aapt resource value: 0x7f06029f
			public const int smartrule_equithermic_group_params = 2131034783;
			
			// aapt resource value: 0x7f0602ad
			public const int smartrule_equithermic_group_temperature = 2131034797;
			
			// aapt resource value: 0x7f0602ae
			public const int smartrule_equithermic_group_temperature_desc = 2131034798;
			
			// aapt resource value: 0x7f0602a9
			public const int smartrule_equithermic_group_thermostats = 2131034793;
			
			// aapt resource value: 0x7f0602aa
			public const int smartrule_equithermic_group_thermostats_desc = 2131034794;
			
			// aapt resource value: 0x7f0602ab
			public const int smartrule_equithermic_group_thermostats_desc2 = 2131034795;
			
			// aapt resource value: 0x7f0602a4
			public const int smartrule_equithermic_limit = 2131034788;
			
			// aapt resource value: 0x7f0602a7
			public const int smartrule_equithermic_limit_desc = 2131034791;
			
			// aapt resource value: 0x7f06029c
			public const int smartrule_equithermic_mode = 2131034780;
			
			// aapt resource value: 0x7f06029e
			public const int smartrule_equithermic_mode_cooling = 2131034782;
			
			// aapt resource value: 0x7f06029d
			public const int smartrule_equithermic_mode_heating = 2131034781;
			
			// aapt resource value: 0x7f0602b6
			public const int smartrule_equithermic_pulseWidth = 2131034806;
			
			// aapt resource value: 0x7f0602a8
			public const int smartrule_equithermic_ratio = 2131034792;
			
			// aapt resource value: 0x7f0602b1
			public const int smartrule_equithermic_setController = 2131034801;
			
			// aapt resource value: 0x7f0602a2
			public const int smartrule_equithermic_shift = 2131034786;
			
			// aapt resource value: 0x7f0602a3
			public const int smartrule_equithermic_shift_desc = 2131034787;
			
			// aapt resource value: 0x7f0602a0
			public const int smartrule_equithermic_slope = 2131034784;
			
			// aapt resource value: 0x7f0602a1
			public const int smartrule_equithermic_slope_desc = 2131034785;
			
			// aapt resource value: 0x7f0602a5
			public const int smartrule_equithermic_temp_info = 2131034789;
			
			// aapt resource value: 0x7f06025a
			public const int smartrule_evaluation_add_variable = 2131034714;
			
			// aapt resource value: 0x7f06024e
			public const int smartrule_evaluation_ensureRemove = 2131034702;
			
			// aapt resource value: 0x7f06025e
			public const int smartrule_evaluation_formula_define = 2131034718;
			
			// aapt resource value: 0x7f06025f
			public const int smartrule_evaluation_formula_helper = 2131034719;
			
			// aapt resource value: 0x7f060260
			public const int smartrule_evaluation_formula_helper2 = 2131034720;
			
			// aapt resource value: 0x7f060253
			public const int smartrule_evaluation_group_actions = 2131034707;
			
			// aapt resource value: 0x7f060254
			public const int smartrule_evaluation_group_actions_desc = 2131034708;
			
			// aapt resource value: 0x7f060255
			public const int smartrule_evaluation_group_actions_false_desc = 2131034709;
			
			// aapt resource value: 0x7f060256
			public const int smartrule_evaluation_group_duration = 2131034710;
			
			// aapt resource value: 0x7f060257
			public const int smartrule_evaluation_group_duration_desc = 2131034711;
			
			// aapt resource value: 0x7f060252
			public const int smartrule_evaluation_group_equation = 2131034706;
			
			// aapt resource value: 0x7f060258
			public const int smartrule_evaluation_group_grace = 2131034712;
			
			// aapt resource value: 0x7f060259
			public const int smartrule_evaluation_group_grace_desc = 2131034713;
			
			// aapt resource value: 0x7f060251
			public const int smartrule_evaluation_group_outputVariables = 2131034705;
			
			// aapt resource value: 0x7f060250
			public const int smartrule_evaluation_group_variables = 2131034704;
			
			// aapt resource value: 0x7f06024b
			public const int smartrule_evaluation_last_result = 2131034699;
			
			// aapt resource value: 0x7f06024c
			public const int smartrule_evaluation_no_properties = 2131034700;
			
			// aapt resource value: 0x7f06024f
			public const int smartrule_evaluation_pick_variable = 2131034703;
			
			// aapt resource value: 0x7f06024d
			public const int smartrule_evaluation_removeVariable = 2131034701;
			
			// aapt resource value: 0x7f06025c
			public const int smartrule_evaluation_set_duration_max = 2131034716;
			
			// aapt resource value: 0x7f06025b
			public const int smartrule_evaluation_set_duration_min = 2131034715;
			
			// aapt resource value: 0x7f06025d
			public const int smartrule_evaluation_set_grace = 2131034717;
			
			// aapt resource value: 0x7f06029a
			public const int smartrule_hysteresiscontrol_addSwitch = 2131034778;
			
			// aapt resource value: 0x7f060299
			public const int smartrule_hysteresiscontrol_awayMode = 2131034777;
			
			// aapt resource value: 0x7f060296
			public const int smartrule_hysteresiscontrol_group_hysteresis = 2131034774;
			
			// aapt resource value: 0x7f060297
			public const int smartrule_hysteresiscontrol_group_hysteresis_desc = 2131034775;
			
			// aapt resource value: 0x7f06029b
			public const int smartrule_hysteresiscontrol_group_output = 2131034779;
			
			// aapt resource value: 0x7f060298
			public const int smartrule_hysteresiscontrol_hysteresis = 2131034776;
			
			// aapt resource value: 0x7f060261
			public const int smartrule_keep_default_group_properties = 2131034721;
			
			// aapt resource value: 0x7f060262
			public const int smartrule_keep_default_group_properties_desc = 2131034722;
			
			// aapt resource value: 0x7f060268
			public const int smartrule_lighting_addTrigger = 2131034728;
			
			// aapt resource value: 0x7f06026a
			public const int smartrule_lighting_brightness = 2131034730;
			
			// aapt resource value: 0x7f06026f
			public const int smartrule_lighting_changeBrightness = 2131034735;
			
			// aapt resource value: 0x7f060270
			public const int smartrule_lighting_changeBrightnessMsg = 2131034736;
			
			// aapt resource value: 0x7f06026b
			public const int smartrule_lighting_duration = 2131034731;
			
			// aapt resource value: 0x7f06026c
			public const int smartrule_lighting_durationTitle = 2131034732;
			
			// aapt resource value: 0x7f06026e
			public const int smartrule_lighting_ensureRemove = 2131034734;
			
			// aapt resource value: 0x7f060264
			public const int smartrule_lighting_group_brightness = 2131034724;
			
			// aapt resource value: 0x7f060265
			public const int smartrule_lighting_group_brightness_desc = 2131034725;
			
			// aapt resource value: 0x7f060266
			public const int smartrule_lighting_group_brightness_desc_value = 2131034726;
			
			// aapt resource value: 0x7f060267
			public const int smartrule_lighting_group_lights = 2131034727;
			
			// aapt resource value: 0x7f060263
			public const int smartrule_lighting_group_motion = 2131034723;
			
			// aapt resource value: 0x7f06026d
			public const int smartrule_lighting_removeDevice = 2131034733;
			
			// aapt resource value: 0x7f060269
			public const int smartrule_lighting_setBrightness = 2131034729;
			
			// aapt resource value: 0x7f0602d3
			public const int smartrule_link_addDevice = 2131034835;
			
			// aapt resource value: 0x7f0602d1
			public const int smartrule_link_group_master_desc = 2131034833;
			
			// aapt resource value: 0x7f0602d2
			public const int smartrule_link_group_slaves_desc = 2131034834;
			
			// aapt resource value: 0x7f060132
			public const int smartrule_linkedTo = 2131034418;
			
			// aapt resource value: 0x7f060194
			public const int smartrule_name_alarmstatetrigger = 2131034516;
			
			// aapt resource value: 0x7f060193
			public const int smartrule_name_alarmtrigger = 2131034515;
			
			// aapt resource value: 0x7f0601af
			public const int smartrule_name_blindsaccordingtosuntrigger = 2131034543;
			
			// aapt resource value: 0x7f0601aa
			public const int smartrule_name_boilerpidtrigger = 2131034538;
			
			// aapt resource value: 0x7f0601a4
			public const int smartrule_name_countdowntimertrigger = 2131034532;
			
			// aapt resource value: 0x7f0601a5
			public const int smartrule_name_delayedairventtrigger = 2131034533;
			
			// aapt resource value: 0x7f0601a8
			public const int smartrule_name_devicestatusnotificationtrigger = 2131034536;
			
			// aapt resource value: 0x7f0601a6
			public const int smartrule_name_disableboilertrigger = 2131034534;
			
			// aapt resource value: 0x7f0601a3
			public const int smartrule_name_equithermicregulationtrigger = 2131034531;
			
			// aapt resource value: 0x7f06019c
			public const int smartrule_name_evaluationtrigger = 2131034524;
			
			// aapt resource value: 0x7f06019d
			public const int smartrule_name_formulatrigger = 2131034525;
			
			// aapt resource value: 0x7f0601ac
			public const int smartrule_name_hysteresiscontroltrigger = 2131034540;
			
			// aapt resource value: 0x7f06019e
			public const int smartrule_name_keepdefaultvaluestrigger = 2131034526;
			
			// aapt resource value: 0x7f06019f
			public const int smartrule_name_lightingtimertrigger = 2131034527;
			
			// aapt resource value: 0x7f060197
			public const int smartrule_name_lightscenesequencetrigger = 2131034519;
			
			// aapt resource value: 0x7f0601a1
			public const int smartrule_name_limitfloortemperaturetrigger = 2131034529;
			
			// aapt resource value: 0x7f0601a9
			public const int smartrule_name_linktrigger = 2131034537;
			
			// aapt resource value: 0x7f0601ae
			public const int smartrule_name_onepushbuttonblindcontroltrigger = 2131034542;
			
			// aapt resource value: 0x7f0601ab
			public const int smartrule_name_openblindsonsensortrigger = 2131034539;
			
			// aapt resource value: 0x7f06019a
			public const int smartrule_name_presencesimulationtrigger = 2131034522;
			
			// aapt resource value: 0x7f060198
			public const int smartrule_name_protectblindsfromwindtrigger = 2131034520;
			
			// aapt resource value: 0x7f060199
			public const int smartrule_name_protectfromoverheattrigger = 2131034521;
			
			// aapt resource value: 0x7f0601ad
			public const int smartrule_name_pushbuttonblindcontroltrigger = 2131034541;
			
			// aapt resource value: 0x7f060191
			public const int smartrule_name_pushbuttontrigger = 2131034513;
			
			// aapt resource value: 0x7f0601a0
			public const int smartrule_name_reduceheatingtrigger = 2131034528;
			
			// aapt resource value: 0x7f0601a7
			public const int smartrule_name_sensornotificationtrigger = 2131034535;
			
			// aapt resource value: 0x7f060192
			public const int smartrule_name_simplealarmtrigger = 2131034514;
			
			// aapt resource value: 0x7f060195
			public const int smartrule_name_suneventtrigger = 2131034517;
			
			// aapt resource value: 0x7f060190
			public const int smartrule_name_switchtrigger = 2131034512;
			
			// aapt resource value: 0x7f0601a2
			public const int smartrule_name_temperaturepidtrigger = 2131034530;
			
			// aapt resource value: 0x7f050441
			public const int smartrule_name_timeouttrigger = 2131035201;
			
			// aapt resource value: 0x7f060196
			public const int smartrule_name_timertrigger = 2131034518;
			
			// aapt resource value: 0x7f06019b
			public const int smartrule_name_watchdogtrigger = 2131034523;
			
			// aapt resource value: 0x7f06018f
			public const int smartrule_name_weekscheduletrigger = 2131034511;
			
			// aapt resource value: 0x7f0602c9
			public const int smartrule_notification_addSensor = 2131034825;
			
			// aapt resource value: 0x7f0602c6
			public const int smartrule_notification_group_notifications = 2131034822;
			
			// aapt resource value: 0x7f0602c5
			public const int smartrule_notification_group_sensor_desc = 2131034821;
			
			// aapt resource value: 0x7f0602ca
			public const int smartrule_notification_messageHint = 2131034826;
			
			// aapt resource value: 0x7f0602c8
			public const int smartrule_notification_turn_off = 2131034824;
			
			// aapt resource value: 0x7f0602c7
			public const int smartrule_notification_turn_on = 2131034823;
			
			// aapt resource value: 0x7f0602e1
			public const int smartrule_openblindsonsensor_addBlinds = 2131034849;
			
			// aapt resource value: 0x7f0602e0
			public const int smartrule_openblindsonsensor_addSensor = 2131034848;
			
			// aapt resource value: 0x7f0602e3
			public const int smartrule_openblindsonsensor_delayDesc = 2131034851;
			
			// aapt resource value: 0x7f0602e4
			public const int smartrule_openblindsonsensor_delaySet = 2131034852;
			
			// aapt resource value: 0x7f0602e2
			public const int smartrule_openblindsonsensor_delayTitle = 2131034850;
			
			// aapt resource value: 0x7f0602df
			public const int smartrule_openblindsonsensor_group_blinds_desc = 2131034847;
			
			// aapt resource value: 0x7f0602de
			public const int smartrule_openblindsonsensor_group_sensors_desc = 2131034846;
			
			// aapt resource value: 0x7f0601e2
			public const int smartrule_phasealarm_add_phase = 2131034594;
			
			// aapt resource value: 0x7f0601dd
			public const int smartrule_phasealarm_add_sensor = 2131034589;
			
			// aapt resource value: 0x7f0601ea
			public const int smartrule_phasealarm_arming_check = 2131034602;
			
			// aapt resource value: 0x7f0601e7
			public const int smartrule_phasealarm_beep_check = 2131034599;
			
			// aapt resource value: 0x7f0601eb
			public const int smartrule_phasealarm_disarming_check = 2131034603;
			
			// aapt resource value: 0x7f060202
			public const int smartrule_phasealarm_ensureRemove = 2131034626;
			
			// aapt resource value: 0x7f0601db
			public const int smartrule_phasealarm_group_active = 2131034587;
			
			// aapt resource value: 0x7f0601dc
			public const int smartrule_phasealarm_group_active_desc = 2131034588;
			
			// aapt resource value: 0x7f0601e3
			public const int smartrule_phasealarm_group_arming = 2131034595;
			
			// aapt resource value: 0x7f0601e4
			public const int smartrule_phasealarm_group_arming_desc = 2131034596;
			
			// aapt resource value: 0x7f0601e6
			public const int smartrule_phasealarm_group_arming_desc2 = 2131034598;
			
			// aapt resource value: 0x7f0601e8
			public const int smartrule_phasealarm_group_security = 2131034600;
			
			// aapt resource value: 0x7f0601e9
			public const int smartrule_phasealarm_group_security_desc = 2131034601;
			
			// aapt resource value: 0x7f0601de
			public const int smartrule_phasealarm_group_sequence = 2131034590;
			
			// aapt resource value: 0x7f0601df
			public const int smartrule_phasealarm_group_sequence_desc = 2131034591;
			
			// aapt resource value: 0x7f0601e5
			public const int smartrule_phasealarm_init_delay = 2131034597;
			
			// aapt resource value: 0x7f0601f8
			public const int smartrule_phasealarm_notify_title = 2131034616;
			
			// aapt resource value: 0x7f0601fe
			public const int smartrule_phasealarm_passcode = 2131034622;
			
			// aapt resource value: 0x7f060200
			public const int smartrule_phasealarm_passcode_mismatch = 2131034624;
			
			// aapt resource value: 0x7f0601ff
			public const int smartrule_phasealarm_passcode_wrong = 2131034623;
			
			// aapt resource value: 0x7f060203
			public const int smartrule_phasealarm_phase_activity_title = 2131034627;
			
			// aapt resource value: 0x7f0601e1
			public const int smartrule_phasealarm_phase_baseinfo = 2131034593;
			
			// aapt resource value: 0x7f0601e0
			public const int smartrule_phasealarm_phase_basename = 2131034592;
			
			// aapt resource value: 0x7f0601ef
			public const int smartrule_phasealarm_phase_duration = 2131034607;
			
			// aapt resource value: 0x7f0601f0
			public const int smartrule_phasealarm_phase_group_actions = 2131034608;
			
			// aapt resource value: 0x7f0601f1
			public const int smartrule_phasealarm_phase_group_notifications = 2131034609;
			
			// aapt resource value: 0x7f0601ed
			public const int smartrule_phasealarm_phase_info = 2131034605;
			
			// aapt resource value: 0x7f0601ee
			public const int smartrule_phasealarm_phase_info_new = 2131034606;
			
			// aapt resource value: 0x7f0601f3
			public const int smartrule_phasealarm_phase_message = 2131034611;
			
			// aapt resource value: 0x7f0601f4
			public const int smartrule_phasealarm_phase_message_new = 2131034612;
			
			// aapt resource value: 0x7f0601ec
			public const int smartrule_phasealarm_phase_name = 2131034604;
			
			// aapt resource value: 0x7f0601f6
			public const int smartrule_phasealarm_phase_result_create = 2131034614;
			
			// aapt resource value: 0x7f0601f7
			public const int smartrule_phasealarm_phase_result_remove = 2131034615;
			
			// aapt resource value: 0x7f0601f5
			public const int smartrule_phasealarm_phase_result_update = 2131034613;
			
			// aapt resource value: 0x7f0601f2
			public const int smartrule_phasealarm_phase_send_notifications = 2131034610;
			
			// aapt resource value: 0x7f060201
			public const int smartrule_phasealarm_removeDevice = 2131034625;
			
			// aapt resource value: 0x7f0601fa
			public const int smartrule_phasealarm_request_pin = 2131034618;
			
			// aapt resource value: 0x7f0601fc
			public const int smartrule_phasealarm_request_pin_new = 2131034620;
			
			// aapt resource value: 0x7f0601fd
			public const int smartrule_phasealarm_request_pin_new2 = 2131034621;
			
			// aapt resource value: 0x7f0601fb
			public const int smartrule_phasealarm_request_pin_old = 2131034619;
			
			// aapt resource value: 0x7f0601f9
			public const int smartrule_phasealarm_state_ok = 2131034617;
			
			// aapt resource value: 0x7f060242
			public const int smartrule_presencesim_addBlinds = 2131034690;
			
			// aapt resource value: 0x7f060240
			public const int smartrule_presencesim_addLight = 2131034688;
			
			// aapt resource value: 0x7f060245
			public const int smartrule_presencesim_blindsDownAfterSunset = 2131034693;
			
			// aapt resource value: 0x7f060241
			public const int smartrule_presencesim_blindsList = 2131034689;
			
			// aapt resource value: 0x7f06023c
			public const int smartrule_presencesim_dailyRoutine = 2131034684;
			
			// aapt resource value: 0x7f060244
			public const int smartrule_presencesim_ensureRemove = 2131034692;
			
			// aapt resource value: 0x7f060246
			public const int smartrule_presencesim_intensity = 2131034694;
			
			// aapt resource value: 0x7f060247
			public const int smartrule_presencesim_intensity_decent = 2131034695;
			
			// aapt resource value: 0x7f060249
			public const int smartrule_presencesim_intensity_heavy = 2131034697;
			
			// aapt resource value: 0x7f060248
			public const int smartrule_presencesim_intensity_medium = 2131034696;
			
			// aapt resource value: 0x7f06024a
			public const int smartrule_presencesim_intensity_testing = 2131034698;
			
			// aapt resource value: 0x7f06023f
			public const int smartrule_presencesim_lightsList = 2131034687;
			
			// aapt resource value: 0x7f060243
			public const int smartrule_presencesim_removeDevice = 2131034691;
			
			// aapt resource value: 0x7f06023e
			public const int smartrule_presencesim_sleepTime = 2131034686;
			
			// aapt resource value: 0x7f06023d
			public const int smartrule_presencesim_wakeupTime = 2131034685;
			
			// aapt resource value: 0x7f06027f
			public const int smartrule_protect_floor_addDevice = 2131034751;
			
			// aapt resource value: 0x7f06027c
			public const int smartrule_protect_floor_changeTemperature = 2131034748;
			
			// aapt resource value: 0x7f06027d
			public const int smartrule_protect_floor_changeTemperatureMsg = 2131034749;
			
			// aapt resource value: 0x7f06027e
			public const int smartrule_protect_floor_group_device = 2131034750;
			
			// aapt resource value: 0x7f060277
			public const int smartrule_protect_floor_group_temperature = 2131034743;
			
			// aapt resource value: 0x7f060278
			public const int smartrule_protect_floor_group_temperature_desc = 2131034744;
			
			// aapt resource value: 0x7f060279
			public const int smartrule_protect_floor_group_temperature_desc_value = 2131034745;
			
			// aapt resource value: 0x7f06027a
			public const int smartrule_protect_floor_setTemperature = 2131034746;
			
			// aapt resource value: 0x7f06027b
			public const int smartrule_protect_floor_temperature = 2131034747;
			
			// aapt resource value: 0x7f050442
			public const int smartrule_protect_from_overheat_current_value_info = 2131035202;
			
			// aapt resource value: 0x7f050443
			public const int smartrule_protect_from_overheat_day_night = 2131035203;
			
			// aapt resource value: 0x7f050444
			public const int smartrule_protect_from_overheat_day_night_seek_info = 2131035204;
			
			// aapt resource value: 0x7f050445
			public const int smartrule_protect_from_overheat_day_night_seek_max_info = 2131035205;
			
			// aapt resource value: 0x7f050446
			public const int smartrule_protect_from_overheat_day_night_seek_min_info = 2131035206;
			
			// aapt resource value: 0x7f050447
			public const int smartrule_protect_from_overheat_day_night_today = 2131035207;
			
			// aapt resource value: 0x7f050448
			public const int smartrule_protect_from_overheat_day_night_tomorrow = 2131035208;
			
			// aapt resource value: 0x7f050449
			public const int smartrule_protect_from_overheat_remove_device_content = 2131035209;
			
			// aapt resource value: 0x7f05044a
			public const int smartrule_protect_from_overheat_remove_device_title = 2131035210;
			
			// aapt resource value: 0x7f05044b
			public const int smartrule_protect_from_overheat_threshold = 2131035211;
			
			// aapt resource value: 0x7f05044c
			public const int smartrule_protect_from_overheat_threshold_temperature = 2131035212;
			
			// aapt resource value: 0x7f05044d
			public const int smartrule_protect_from_overheat_threshold_value = 2131035213;
			
			// aapt resource value: 0x7f05044e
			public const int smartrule_protect_from_overheat_threshold_value_info = 2131035214;
			
			// aapt resource value: 0x7f05044f
			public const int smartrule_protect_from_wind_current_value_info = 2131035215;
			
			// aapt resource value: 0x7f050450
			public const int smartrule_protect_from_wind_remove_device_content = 2131035216;
			
			// aapt resource value: 0x7f050451
			public const int smartrule_protect_from_wind_remove_device_title = 2131035217;
			
			// aapt resource value: 0x7f050452
			public const int smartrule_protect_from_wind_threshold_value = 2131035218;
			
			// aapt resource value: 0x7f060232
			public const int smartrule_protect_range_max = 2131034674;
			
			// aapt resource value: 0x7f060231
			public const int smartrule_protect_range_min = 2131034673;
			
			// aapt resource value: 0x7f06022f
			public const int smartrule_protect_sunEventCheck = 2131034671;
			
			// aapt resource value: 0x7f06022e
			public const int smartrule_protect_sunEventException = 2131034670;
			
			// aapt resource value: 0x7f060230
			public const int smartrule_protect_sunEventExceptionInfo = 2131034672;
			
			// aapt resource value: 0x7f060233
			public const int smartrule_protectoverheat_blindsList = 2131034675;
			
			// aapt resource value: 0x7f060238
			public const int smartrule_protectoverheat_brightness = 2131034680;
			
			// aapt resource value: 0x7f060239
			public const int smartrule_protectoverheat_brightnessInfo = 2131034681;
			
			// aapt resource value: 0x7f060235
			public const int smartrule_protectoverheat_brightnessTitle = 2131034677;
			
			// aapt resource value: 0x7f060236
			public const int smartrule_protectoverheat_brightnessTitleValue = 2131034678;
			
			// aapt resource value: 0x7f06023b
			public const int smartrule_protectoverheat_ensureRemove = 2131034683;
			
			// aapt resource value: 0x7f06023a
			public const int smartrule_protectoverheat_removeDevice = 2131034682;
			
			// aapt resource value: 0x7f060237
			public const int smartrule_protectoverheat_sensitivityTitle = 2131034679;
			
			// aapt resource value: 0x7f060234
			public const int smartrule_protectoverheat_sensorTitle = 2131034676;
			
			// aapt resource value: 0x7f06021d
			public const int smartrule_protectwind_action = 2131034653;
			
			// aapt resource value: 0x7f06021e
			public const int smartrule_protectwind_addBlinds = 2131034654;
			
			// aapt resource value: 0x7f06021c
			public const int smartrule_protectwind_blindsList = 2131034652;
			
			// aapt resource value: 0x7f06022d
			public const int smartrule_protectwind_ensureRemove = 2131034669;
			
			// aapt resource value: 0x7f06022c
			public const int smartrule_protectwind_nightCheck = 2131034668;
			
			// aapt resource value: 0x7f06022b
			public const int smartrule_protectwind_nightException = 2131034667;
			
			// aapt resource value: 0x7f06022a
			public const int smartrule_protectwind_removeDevice = 2131034666;
			
			// aapt resource value: 0x7f060225
			public const int smartrule_protectwind_sensitivity = 2131034661;
			
			// aapt resource value: 0x7f060224
			public const int smartrule_protectwind_sensitivityTitle = 2131034660;
			
			// aapt resource value: 0x7f060228
			public const int smartrule_protectwind_sensitivity_high = 2131034664;
			
			// aapt resource value: 0x7f060226
			public const int smartrule_protectwind_sensitivity_low = 2131034662;
			
			// aapt resource value: 0x7f060227
			public const int smartrule_protectwind_sensitivity_medium = 2131034663;
			
			// aapt resource value: 0x7f060229
			public const int smartrule_protectwind_sensitivity_testing = 2131034665;
			
			// aapt resource value: 0x7f06021f
			public const int smartrule_protectwind_sensorTitle = 2131034655;
			
			// aapt resource value: 0x7f060222
			public const int smartrule_protectwind_windSpeed = 2131034658;
			
			// aapt resource value: 0x7f060223
			public const int smartrule_protectwind_windSpeedInfo = 2131034659;
			
			// aapt resource value: 0x7f060220
			public const int smartrule_protectwind_windSpeedTitle = 2131034656;
			
			// aapt resource value: 0x7f060221
			public const int smartrule_protectwind_windSpeedTitleValue = 2131034657;
			
			// aapt resource value: 0x7f060158
			public const int smartrule_push_actions_long = 2131034456;
			
			// aapt resource value: 0x7f060157
			public const int smartrule_push_actions_push = 2131034455;
			
			// aapt resource value: 0x7f060156
			public const int smartrule_push_info = 2131034454;
			
			// aapt resource value: 0x7f0602e5
			public const int smartrule_pushbuttonblindcontrol_group_blinds = 2131034853;
			
			// aapt resource value: 0x7f0602e7
			public const int smartrule_pushbuttonblindcontrol_group_directionDown = 2131034855;
			
			// aapt resource value: 0x7f0602e8
			public const int smartrule_pushbuttonblindcontrol_group_directionSligtlyDown = 2131034856;
			
			// aapt resource value: 0x7f0602e9
			public const int smartrule_pushbuttonblindcontrol_group_directionSligtlyUp = 2131034857;
			
			// aapt resource value: 0x7f0602e6
			public const int smartrule_pushbuttonblindcontrol_group_directionUp = 2131034854;
			
			// aapt resource value: 0x7f0602ea
			public const int smartrule_pushbuttonblindcontrol_group_shortPress = 2131034858;
			
			// aapt resource value: 0x7f060275
			public const int smartrule_reduce_heating_addThermostat = 2131034741;
			
			// aapt resource value: 0x7f060272
			public const int smartrule_reduce_heating_addWindow = 2131034738;
			
			// aapt resource value: 0x7f060273
			public const int smartrule_reduce_heating_group_thermostats = 2131034739;
			
			// aapt resource value: 0x7f060274
			public const int smartrule_reduce_heating_group_thermostats_desc = 2131034740;
			
			// aapt resource value: 0x7f060271
			public const int smartrule_reduce_heating_group_windows = 2131034737;
			
			// aapt resource value: 0x7f060276
			public const int smartrule_reduce_heating_temperature = 2131034742;
			
			// aapt resource value: 0x7f060151
			public const int smartrule_schedule_adddevice = 2131034449;
			
			// aapt resource value: 0x7f060150
			public const int smartrule_schedule_deviceList = 2131034448;
			
			// aapt resource value: 0x7f060153
			public const int smartrule_schedule_ensureRemove = 2131034451;
			
			// aapt resource value: 0x7f060142
			public const int smartrule_schedule_fri = 2131034434;
			
			// aapt resource value: 0x7f06014b
			public const int smartrule_schedule_inputmode = 2131034443;
			
			// aapt resource value: 0x7f06014f
			public const int smartrule_schedule_inputmode_datalost = 2131034447;
			
			// aapt resource value: 0x7f06014c
			public const int smartrule_schedule_inputmode_full = 2131034444;
			
			// aapt resource value: 0x7f06014e
			public const int smartrule_schedule_inputmode_simple = 2131034446;
			
			// aapt resource value: 0x7f06014d
			public const int smartrule_schedule_inputmode_weekend = 2131034445;
			
			// aapt resource value: 0x7f060147
			public const int smartrule_schedule_inputzoom = 2131034439;
			
			// aapt resource value: 0x7f060148
			public const int smartrule_schedule_inputzoom_condensed = 2131034440;
			
			// aapt resource value: 0x7f06014a
			public const int smartrule_schedule_inputzoom_detailed = 2131034442;
			
			// aapt resource value: 0x7f060149
			public const int smartrule_schedule_inputzoom_medium = 2131034441;
			
			// aapt resource value: 0x7f06013e
			public const int smartrule_schedule_mon = 2131034430;
			
			// aapt resource value: 0x7f060152
			public const int smartrule_schedule_removeDevice = 2131034450;
			
			// aapt resource value: 0x7f060143
			public const int smartrule_schedule_sat = 2131034435;
			
			// aapt resource value: 0x7f060144
			public const int smartrule_schedule_sun = 2131034436;
			
			// aapt resource value: 0x7f060141
			public const int smartrule_schedule_thu = 2131034433;
			
			// aapt resource value: 0x7f06013f
			public const int smartrule_schedule_tue = 2131034431;
			
			// aapt resource value: 0x7f060140
			public const int smartrule_schedule_wed = 2131034432;
			
			// aapt resource value: 0x7f060145
			public const int smartrule_schedule_weekdays = 2131034437;
			
			// aapt resource value: 0x7f060146
			public const int smartrule_schedule_weekend = 2131034438;
			
			// aapt resource value: 0x7f06021b
			public const int smartrule_sequence_addButton = 2131034651;
			
			// aapt resource value: 0x7f060217
			public const int smartrule_sequence_commandButtons = 2131034647;
			
			// aapt resource value: 0x7f060218
			public const int smartrule_sequence_nextButton = 2131034648;
			
			// aapt resource value: 0x7f060219
			public const int smartrule_sequence_prevButton = 2131034649;
			
			// aapt resource value: 0x7f06021a
			public const int smartrule_sequence_sceneListTitle = 2131034650;
			
			// aapt resource value: 0x7f06020c
			public const int smartrule_sunevent_group_desc_today = 2131034636;
			
			// aapt resource value: 0x7f06020d
			public const int smartrule_sunevent_group_desc_tomorrow = 2131034637;
			
			// aapt resource value: 0x7f060204
			public const int smartrule_sunevent_group_sunrise = 2131034628;
			
			// aapt resource value: 0x7f060205
			public const int smartrule_sunevent_group_sunrise_desc = 2131034629;
			
			// aapt resource value: 0x7f060208
			public const int smartrule_sunevent_group_sunset = 2131034632;
			
			// aapt resource value: 0x7f060209
			public const int smartrule_sunevent_group_sunset_desc = 2131034633;
			
			// aapt resource value: 0x7f060207
			public const int smartrule_sunevent_sunrise_actions_desc = 2131034631;
			
			// aapt resource value: 0x7f060206
			public const int smartrule_sunevent_sunrise_adjust = 2131034630;
			
			// aapt resource value: 0x7f06020b
			public const int smartrule_sunevent_sunset_actions_desc = 2131034635;
			
			// aapt resource value: 0x7f06020a
			public const int smartrule_sunevent_sunset_adjust = 2131034634;
			
			// aapt resource value: 0x7f06015b
			public const int smartrule_switch_actions_off = 2131034459;
			
			// aapt resource value: 0x7f06015a
			public const int smartrule_switch_actions_on = 2131034458;
			
			// aapt resource value: 0x7f06015c
			public const int smartrule_switch_actions_toggle = 2131034460;
			
			// aapt resource value: 0x7f060159
			public const int smartrule_switch_info = 2131034457;
			
			// aapt resource value: 0x7f06028b
			public const int smartrule_temperaturepid_addDevice = 2131034763;
			
			// aapt resource value: 0x7f06028f
			public const int smartrule_temperaturepid_addFloorSensor = 2131034767;
			
			// aapt resource value: 0x7f060290
			public const int smartrule_temperaturepid_awayMode = 2131034768;
			
			// aapt resource value: 0x7f06028d
			public const int smartrule_temperaturepid_changeController = 2131034765;
			
			// aapt resource value: 0x7f06028e
			public const int smartrule_temperaturepid_changeControllerMsg = 2131034766;
			
			// aapt resource value: 0x7f060289
			public const int smartrule_temperaturepid_derivative = 2131034761;
			
			// aapt resource value: 0x7f060283
			public const int smartrule_temperaturepid_group_controller = 2131034755;
			
			// aapt resource value: 0x7f060291
			public const int smartrule_temperaturepid_group_limit = 2131034769;
			
			// aapt resource value: 0x7f060292
			public const int smartrule_temperaturepid_group_limit_desc = 2131034770;
			
			// aapt resource value: 0x7f06028a
			public const int smartrule_temperaturepid_group_output = 2131034762;
			
			// aapt resource value: 0x7f060285
			public const int smartrule_temperaturepid_group_pid = 2131034757;
			
			// aapt resource value: 0x7f060286
			public const int smartrule_temperaturepid_group_pid_desc = 2131034758;
			
			// aapt resource value: 0x7f060293
			public const int smartrule_temperaturepid_group_temperature_desc = 2131034771;
			
			// aapt resource value: 0x7f060294
			public const int smartrule_temperaturepid_group_temperature_desc_value = 2131034772;
			
			// aapt resource value: 0x7f060288
			public const int smartrule_temperaturepid_integral = 2131034760;
			
			// aapt resource value: 0x7f060280
			public const int smartrule_temperaturepid_mode = 2131034752;
			
			// aapt resource value: 0x7f060282
			public const int smartrule_temperaturepid_mode_cooling = 2131034754;
			
			// aapt resource value: 0x7f060281
			public const int smartrule_temperaturepid_mode_heating = 2131034753;
			
			// aapt resource value: 0x7f060287
			public const int smartrule_temperaturepid_proportional = 2131034759;
			
			// aapt resource value: 0x7f06028c
			public const int smartrule_temperaturepid_pulseWidth = 2131034764;
			
			// aapt resource value: 0x7f060284
			public const int smartrule_temperaturepid_setController = 2131034756;
			
			// aapt resource value: 0x7f060295
			public const int smartrule_temperaturepid_temperature = 2131034773;
			
			// aapt resource value: 0x7f06020f
			public const int smartrule_timer_addTrigger = 2131034639;
			
			// aapt resource value: 0x7f060212
			public const int smartrule_timer_delay = 2131034642;
			
			// aapt resource value: 0x7f060211
			public const int smartrule_timer_delayTitle = 2131034641;
			
			// aapt resource value: 0x7f060214
			public const int smartrule_timer_ensureRemove = 2131034644;
			
			// aapt resource value: 0x7f060213
			public const int smartrule_timer_removeDevice = 2131034643;
			
			// aapt resource value: 0x7f060216
			public const int smartrule_timer_startupDelay = 2131034646;
			
			// aapt resource value: 0x7f060215
			public const int smartrule_timer_startupDelayTitle = 2131034645;
			
			// aapt resource value: 0x7f060210
			public const int smartrule_timer_targetDevice = 2131034640;
			
			// aapt resource value: 0x7f06020e
			public const int smartrule_timer_triggerList = 2131034638;
			
			// aapt resource value: 0x7f06012f
			public const int smartrule_upload_error_text = 2131034415;
			
			// aapt resource value: 0x7f060130
			public const int smartrule_upload_error_title = 2131034416;
			
			// aapt resource value: 0x7f06012e
			public const int smartrule_upload_retry = 2131034414;
			
			// aapt resource value: 0x7f060131
			public const int smartrule_zone_alias = 2131034417;
			
			// aapt resource value: 0x7f060155
			public const int smartrules_action_title_one = 2131034453;
			
			// aapt resource value: 0x7f060154
			public const int smartrules_add_action = 2131034452;
			
			// aapt resource value: 0x7f06013b
			public const int smartrules_info_disable = 2131034427;
			
			// aapt resource value: 0x7f06013c
			public const int smartrules_info_enable = 2131034428;
			
			// aapt resource value: 0x7f06013a
			public const int smartrules_info_uninstall = 2131034426;
			
			// aapt resource value: 0x7f06013d
			public const int smartrules_manualOverrideTitle = 2131034429;
			
			// aapt resource value: 0x7f060137
			public const int smartrules_menu_actions = 2131034423;
			
			// aapt resource value: 0x7f060135
			public const int smartrules_menu_info = 2131034421;
			
			// aapt resource value: 0x7f060136
			public const int smartrules_menu_schedule = 2131034422;
			
			// aapt resource value: 0x7f060138
			public const int smartrules_menu_settings = 2131034424;
			
			// aapt resource value: 0x7f060134
			public const int smartrules_monitor = 2131034420;
			
			// aapt resource value: 0x7f060133
			public const int smartrules_search = 2131034419;
			
			// aapt resource value: 0x7f060139
			public const int smartrules_selectrule = 2131034425;
			
			// aapt resource value: 0x7f060011
			public const int status_bar_notification_info_overflow = 2131034129;
			
			// aapt resource value: 0x7f050453
			public const int sunEvents_sunriseAdjustText = 2131035219;
			
			// aapt resource value: 0x7f050454
			public const int sunEvents_sunriseAt = 2131035220;
			
			// aapt resource value: 0x7f050455
			public const int sunEvents_sunsetAdjustText = 2131035221;
			
			// aapt resource value: 0x7f050456
			public const int sunEvents_sunsetAt = 2131035222;
			
			// aapt resource value: 0x7f050457
			public const int sunEvents_today = 2131035223;
			
			// aapt resource value: 0x7f050458
			public const int sunEvents_tomorrow = 2131035224;
			
			// aapt resource value: 0x7f050459
			public const int temperature_format = 2131035225;
			
			// aapt resource value: 0x7f05045a
			public const int thermo_info_formatter = 2131035226;
			
			// aapt resource value: 0x7f05045b
			public const int title_admin = 2131035227;
			
			// aapt resource value: 0x7f05045c
			public const int title_device_locked = 2131035228;
			
			// aapt resource value: 0x7f05045d
			public const int title_ok = 2131035229;
			
			// aapt resource value: 0x7f05045e
			public const int title_rename_section = 2131035230;
			
			// aapt resource value: 0x7f05045f
			public const int toastInternetConnectionLost = 2131035231;
			
			// aapt resource value: 0x7f050460
			public const int until_next_event = 2131035232;
			
			// aapt resource value: 0x7f050461
			public const int until_x = 2131035233;
			
			// aapt resource value: 0x7f050462
			public const int welcome_admin = 2131035234;
			
			// aapt resource value: 0x7f060126
			public const int widget_add_new = 2131034406;
			
			// aapt resource value: 0x7f060127
			public const int widget_alarm_state00_disarmed = 2131034407;
			
			// aapt resource value: 0x7f060128
			public const int widget_alarm_state01_arming = 2131034408;
			
			// aapt resource value: 0x7f060129
			public const int widget_alarm_state02_armed = 2131034409;
			
			// aapt resource value: 0x7f06012a
			public const int widget_alarm_state03_active = 2131034410;
			
			// aapt resource value: 0x7f060339
			public const int widget_brightness = 2131034937;
			
			// aapt resource value: 0x7f06033b
			public const int widget_co2 = 2131034939;
			
			// aapt resource value: 0x7f060123
			public const int widget_floodsensor_dry = 2131034403;
			
			// aapt resource value: 0x7f060124
			public const int widget_floodsensor_level1 = 2131034404;
			
			// aapt resource value: 0x7f060125
			public const int widget_floodsensor_level2 = 2131034405;
			
			// aapt resource value: 0x7f060120
			public const int widget_hue_off = 2131034400;
			
			// aapt resource value: 0x7f06033a
			public const int widget_humidity = 2131034938;
			
			// aapt resource value: 0x7f06033c
			public const int widget_rain = 2131034940;
			
			// aapt resource value: 0x7f060337
			public const int widget_temperature = 2131034935;
			
			// aapt resource value: 0x7f060330
			public const int widget_text01_off = 2131034928;
			
			// aapt resource value: 0x7f06032f
			public const int widget_text01_on = 2131034927;
			
			// aapt resource value: 0x7f060332
			public const int widget_text02_off = 2131034930;
			
			// aapt resource value: 0x7f060331
			public const int widget_text02_on = 2131034929;
			
			// aapt resource value: 0x7f060334
			public const int widget_text17_off = 2131034932;
			
			// aapt resource value: 0x7f060333
			public const int widget_text17_on = 2131034931;
			
			// aapt resource value: 0x7f050463
			public const int widget_text18_last = 2131035235;
			
			// aapt resource value: 0x7f060336
			public const int widget_text18_off = 2131034934;
			
			// aapt resource value: 0x7f060335
			public const int widget_text18_on = 2131034933;
			
			// aapt resource value: 0x7f060338
			public const int widget_windspeed = 2131034936;
		}
	}
}
#pragma warning restore 1591
