using DD.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using ZephyrDriveV1Services.Properties;

namespace ZephyrDriveV1Services.Common
{
    /// <summary>
    /// Danger popup shown when a download to the drive stops before its end.
    /// </summary>
    public class TransferInterruptionDangerScreen : GenericSafetyDialogBox
    {
        public TransferInterruptionDangerScreen()
            : base(eSafetyType.SafetyDanger, Resources.MESSAGE_DANGER, ePopupButtonType.Default)
        {
            Title = " ";
            StatementOfHazard = Resources.TransferInterruption_Hazard;
            StatementOfAvoidance = Resources.TransferInterruption_Avoidance;
            StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }
    }
}
