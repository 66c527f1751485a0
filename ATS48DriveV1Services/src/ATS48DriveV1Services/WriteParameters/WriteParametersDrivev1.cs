using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using FunctionsManager.UserLevel;
using ArchitectureLayer.FunctionalLayer.CommonParameters;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Groups;
using RENLAVO.SysDev.Architecture;
using ATS48DriveV1Services.Common;

namespace ATS48DriveV1Services.WriteParameters
{
    /// <summary>
    /// This class allow to send or read a parameter to the device
    /// it's a synchronous service.
    /// </summary>
    [DefaultService(true)]
    public class WriteParametersDrivev1 : TransfertService
    {

        /// <summary>
        /// Parameters of the "ModbusSL_DownloadDevice" group and its direct subgroups, keyed by Id.
        /// DoExecute writes only these.
        /// </summary>
        private Dictionary<String, IParameter> toUploadDownload;

        #region Constructor
        /// <summary>
        /// Construct the services with the name and the device.
        /// </summary>
        /// <param name="serviceOwner">Device concerned by the behaviour.</param>
        public WriteParametersDrivev1(IDeviceBrick serviceOwner)
            : base("WriteSynchronizedParameter", serviceOwner)
        {
            // Built once per service. Add throws on a duplicate Id, so an Id must appear only once
            // across all models and subgroups. Subgroups are collected one level deep only.
            toUploadDownload = new Dictionary<String, IParameter>();
            IList<ParametersManager.Valorizations.Model.IModel> models = device.ParametersManager.GetModels();
            foreach (ParametersManager.Valorizations.Model.IModel model in models)
            {
                IGroup group = model.GetGroup("ModbusSL_DownloadDevice");
                if (group != null)
                {
                    IList<IParameter> list = group.GetParameters();

                    foreach (IParameter param in list)
                    {
                        toUploadDownload.Add(param.Id, param);
                    }

                    IList<IGroup> subgroup = group.GetSubgroups();

                    foreach (IGroup sub in subgroup)
                    {
                        IList<IParameter> subList = sub.GetParameters();

                        foreach (IParameter param in subList)
                        {
                            toUploadDownload.Add(param.Id, param);
                        }
                    }
                }
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Write the parameter to the device and read it back.
        /// </summary>
        /// <param name="arguments">List of argument.</param>
        /// <returns>The result of the write.</returns>
        protected override Object[] DoExecute(params Object[] arguments)
        {

            // arguments[0] must be an IParameter, otherwise the cast throws.
            IParameter param = (IParameter)arguments[0];
            bool result = false;
            ushort value = 0;

            if (communicationService == null)
            {
                transfertTool.GetCommunicationServiceInstance();
            }

            // A parameter outside the download group, or no communication service, skips all bus
            // traffic and returns false.
            if (toUploadDownload.ContainsKey(param.Id) && communicationService != null)
            {
                IAttribute att = param.GetAttribute("Value");

                // This overload always locks, writes, saves to EEPROM when asked and unlocks.
                result = transfertTool.WriteParameter(param, ATS48ParameterManager.ATS48ParameterManagerBrick.ConvertToUInt16(att), true);
                // The read-back word is stored only when the write succeeded and the word was read.
                if (result && transfertTool.ReadParameter(param, ref value))
                {
                    this.ATS48ParamMng.SetValue(param.Id, this, value);
                }

                // Closes the connection after every call, so the next call needs a new
                // communication service.
                transfertTool.Disconnect();
            }

            return new Object[1] { result };
        }

        /// <summary>
        /// End the action.
        /// </summary>
        /// <returns>void</returns>
        public override void EndExecute()
        {
            if (communicationService != null)
            {
                transfertTool.Disconnect();

            }
            base.EndExecute();
        }
        #endregion

    }
}
