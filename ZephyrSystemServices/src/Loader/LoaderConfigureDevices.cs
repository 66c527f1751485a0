using System;


using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ZephyrSystemServices.Loader
{
    /// <summary>
    /// Service de configuration des boitiers par un fichier qui est spécifié par le client
    /// </summary>
    public class LoaderConfigureDevices : SynchronousService
    {
        private const string ID_PNR_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PNR|ATB#Value";
        private const string ID_PVER_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PVER|ATB#Value";

        readonly SystemDeviceBrick systemDevice;

        public LoaderConfigureDevices(IArchitectureElement serviceOwner) 
            : base("LoaderConfigureDevices", (IServiceOwner)serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }



        protected override object[] DoExecute(params object[] arguments)
        {
            IDeviceBrick specificDevice = null;

            DeviceStructure ds = (DeviceStructure)arguments[0];
                
            // Only the first sub-device in enumeration order is configured, because the loop
            // breaks after one pass.
            foreach (IDeviceBrick device in ((DeviceBrick)systemDevice).SubDevices.Values)
            {
                specificDevice = device;
                break;
            }

            LoaderConfigWrapper entry = ds.Configuration[0];

            if (entry != null && specificDevice != null && entry.ConfigFiles.ContainsKey("1.1.1.1"))
            {
                string fp = entry.ConfigFiles["1.1.1.1"];
                // The decoded array needs at least four bytes: bytes 0–1 go to ID_PNR and bytes
                // 2–3 go to ID_PVER.
                byte[] bytes = RENLAVO.SysDev.System.HexaTool.HexaStringToByteArray(fp);
                UInt16Attribute pnrAtribute = (UInt16Attribute)specificDevice.ParametersManager.GetElement(ID_PNR_PATH);
                // BitConverter uses machine byte order, which is little-endian on common
                // platforms, so bytes 0x34 0x12 give 0x1234.
                pnrAtribute.Value = BitConverter.ToUInt16(bytes, 0);
                UInt16Attribute pverAtribute = (UInt16Attribute)specificDevice.ParametersManager.GetElement(ID_PVER_PATH);
                pverAtribute.Value = BitConverter.ToUInt16(bytes, 2);                                        
            }

            return new object[] { null };
        }
    }
}
