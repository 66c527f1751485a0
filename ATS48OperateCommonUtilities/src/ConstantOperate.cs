/*
 * Holds compile-time string constants that name events for the monitoring, setting and IO
 * parameter panels and for numeric up-down controls. Because they are const, other assemblies
 * embed the values when they are compiled and see a change only after they are rebuilt.
 */
namespace ATS48OperateCommonUtilities
{
    public class ConstantOperate
    {
        // Parameters Monitoring
        public const string UNREGISTER_MONITORING_EVT = "UnRegisterMonitoringParametersEvents";
        /// <summary>
        /// The monitoring and setting groups each have add, show and validated events, but only the
        /// setting group has a cancel event.
        /// </summary>
        public const string MONITORING_ADD_EVT = "MonitoringAddButtonClick";
        public const string MONITORING_SHOW_EVT = "monitoringParamControl_ShowSafety";
        public const string MONITORING_VALIDATED_EVT = "monitoringParamControl_Validated";

        // Parameters Settings
        public const string UNREGISTER_SETTING_EVT = "UnRegisterSettingParametersEvents";
        public const string SETTING_ADD_EVT = "SettingAddButtonClick";
        public const string SETTING_SHOW_EVT = "settingParamControl_ShowSafety";
        public const string SETTING_VALIDATED_EVT = "settingParamControl_Validated";
        public const string SETTING_CANCEL_EVT = "settingParamControl_Canceled";

        // Parameters IO
        public const string UNREGISTER_IO_EVT = "UnRegisterIOParametersEvents";

        // Others
        public const string NUM_UPDOWN_DECREMENT_EVT = "numUpDown_OnDecrement";
        public const string NUM_UPDOWN_INCREMENT_EVT = "numUpDown_OnIncrement";
    }
}
