using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using DD.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using ZephyrFactorySettings;
using ZephyrFactorySettings.Properties;

namespace ZephyrFunctionTools
{
    /// <summary>
    /// The danger screen before the factory settings (the panels SafetyScreenId and
    /// FactorySettingsPanelId): OK answers 1, Cancel 0.
    /// </summary>
    public class ZephyrFactorySettingPanel : GenericSafetyDialogBox
    {
        public ZephyrFactorySettingPanel()
            : base(eSafetyType.SafetyDanger, Resources.MESSAGE_DANGER, ePopupButtonType.Default)
        {
            StatementOfConsequence = Resources.MESSAGE_WARNING_TEXT;
        }

        /// <summary>Shows the panel through the function manager, given the parameters; returns its answer.</summary>
        public static object[] ShowModal(IKernel kernel, object[] modalParam)
        {
            return kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(Constants._FunctionManagerBrickPath).DisplayComplexDialogBoxNoBorder(Constants._FactorySettingsPanelId, modalParam);
        }
    }
}
