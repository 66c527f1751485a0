/*
 * Fills displayHistoryGroup with fault history taken from one of two parameter sets, chosen by the
 * device's LAC value. The constructor collects both sets once. Each set is a group's parameters
 * plus those of its direct subgroups. The constructor then fills the display group. Every
 * DoExecute reads LAC again, rebuilds the group and always returns true. A persist flag, read from
 * the system extra-data parameter manager, decides whether mnemonics and long labels are derived
 * from fault values or whether mnemonics are simply reset to parameter ids.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Collections;

namespace ZephyrDriveV1Services.Monitoring
{
    public partial class FaultParameters : SynchronousService
    {
        private const string SERVICE_ID = "FaultHistoryService";
        private readonly DeviceBrick deviceBrick;
        private IParametersManagerPort devicePm;
        private UInt32EnumAttribute attributeLAC;
        private IList<IParameter> faultHistoryList = new List<IParameter>();
        private IGroup faultGroup;
        private IGroup displayHistoryGroup;      
        private IList<IParameter> FaultHistoryParameters;
        /// <summary>
        /// Full id of the system extra-data parameter manager element that holds the persist flag
        /// read by GetPersistAttributeAsBoolean.
        /// </summary>
        private const string systemExtraDataPMFullId = "ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private IGroup faultGroup_LAC_off;
        private IList<IParameter> FaultHistoryParameters_LAC_Off;
        private IKernel f_kernel;
        private IAttribute persistAttribute;

        public FaultParameters(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
            devicePm = deviceBrick.ParametersManager;
            this.f_kernel = serviceOwner.Kernel;

            // Both parameter sets must be built before UpdateFaultGroup runs, because it adds
            // their members to displayHistoryGroup.
            GetFaultParameters();
            GetFaultParamaterforLAC_Off();
            UpdateFaultGroup( GetLACValue() );
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] functionResult = new object[1];
            functionResult[0] = true;

            UpdateFaultGroup( GetLACValue() );            
            return functionResult;
        }

        private bool GetLACValue()
        {
            attributeLAC = (UInt32EnumAttribute)devicePm.GetAttribute("MDL#DeviceParameters|CFG#Conf|PRM#LAC|ATB#Value");
            // The cast requires the attribute to hold a boxed UInt32. Zero means LAC off, and any
            // other value means on.
            if ((UInt32)attributeLAC.AsObject() == 0)
            {
                return false;
            }
            return true;
        }

        private void GetFaultParameters()
        {
            faultGroup = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.LastHistory");
            displayHistoryGroup = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.DispalyHistory");
            
            FaultHistoryParameters = faultGroup.GetParameters();
            // Only one level of subgroups is flattened into the list; parameters of deeper
            // subgroups are not collected.
            foreach (IGroup subGroup in faultGroup.GetSubgroups())
            {
                foreach (IParameter param in subGroup.GetParameters())
                {
                    FaultHistoryParameters.Add(param);
                }
            }
        }

        private void GetFaultParamaterforLAC_Off()
        {
            faultGroup_LAC_off = (IGroup)devicePm.GetElement("MDL#DeviceParameters|GRP#FaultDataSources.TVFault.LastHistory.LAC_OFF");
            FaultHistoryParameters_LAC_Off = faultGroup_LAC_off.GetParameters();
             foreach (IGroup subGroup in faultGroup_LAC_off.GetSubgroups())
            {
                foreach (IParameter param in subGroup.GetParameters())
                {
                    FaultHistoryParameters_LAC_Off.Add(param);
                }
            }
        }

        /// <summary>
        /// displayHistoryGroup is cleared before it is refilled, so it only ever holds the set for the
        /// current LAC state; the persist flag chooses between real fault labels and plain
        /// parameter ids.
        /// </summary>
        private void UpdateFaultGroup(bool isLACOn)
        {
            // The flag is read on every update, so a change to it takes effect at the next
            // DoExecute.
            bool flag = GetPersistAttributeAsBoolean();
            if (isLACOn)
            {
                displayHistoryGroup.Clear();
                // faultHistoryList is reassigned only on the LAC-on path, and it is the list the
                // default LAC-on update walks.
                faultHistoryList = FaultHistoryParameters;
                if (flag)
                {
                    this.UpdateFaultLACOnParameters();
                    return;
                }
                this.UpdateDefaultFaultLACOnParameters();
            }
            else
            {
                this.displayHistoryGroup.Clear();
                if (flag)
                {
                    this.UpdateFaultLACOffParameters();
                    return;
                }
                this.UpdateDefaultFaultLACOffParameters();
            }
        }

        private void UpdateFaultLACOffParameters()
        {
            foreach (IParameter param in this.FaultHistoryParameters_LAC_Off)
            {
                IAttribute faultNAttribute = param.GetAttribute("Value");
                // The fault value names an entry in the Faults configuration; for example a value
                // X gives "Fault:X", whose LongLabel attribute is then looked up and may come back
                // null.
                String name = "Fault:" + faultNAttribute.AsString();
                IAttribute faultAttribute = devicePm.GetAttribute("MDL#DeviceParameters|CFG#Faults|PRM#" + name + "|ATB#LongLabel");                
                
               // The parameter with id LFt keeps its Mnemo untouched; only its LongLabel is
               // refreshed and it is still added to the display group.
               if (param.Id != "LFt")
               {
                    // A value other than "-" is copied into Mnemo, and only when it differs from
                    // the displayed Mnemo; "-" resets Mnemo to the parameter id.
                    if (faultNAttribute.AsString() != "-")
                    {
                        // update MNEMO only if it is having some fault
                        if (!(param.GetAttribute("Mnemo").AsDisplayedValue().Equals(param.GetAttribute("Value").AsString())))
                        {
                            param.GetAttribute("Mnemo").ChangeFrom(this, param.GetAttribute("Value").AsString());
                        }
                    }
                    else
                    {
                        param.GetAttribute("Mnemo").ChangeFrom(this, param.Id.ToString());
                    }
               }

                if (faultAttribute != null)
                {
                    param.GetAttribute("LongLabel").ChangeFrom(this, faultAttribute.AsDisplayedValue());
                }
                else 
                {
                    // Without a matching fault label, the current LongLabel is written back as it
                    // is.
                    param.GetAttribute("LongLabel").ChangeFrom(this, param.GetAttribute("LongLabel").AsString());
                }
                // Each parameter is added under its own id, so the display group mirrors the
                // LAC-off set in order.
                displayHistoryGroup.AddParameter(param, param.Id);
            }
            
        }
        private void UpdateDefaultFaultLACOnParameters()
        {
            foreach (IParameter param in faultHistoryList)
            {
                    // Without the persist flag, every mnemonic falls back to the parameter id and
                    // no fault label is looked up.
                    param.GetAttribute("Mnemo").ChangeFrom(this, param.Id);
                    if (param.Id == "LFt")
                    {
                        string fault = param.GetAttribute("Value").AsString();
                    }
                    displayHistoryGroup.AddParameter(param, param.Id);                                
            }
        }

        private void UpdateDefaultFaultLACOffParameters()
        {
            foreach (IParameter param in this.FaultHistoryParameters_LAC_Off)
            {
                param.GetAttribute("Mnemo").ChangeFrom(this, param.Id);
                // Same fallback as the LAC-on default path, applied to the LAC-off set.
                this.displayHistoryGroup.AddParameter(param, param.Id);
            }
            
        }

       
        private bool GetPersistAttributeAsBoolean()
        {
            // The flag defaults to true when either the element or the attribute is missing, which
            // selects the label-deriving updates.
            bool flag = true;
            ParametersManagerBrick element = this.f_kernel.ElementsProvider.GetElement<ParametersManagerBrick>(systemExtraDataPMFullId);
            if (element != null)
            {
                this.persistAttribute = element.parameterManagerPort.GetAttribute("MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist");
                if (this.persistAttribute != null)
                {
                    flag = this.persistAttribute.AsBoolean();
                    return flag;
                }
            }
            return flag;
        }
    }
}
