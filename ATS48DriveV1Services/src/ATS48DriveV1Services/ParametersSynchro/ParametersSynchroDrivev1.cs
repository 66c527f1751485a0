using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ATS48DriveV1Services.Common;

namespace ATS48DriveV1Services.ParametersSynchro
{
    /// <summary>
    /// Service of ATS48ParametersSynchro used for data transfer between HMI and drive
    /// </summary>
    [DefaultService(true)]
    public class ParametersSynchroDrivev1:TransfertService
    {
        /// <summary>
        /// Searched for in every model of the device; the first model that has it wins.
        /// </summary>
        private const string GROUP_PARAMETERS_SYNCHRO = "ModbusSL_ParametersSynchro";


        /// <summary>
        /// The synchro group is read in three rotating batches, one third per run.
        /// </summary>
        private enum SynchroSet
        {
            Set1,
            Set2,
            Set3
        }

        private readonly IGroup synchroGroup;
        private List<string> exclusionParamList;
        // @Mantis 17841
        private SynchroSet synchroSets;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersSynchroDrivev1"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public ParametersSynchroDrivev1(IDeviceBrick serviceOwner)
            :base("ParametersSynchro",serviceOwner)
        {
            InitializeExclusionList();

            // get the interesting group
            // @Mantis 18114 the factory value is in standard model
            IList<IModel> models = device.ParametersManager.GetModels();
            // If no model contains the group, synchroGroup stays null.
            foreach (IModel model in models)
            {
                //  get the model in ODF by the model's name
                synchroGroup = model.GetGroup(GROUP_PARAMETERS_SYNCHRO);
                if (synchroGroup != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Executes device service operation.
        /// </summary>
        /// <param name="arguments">Optional arguments for service execution.</param>
        /// <returns>Operation return value.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = new object[1];
            bool launchServiceRes = false;
  
            if (communicationService == null)
            {
                // The call's return value is not used; the null check below relies on
                // communicationService having been set.
                transfertTool.GetCommunicationServiceInstance();
            }

            // launch read request of service
            if (communicationService != null && synchroGroup != null)
            {

                // @Mantis 19412
                IAttribute fcs = systemDevice.ExtraDataParametersManager.GetElement(
                    "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value") as IAttribute;

                // @Mantis 19848 : Suspend the refresh when the FCS is in progress
                // While FCS is in progress, success is reported without reading and without
                // advancing the batch rotation.
                if((bool)fcs.AsObject())
                {
                    result[0] = true;
                    return result;
                }


                // Advances synchroSets, so the next call reads the next third.
                IList < IParameter > targetParameters = GetParametersByPartition(synchroGroup.GetParameters());

                // @Mantis 19805 : Launch MultipleRead with return paramtersList
                launchServiceRes = transfertTool.LaunchUploadFromList(targetParameters);
            }

            // False when no communication service could be obtained or there is no synchro group.
            result[0] = launchServiceRes;
            return result;
        }
        /// <summary>
        /// Ends the execution.
        /// </summary>
        public override void EndExecute()
        {
            // Resets the rotation so the next session starts again with the first third.
            synchroSets = SynchroSet.Set1;

            if (communicationService != null)
            {
                transfertTool.Disconnect();
            }

            base.EndExecute();
        }

        /// <summary>
        /// Gets all parameters by partition.
        /// </summary>
        /// <param name="parameterList">The parameter list.</param>
        /// <returns></returns>
        private IList<IParameter> GetParametersByPartition(ICollection<IParameter> parameterList)
        {
            int remainder;
            // Example: 10 parameters give quotient 3, remainder 1: Set1 reads 0-2, Set2 reads 3-5,
            // Set3 reads 6-9. With fewer than 3 parameters, Set1 and Set2 are empty and Set3 reads
            // them all.
            int quotient = Math.DivRem(parameterList.Count, 3, out remainder);

            // Copied into a List because ICollection has no ranged CopyTo.
            List<IParameter> parametersList = new List<IParameter>(parameterList);
            IParameter[] param = null;
            switch (synchroSets)
            {
                case SynchroSet.Set1:
                    // copy the list into double arrays
                    param = new IParameter[quotient];
                    parametersList.CopyTo(0, param, 0, quotient);
                    synchroSets = SynchroSet.Set2;
                    break;
                case SynchroSet.Set2:
                    // copy the list into double arrays
                    param = new IParameter[quotient];
                    parametersList.CopyTo(quotient, param, 0, quotient);
                    synchroSets = SynchroSet.Set3;
                    break;
                case SynchroSet.Set3:
                    // copy the list into double arrays
                    param = new IParameter[quotient + remainder];
                    parametersList.CopyTo(quotient * 2, param, 0, quotient + remainder);
                    synchroSets = SynchroSet.Set1;
                    break;
            }

            IList<IParameter> paramList = null;
            // param is null only if synchroSets holds a value outside the three enum members.
            if (param != null)
            {
                paramList = new List<IParameter>(param);
            }

            return paramList;
        }

        /// <summary>
        /// Create Exclusion list
        /// </summary>
        private void InitializeExclusionList()
        {
            // The list is created once and stays empty.
            if (exclusionParamList == null)
            {
                exclusionParamList = new List<string>();
            }
        }
    }
}
