/*
 * Answers which functions to hide or show for a given FDT/DTM context phase. DoExecute reads the
 * phase from its first argument and returns two string arrays: the available targets and the
 * unselected targets. In the offline project phase the unselected list names factory settings and
 * macro configurations. Every other phase gets two empty arrays.
 */
using System;

using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using FunctionsManager.UserLevel;
using FunctionsManager;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Architecture.Attributes;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture.Common;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations;
using ArchitectureLayer.Services;

namespace ATS48DriveV1Services.Common
{
    class ATS48GetFunctionsIdToHideOrShow : SynchronousService
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ATS48GetFunctionsIdToHideOrShow"/> class.
        /// </summary>
        /// <param name="serviceOwner">serviceOwner owner.</param>
        public ATS48GetFunctionsIdToHideOrShow(IServiceOwner serviceOwner)
            : base("GetFunctionsIdToHideOrShow", serviceOwner)
        {
            // The cast throws InvalidCastException when the owner is not a DeviceBrick, so
            // construction fails for any other owner.
            DeviceBrick device = (DeviceBrick)serviceOwner;


        }
        #endregion

        #region Methods

        /// <summary>
        /// Invoke the service
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        protected override Object[] DoExecute(params Object[] arguments)
        {
            // arguments must hold at least one element that unboxes to FdtDtmContextPhase;
            // otherwise this line throws.
            FdtDtmContextPhase contextPhase = (FdtDtmContextPhase)arguments[0];
            string[] availableTargetList = new string[0];
            string[] unSelectedTargetList = new string[0];
            switch (contextPhase)
            {
                case FdtDtmContextPhase.OfflineProject:
                    availableTargetList = new string[0];

                    unSelectedTargetList = new string[] {"SetFactorySettings","SetMacroConfigurations"};
                    break;

            }
            // The order is fixed: index 0 holds the available targets and index 1 the unselected
            // targets.
            return new Object[2] { availableTargetList, unSelectedTargetList };
        }
        #endregion
    }
}
