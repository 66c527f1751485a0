// Stand-in for the framework's message-box settings (outside the project): what the function manager's
// message box shows, and the message box shown through it. The project spells some members two ways;
// both are here.
namespace DD.FM
{
    public enum MsgIco
    {
        Information,
        ICO_WARNING,
        WARNING,
        Error
    }

    public enum MsgStyle
    {
        App,
        ModalApp,
        STYLE_CUSTOM,
        OK,
        OK_CANCEL
    }

    /// <summary>The buttons of a message box (OC: OK and Cancel), and the one the user pressed.</summary>
    public enum MsgBt
    {
        OK,
        Ok,
        OC,
        CANCEL
    }

    public class MsgConf
    {
        public MsgIco iconType;
        public MsgStyle buttonsList;
        public MsgBt buttons;
        public MsgBt defaultResultButton;
        public string title;

        public MsgConf()
        {
        }

        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            iconType = icon;
            buttonsList = style;
            this.buttons = buttons;
            this.title = title;
        }

        /// <summary>True when the box offers Cancel besides OK.</summary>
        public bool WithCancel { get { return buttons == MsgBt.OC || buttonsList == MsgStyle.OK_CANCEL; } }
    }

    /// <summary>A message box shown by the kernel's function manager.</summary>
    public static class CommonMessageBox
    {
        public static MsgBt ShowModal(MsgConf configuration, System.Collections.Generic.List<string> messages, ArchitectureLayer.Architecture.IKernel kernel)
        {
            return System.Linq.Enumerable.First(kernel.ElementsProvider.GetElements<DD.FM.Architecture.FunctionsManagerBrick>()).DisplayMessageDialogBox(configuration, messages);
        }
    }
}
