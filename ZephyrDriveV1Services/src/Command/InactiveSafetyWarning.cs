/*
 * Shows a danger-level safety popup whose hazard, avoidance and consequence statements come from
 * localized resources.
 */
using System.Globalization;
using DD.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using ZephyrDriveV1Services.Properties;

namespace ZephyrDriveV1Services.Command
{
    public class InactiveSafetyWarning : GenericSafetyDialogBox
    {
        public InactiveSafetyWarning()
            : base(eSafetyType.SafetyDanger, Resources.MESSAGE_DANGER, ePopupButtonType.Default)
        {
            // A single space leaves the title visibly blank.
            Title = " ";

            StatementOfHazard = Resources.Message_DangerDialogHeader;
            StatementOfAvoidance = Resources.Message_DangerDialogBody;
            StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }

        /// <summary>
        /// Rereads the three statements from resources so they follow the resource lookup's
        /// culture; newCulture itself is not used, and the title and main message are not
        /// refreshed.
        /// </summary>
        public override void ChangeUICulture(CultureInfo newCulture)
        {
            StatementOfHazard = Resources.Message_DangerDialogHeader;
            StatementOfAvoidance = Resources.Message_DangerDialogBody;
            StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }

        #region Initialization

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // safetyPopupControl
            // 
            safetyPopupControl.PSBackColor.AttributeName = "";
            safetyPopupControl.PSBackColor.AttributeType = "";
            safetyPopupControl.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            safetyPopupControl.PSVisible.AttributeName = "";
            safetyPopupControl.PSVisible.AttributeType = "";
            safetyPopupControl.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            safetyPopupControl.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            safetyPopupControl.Size = new System.Drawing.Size(409, 234);
            // 
            // InactiveSafetyWarning
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "InactiveSafetyWarning";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Read;
            ResumeLayout(false);
        }

        #endregion
    }
}
