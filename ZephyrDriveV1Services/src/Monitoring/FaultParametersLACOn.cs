using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ZephyrDriveV1Services.Monitoring
{
    public partial class FaultParameters
    {
        /// <summary>
        /// As with LAC off, over the whole fault history: each entry shows its fault code, or its own
        /// id when the value is "-" (LFt keeps its Mnemo), and the long label of that fault.
        /// </summary>
        private void UpdateFaultLACOnParameters()
        {
            foreach (IParameter param in faultHistoryList)
            {
                string code = param.GetAttribute("Value").AsString();
                if (param.Id != "LFt")
                {
                    param.GetAttribute("Mnemo").ChangeFrom(this, code != "-" ? code : param.Id);
                }

                IAttribute faultAttribute = devicePm.GetAttribute("MDL#DeviceParameters|CFG#Faults|PRM#Fault:" + code + "|ATB#LongLabel");
                if (faultAttribute != null)
                {
                    param.GetAttribute("LongLabel").ChangeFrom(this, faultAttribute.AsDisplayedValue());
                }
                displayHistoryGroup.AddParameter(param, param.Id);
            }
        }
    }
}
