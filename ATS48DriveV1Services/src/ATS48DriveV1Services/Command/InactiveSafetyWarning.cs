/*
 * Shows a danger-level safety popup that has no buttons. The constructor fills the hazard,
 * avoidance and consequence statements from resources and leaves the title as a single space.
 * ChangeUICulture reloads the same three statements, so the popup's text follows later culture
 * changes.
 */
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.UICommons;
using System.Windows.Forms;
using System.Drawing;
using GUIDeviceLibrary.SafetyPopup;
using SafetyParams = DD.FM.Architecture.SafetyParams;
namespace ATS48DriveV1Services.Command
{
    /// <summary>
    /// This class displays the danger safety dialog box.
    /// </summary>
    public class InactiveSafetyWarning : GenericSafetyDialogBox
    {
        #region Constructor

        /// <summary>
        /// Danger popup with no buttons. Its hazard, avoidance and consequence texts come from
        /// resources.
        /// </summary>
        public InactiveSafetyWarning()
            : base(SafetyParams.eSafetyType.DANGER, Properties.Resources.MESSAGE_DANGER, SafetyParams.ePopupButtonType.NO_BUTTONS)
        {
            // The title is blank. All content is in the three statements.
            this.Title = " ";
            this.StatementOfHazard = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogHeader;
            this.StatementOfAvoidance = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogBody;
            this.StatementOfConsequence = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogFailure;
        }
        #endregion

        /// <summary>
        /// Reloads the three statements so they pick up the new UI culture. The title stays blank.
        /// </summary>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // newCulture itself is not read here; the text comes from the generated resources
            // class.
            this.StatementOfHazard = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogHeader;
            this.StatementOfAvoidance = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogBody;
            this.StatementOfConsequence = ATS48DriveV1Services.Properties.Resources.Message_DangerDialogFailure;
        }


        #region Private methods

        /// <summary>
        /// Sets the popup control to 409 by 234 pixels and gives each PS property binding an empty
        /// attribute name and type with the read-connection operation. ResumeLayout(false) ends the
        /// suspended layout without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.safetyPopupControl.PSBackColor.AttributeName = "";
            this.safetyPopupControl.PSBackColor.AttributeType = "";
            this.safetyPopupControl.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.safetyPopupControl.PSVisible.AttributeName = "";
            this.safetyPopupControl.PSVisible.AttributeType = "";
            this.safetyPopupControl.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            this.safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            this.safetyPopupControl.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.safetyPopupControl.Size = new System.Drawing.Size(409, 234);
            // 
            // InactiveSafetyWarning
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "InactiveSafetyWarning";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.READ_CONNECTION;
            this.ResumeLayout(false);

        }

        #endregion Private methods;

    }
}
