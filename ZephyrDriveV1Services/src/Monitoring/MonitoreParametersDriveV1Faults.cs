using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ZephyrDriveV1Services.Monitoring
{
    public partial class MonitoreParametersDriveV1
    {
        /// <summary>
        /// Reads the drive's fault (InF) into the command panel, then the fault history that LAC
        /// selects (LastHistory when on, its LAC_OFF part when off). Returns false at the first failed
        /// read.
        /// </summary>
        private bool GetFaultStatusResult()
        {
            IAttribute inFAttribute = GetInFAttribute();
            if (inFAttribute != null)
            {
                ShowFaultInCommandPanel(inFAttribute.AsDisplayedValue(), inFAttribute.AsString());
            }

            faultHistoryList = IsLAC_On ? FaultHistoryParameters : FaultHistoryParameters_LAC_Off;
            foreach (IParameter faultParameter in faultHistoryList)
            {
                ushort value = 0;
                if (!communicationService.ReadParameter(faultParameter, ref value))
                {
                    return false;
                }
                faultParameter.GetAttribute("Value").ChangeFrom(this, value);
            }
            return true;
        }
    }
}
