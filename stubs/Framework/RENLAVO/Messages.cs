// Stand-in for the framework's message-box settings under the RENLAVO.FM namespace (outside the project),
// which RENLAVO.SysDev.System uses; the function manager shows them as it shows DD.FM's.
namespace RENLAVO.FM
{
    public enum MsgIco
    {
        Information,
        Error
    }

    public enum MsgStyle
    {
        OK,
        OK_CANCEL
    }

    public class MsgConf
    {
        public MsgIco iconType;
        public MsgStyle buttonsList;
        public string title;
    }
}
