using RENLAVO.SysDev.Architecture;

namespace ServiceToolsFactory
{
	/// <summary>
	/// Factory for Service tools as defined in the CommunicationService interface.
	///</summary>
	public class ServiceToolsFactory
	{
		#region Private constant
		private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66" ;
		#endregion


		/// <summary>
		/// Null deviceBrick throws here.
		/// </summary>
		public static CommunicationService.ICommunicationService GetCommonServiceToolsInstance(IDeviceBrick deviceBrick)
		{
			CommunicationService.ICommunicationService returnValue = null ;
			// talking protocol is mandatory because it decides which service will be used for device service funtionalities
			string talkingProtocol = deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol() ;
			// Exact, case-sensitive string match; the protocol id must use this lowercase
			// hyphenated form. Any other protocol, or a null id, leaves the result null, so
			// callers must handle null.
			if ( talkingProtocol == MODBUS_ID )
			{
				returnValue = new ATS48ModbusDeviceService.CommunicationServiceTool(deviceBrick) ;
			}
			return returnValue ;		
		}
	}

}
