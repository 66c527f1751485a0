using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev;

namespace ATS48DriveV1Services.Common
{
    /// <summary>
    /// Service writing a single parameter to the drive while it is online.
    /// </summary>
    public class SpecialWriteParameters : TransfertService
    {
        private readonly DeviceBrick deviceBrick;
        bool isOnlineMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialWriteParameters"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public SpecialWriteParameters(IDeviceBrick serviceOwner)
            : base("ATS48SpecialWriteParameters", serviceOwner)
        {

        }

        /// <summary>
        /// Executes device service operation.
        /// </summary>
        /// <param name="arguments">Optional arguments for service execution.</param>
        /// <returns>
        /// Operation return value.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = new object[1];
            result[0] = false;

            // Null or empty arguments return false.
            if (arguments == null)
            {
                return result;
            }

            if (arguments.Length > 0)
            {
                // Writes only while the status is exactly "ONLINE".
                if (!GetConnectionStatus())
                {
                    return result;
                }

                // A first argument that is not an IParameter makes the call return false.
                IParameter param = arguments[0] as IParameter;
 
                if (communicationService == null)
                {
                    transfertTool.GetCommunicationServiceInstance();
                }
                
                if (communicationService != null && param != null)
                {
                    communicationService.RecheckConnection();

                    //Forcing change on attribute
                    IAttribute attribute = param.GetAttribute("Value");
                    result[0] = transfertTool.WriteParameter(param, ATS48ParameterManager.ATS48ParameterManagerBrick.ConvertToUInt16(attribute), true);

                    // The connection is dropped only after a successful write; after a failure it
                    // stays open.
                    if ((bool)result[0])
                    {
                        communicationService.Disconnect();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Check the communication is on or off
        /// </summary>
        /// <returns>Boolean, true = On</returns>
        private bool GetConnectionStatus()
        {
            // Get the communication status
            IAttribute connexionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(
                            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            if (connexionStatus != null)
            {
                // The comparison is case-sensitive, and a missing status attribute counts as
                // offline.
                return connexionStatus.AsString() == "ONLINE";
            }

            return false;
        }
    }
}
