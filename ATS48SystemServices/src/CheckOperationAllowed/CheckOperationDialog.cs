using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;

namespace ATS48SystemServices.CheckOperationAllowed
{
    /// <summary>
    /// Asks the user whether the factory settings of a drive in configuration fault (CFF) are to be
    /// restored; OK answers mrFactorySettings, anything else mrCancel.
    /// </summary>
    public class CheckOperationDialog
    {
        public enum ModalResult
        {
            mrCancel,
            mrFactorySettings
        }

        public static ModalResult ShowModal(SystemDeviceBrick systemDevice)
        {
            DD.FM.MsgConf conf = new DD.FM.MsgConf(DD.FM.MsgIco.ICO_WARNING, DD.FM.MsgStyle.ModalApp, DD.FM.MsgBt.OC, Properties.Resources.CHECK_OPERATION_HEADER);
            DD.FM.MsgBt answer = systemDevice.functionManager.DisplayMessageDialogBox(conf, new List<string>() { Properties.Resources.CHECK_OPERATION_TEXT });
            return answer == DD.FM.MsgBt.OK ? ModalResult.mrFactorySettings : ModalResult.mrCancel;
        }
    }
}
