/*
 * Writes one parameter to the drive over the communication service, but only parameters found in
 * the ModbusSL_DownloadDevice group of any model. The constructor builds that set and caches the
 * ILt and ILt2 parameters and the root device's oldCOD state attribute. Each DoExecute obtains the
 * service lazily, writes, mirrors Cod into oldCOD, re-reads ILt or ILt2 after a related write, and
 * disconnects; EndExecute disconnects again.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using DD.DefaultServicesModbus.Common;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using DD.Linker.Communication.Modbus.Architecture;
using ParametersManager.Valorizations.Parameters;
using ServiceToolsFactory;
using CommunicationService;
using System.Collections;

namespace ZephyrDriveV1Services.WriteParameters
{
    [DefaultService(true)]
    public class WriteParametersDrivev1 : CommonSyncMBService
    {
        private const string SERVICE_ID = "WriteSynchronizedParameter";

        private const string DOWNLOAD_GROUP_ID = "ModbusSL_DownloadDevice";
        IDeviceBrick device;
        IParameter paramILt;
        IParameter paramILt2;
        IAttribute attribILt;
        IAttribute attribILt2;
        IAttribute dispAttrib;
        DD.ProtMgr.Architecture.IProtocolsManagerPort protocolManager;
        /// <summary>
        /// Download set keyed by parameter Id; DoExecute writes only parameters whose Id is a key
        /// here.
        /// </summary>
        Dictionary<string, IParameter> toUploadDownload = new Dictionary<string, IParameter>();
        readonly RENLAVO.SysDev.Architecture.DeviceBrick systemDevice;
        private IAttribute oldCodValueAttr;
        public WriteParametersDrivev1(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            device = serviceOwner;
            IList<IModel> ModelList = device.ParametersManager.GetModels();

            // oldCOD lives on the root device's extra-data parameters, so the root is found first.
            systemDevice = (DeviceBrick)this.GetRootDevice((DeviceBrick)device);
            IGroup group;


            IModel model = this.device.ParametersManager.GetModel("DeviceParameters");
            if (model != null)
            {
                paramILt = model.GetConfiguration("Set").GetParameter("ILt");
                paramILt2 = model.GetConfiguration("Set2").GetParameter("ILt2");
                if (paramILt != null)
                {
                    attribILt = paramILt.GetAttribute("Value");
                    dispAttrib = paramILt.GetAttribute("DisplayedValue");
                }
                if (paramILt2 != null)
                {
                    attribILt2 = paramILt2.GetAttribute("Value");
                    // When both parameters exist, the ILt2 DisplayedValue replaces the ILt one.
                    dispAttrib = paramILt2.GetAttribute("DisplayedValue");
                }
            }

            if (systemDevice != null)
            {
                oldCodValueAttr = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value");
            }

            // Gathers the download group's parameters and those of its direct subgroups in every
            // model; Dictionary.Add throws ArgumentException if two of them share an Id.
            foreach (IModel item in ModelList)
            {
                group = item.GetGroup(DOWNLOAD_GROUP_ID);
                if (group != null)
                {
                    foreach (IParameter parameter in group.GetParameters())
                    {
                        toUploadDownload.Add(parameter.Id, parameter);
                    }

                    foreach (IGroup subgroup in group.GetSubgroups())
                    {
                        foreach (IParameter parameter in subgroup.GetParameters())
                        {
                            toUploadDownload.Add(parameter.Id, parameter);
                        }
                    }
                }
            }


            this.protocolManager = device.ProtocolsManager;

        }

        /// <summary>
        /// Climbs ParentDevice until there is no parent or the device is its own parent.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick root = deviceBrick;
            while (root.ParentDevice != null && root.ParentDevice != root) root = root.ParentDevice;
            return root;
        }

        #region Communication

        private ICommunicationService communicationService;

        private void GetCommunicationServiceInstance()
        {
            this.communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance(this.device);
        }
        #endregion

        #region Override
       
        /// <summary>
        /// arguments[0] must be the IParameter to write. Returns {true} only when the write
        /// succeeded; a parameter outside the download set is not written and gives {false}.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            IParameter parameter = (IParameter)arguments[0];
            bool result = false;
            ushort val = 0;
            // The communication service is obtained on first use and kept for later calls.
            if (this.communicationService == null)
            {
                this.GetCommunicationServiceInstance();
            }
            this.ReadTransferConfig(kernel);

            IAttribute attr;

            if (toUploadDownload.ContainsKey(parameter.Id))
            {
                // The connection is rechecked before each write, since the previous call ended by
                // disconnecting.
                this.communicationService.RecheckConnection();
                attr = parameter.GetAttribute("Value");

                result = this.communicationService.WriteParameter(parameter, attr);

                if (parameter.Id == "Cod" && oldCodValueAttr != null)
                {
                    // oldCOD records "1" when Cod was written as hex 1 and "0" for any other
                    // value.
                    if (attr.AsHexString() == "1")
                    {
                        oldCodValueAttr.ChangeFromString(this, "1");
                    }
                    else
                    {
                        oldCodValueAttr.ChangeFromString(this, "0");
                    }
                }

                // Writing ILt or In is followed by reading ILt back into its Value; for example,
                // writing In also refreshes ILt.
                if (parameter.Id == "ILt" || parameter.Id == "In")
                {
                    this.communicationService.ReadParameter(paramILt, ref val);

                    attribILt.ChangeFrom(this, val);
                }
                // Same refresh for the second set: writing ILt2 or In2 re-reads ILt2.
                if (parameter.Id == "ILt2" || parameter.Id == "In2")
                {
                    this.communicationService.ReadParameter(paramILt2, ref val);

                    attribILt2.ChangeFrom(this, val);
                }
                // Disconnects after every write; EndExecute disconnects again if the service is
                // still held.
                communicationService.Disconnect();
            }

            return new object[] { result };
        }

        public override void EndExecute()
        {
            if (this.communicationService != null)
            {
                this.communicationService.Disconnect();
            }
            base.EndExecute();
        }
        #endregion





    }
}
