/*
 * Locks or unlocks a device by reading and writing one code parameter through communication
 * services, and keeps two data source attributes in line with the locally held code. The
 * constructor looks up the parameter and attributes by path, sets online mode from the working
 * physical protocol, and subscribes to changes of the local code attribute. Lock and UnLock each
 * read the device value first and write only when it has to flip. They then set the local code
 * attribute, whose ValueChanged handler calls UpdateLockingStatus. Each read or write opens its
 * own service tool connection and closes it afterwards.
 */
using System;
using System.Globalization;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using DD.ProtMgr.Architecture;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Enum;

using CommunicationService;
using ServiceToolsFactory;
using ZephyrFactorySettings;

namespace ZephyrProtection
{
    public class ProtectionManager
    {
        const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        const string SERVICE_READ_PARAMETER = "READ_PARAMETER";
        const string SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        const int TIME_OUT = 30000;
        private readonly IDeviceBrick iDeviceBrick;
 	    private IParameter iParameterCOD;
 	    private IAttribute iAttributeCod;
 	    /// <summary>
 	    /// Stays null outside online mode, which is why callers reach it with the null-conditional
 	    /// operator.
 	    /// </summary>
 	    private ICommunicationService communicationService;
 	    /// <summary>
 	    /// Set once in the constructor, and decides whether communicationService is created at all.
 	    /// </summary>
 	    private bool isOnlineMode;
        private IAttribute connexionAttribute;
        private IAttribute protectionAttribute;
        private IAttribute dataSourceDataSet;
        private IAttribute dataSourceDevice;
        private UInt32EnumAttribute attributeCoD;

        //-----------------------------------------------------------------------------------------
        // ENGINEERING TOOL
        //-----------------------------------------------------------------------------------------
        private ServiceTool serviceTool;
        
        
        /// <summary>
        /// Order matters: GetOnlineMode must run before GetCommunicationServiceInstance, which
        /// creates the service only when online mode is set. The device brick is stored first
        /// because every later step reads it.
        /// </summary>
        public ProtectionManager(IDeviceBrick deviceBrick) {
 		    serviceTool = new ServiceTool(deviceBrick);
 		    iDeviceBrick = deviceBrick;
 		    GetCoDParameters();
 		    GetOnlineMode();
 		    GetCommunicationServiceInstance();
 		    InitializeParameterChangeActions();
 		    GetConnectionStatus();
 	    }

 	    ~ProtectionManager() {
 	    }

 	    private void GetCoDParameters() {
 		    iParameterCOD = iDeviceBrick.ParametersManager.GetElement ("MDL#DeviceParameters|CFG#Conf|PRM#Cod")  as IParameter;
 	    }

 	    private void GetOnlineMode()  {
 		    string sPhysProtId = iDeviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol();
 		    // Plain string equality, so any other protocol identifier, or a null one, leaves the
 		    // manager offline.
 		    isOnlineMode = ( sPhysProtId == "59629a40-285f-11db-a98b-0800200c9a66" );
 	    }

 	    private void InitializeParameterChangeActions() {
            attributeCoD = ( UInt32EnumAttribute ) iDeviceBrick.ParametersManager.GetAttribute ( "MDL#DeviceParameters|CFG#Conf|PRM#Cod|ATB#Value" );
            iAttributeCod = iDeviceBrick.ParametersManager.GetAttribute ( "MDL#DeviceParameters|CFG#ProtectionData|ATB#CodValue" );

            ParametersManagerBrick extraData = iDeviceBrick.Kernel.ElementsProvider.GetElement<ParametersManagerBrick> ("ATS22#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            dataSourceDataSet = extraData.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value");
            dataSourceDevice = extraData.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value");
            // If the cast yields no attribute, no handler is attached, so changes to the code
            // never reach UpdateLockingStatus.
            if( attributeCoD != null ) {
                attributeCoD.ValueChanged += new IAttributeValueChangedHandler(attributeCoD_ValueChanged); 
 		    }
 	    }

 	    private void GetConnectionStatus() {
            DeviceBrick deviceBrick = (DeviceBrick) GetRootDevice();
            this.connexionAttribute = deviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            this.protectionAttribute = deviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value");
 	    }

 	    private IDeviceBrick GetRootDevice() {
 		    IDeviceBrick device = this.iDeviceBrick;
 		    // Walks parent links upward, and the self-reference test stops a device that is its
 		    // own parent from looping forever.
 		    while ( device.ParentDevice != null && device.ParentDevice != device )  {
 			    device = device.ParentDevice;
 		    }
 		    return device;
 	    }

        private bool IsConnected()
        {
            string connexionStatus =  connexionAttribute.AsString ();
            // Exact, case-sensitive match, so any other status counts as disconnected.
            return connexionStatus.Equals("ONLINE");
        }

 	    private void GetCommunicationServiceInstance() {
 		    if ( isOnlineMode ) {
 			    communicationService = ServiceToolsFactory.ServiceToolsFactory.GetCommonServiceToolsInstance ( iDeviceBrick );
 		    }
 	    }

        private void UpdateLockingStatus() 
        {
            
            // Connected, both sources follow the code: 0 gives 1, and any other value, 1 or 3,
            // gives 2. Disconnected, only the data set changes, and only a code of exactly 1 gives
            // 2, so a code of 3 gives 1 there.
            if(IsConnected()) 	 	        { 
                // The cast unboxes, so the attribute must hold a boxed UInt32.
                if ((UInt32)attributeCoD.AsObject() != 0) 	 	 	        { 
                    dataSourceDevice.ChangeFrom(this, (UInt16)2); 
                    dataSourceDataSet.ChangeFrom(this, (UInt16)2); 
                } 	 	 	  
                 else  	 	 	        { 
                     dataSourceDevice.ChangeFrom(this, (UInt16)1); 
                     dataSourceDataSet.ChangeFrom(this, (UInt16)1); 
                    } 	
            }
            else
            {
                if ((UInt32)attributeCoD.AsObject() == 1)
                {
                    dataSourceDataSet.ChangeFrom(this, (UInt16)2);
                }
                else
                {
                    dataSourceDataSet.ChangeFrom(this, (UInt16)1);
                }
            }
        }

 	    private void attributeCoD_ValueChanged(object sender, IAttribute attribute) {
            UpdateLockingStatus();
 	    }

 	    public bool Lock ( bool IsUserAction ) {

 		    bool result = false;
 		    ushort value = 0;

 		    if( iParameterCOD != null)
 		    {
 			    // If the read fails, nothing is written, the local code is left as it was, and the
 			    // result stays false.
 			    if ( ReadParameter ( iParameterCOD, ref value ) ) {
 				    if ( value == 0 ) {
 					    value = 1 ;
 					    result = WriteParameter ( iParameterCOD, value ) ;
 				    } else if ( value == 1 ) {
 					    result = true ;
 				    }
                     // Only a code read from the device reaches the local code.
                     attributeCoD.ChangeFrom(this, value);
 			    }
 			    // Runs whether or not the read succeeded. Outside online mode the service is null,
 			    // and this does nothing.
 			    communicationService?.Disconnect () ;
 		    }
 		    return result ;
 	    }

 	    public bool UnLock () {
 		    bool result = false;
 		    ushort value = 0;
            string valeur =  protectionAttribute.AsString();
 		    if( iParameterCOD != null) {
 			    if ( ReadParameter ( iParameterCOD, ref value ) ) {
 				    // Any value other than 1, such as 0, counts as already unlocked, so it
 				    // succeeds without a write.
 				    if ( value == 1 ) {
 					    value = 0;
 					    result = WriteParameter ( iParameterCOD, value );
                    } else {
                        result = true;
 				    }
                    attributeCoD.ChangeFrom(this, value);
 			    }
 			    communicationService?.Disconnect ();
 		    }
 		    return result;
 	    }

 	    public bool ExecuteLockUnlockFunction ( bool IsUserAction ) {
 		    bool result = false ; 		
 		    
 		    // When not connected, it returns false without any traffic to the device.
 		    if ( IsConnected () ) {
 			    // The choice rests on the local code and not on the device: 1 unlocks, and any
 			    // other value locks.
 			    if ( (UInt32)attributeCoD.AsObject() == 1) {
 				    result = UnLock () ;
 			    } else {
 				    result = Lock ( IsUserAction ) ;
 			    }
 		    }
 		    
 		    return result;
 	    }
        
        private bool ReadParameter ( IParameter param, ref ushort value ) {
 		    bool result = false ;
 		    
            // open transaction
            this.serviceTool.Connect();
            
            // check for transaction id
            if (!string.IsNullOrEmpty(serviceTool.ConnectionId))
            {
                // execute service
                try
                {
                    ParametersManager.Valorizations.Attributes.IAttribute attribute = param.GetAttribute ( "Value" );
                    IDataType type = attribute.DataType;
                    ushort length = ( ushort )1 ;
                    // 32-bit integer types ask for a length of 2, and every other type asks for 1.
                    if ( type.GetType () == typeof ( ParametersManager.Descriptors.DataTypes.UInt32Type ) || type.GetType () == typeof ( Int32Type ) ) {
                        length = ( ushort )( 2 ) ;
                    }
                    
                    // The address is the first two bytes of the mbAddress attribute, read in
                    // machine byte order. Fewer than two bytes throw, and the catch below turns
                    // that into false.
                    object[] lstresults = iDeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER,
                        new object[] 
 				    {
                        serviceTool.ConnectionId, BitConverter.ToUInt16( param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0), length, TIME_OUT
 				    });
                    
                    // The second result element must be a hex string. For example, "0001" parses
                    // to 1. A malformed string, or one above FFFF, throws and is caught.
                    if ( lstresults != null && lstresults.Length > 1 && lstresults[ 1 ] is string ) {
 					    value = ushort.Parse ( (string)lstresults [ 1 ], System.Globalization.NumberStyles.HexNumber );
 					    result = true ;
 				    }
                }
                catch (Exception )
                {
                     // Parse throws before it assigns, so value keeps whatever the caller passed
                     // in.
                     result = false;
                }
                // else, error is already raised by ServiceTool

                // close transaction
                serviceTool.Disconnect();
            }
 		    return result ;

        }

 	    private bool WriteParameter ( IParameter param, ushort value ) {
 		    bool result = false ;
 		    
            serviceTool.Connect();
            
            if (!string.IsNullOrEmpty(serviceTool.ConnectionId))
            {
                 try
                 {
                     // The connection id, address and timeout are built the same way as in
                     // ReadParameter. Only the payload differs.
                     object[] lstresults = iDeviceBrick.ProtocolsManager.ExecuteCommunicationService(SERVICE_WRITE_PARAMETER,
                         new object[]
 				    {
                        serviceTool.ConnectionId, BitConverter.ToUInt16( param.GetAttribute(ATTRIBUTE_MB_ADDRESS).AsBytes(), 0),
 					    value.ToString("x4"), TIME_OUT
 				    });
                    // The write counts as done only when the first result element, as text, equals
                    // the current connection id.
                    result = lstresults != null && lstresults.Length > 0 && lstresults[0].ToString() == serviceTool.ConnectionId;
                }
                catch (Exception)
                {
                     result = false;
                }

                // else, error is already raised by ServiceTool

                // close transaction
                serviceTool.Disconnect();
            }
				    
            return result ;
 	    }
    }
}
