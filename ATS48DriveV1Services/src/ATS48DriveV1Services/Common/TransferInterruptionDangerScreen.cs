/*
 * Builds a danger-level safety popup with no buttons, filling its message, hazard, avoidance and
 * consequence texts from the assembly resources.
 */
using GUIDeviceLibrary.SafetyPopup;
using SafetyParams = DD.FM.Architecture.SafetyParams;

namespace ATS48DriveV1Services.Common
{
    /// <summary>
    /// Danger popup shown when a transfer with the device stops before its end.
    /// </summary>
    public class TransferInterruptionDangerScreen : GenericSafetyDialogBox
    {
        public TransferInterruptionDangerScreen()
            : base(SafetyParams.eSafetyType.DANGER, Properties.Resources.MESSAGE_DANGER, SafetyParams.ePopupButtonType.NO_BUTTONS)
        {
            // The title is a single space. The main danger text comes from the message passed to
            // the base constructor.
            this.Title = " ";
            this.StatementOfHazard = Properties.Resources.TransferInterruption_Hazard;
            this.StatementOfAvoidance = Properties.Resources.TransferInterruption_Avoidance;
            this.StatementOfConsequence = Properties.Resources.Message_DangerDialogFailure;
        }
    }
}
