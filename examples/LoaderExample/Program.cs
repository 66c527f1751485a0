// Example of the Zephyr DTM's loader services (ZephyrSystemServices): a loader asks the protocol to use, then
// configures the box from a file that the customer gives.
using System;
using System.IO;
using System.Linq;
using ParametersManager.Valorizations.Elements;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using TechnologicalKernel.DtmCore;

namespace LoaderExample
{
    public static class Program
    {
        private const string Drive = "ATS22#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#";

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: LoaderExample.exe <file id> <file>");
                return 2;
            }
            // The DTM is created by its ProgId and started, as the frame does.
            DtmWrapper dtm = (DtmWrapper)ComActivator.CreateObject("ATS22");
            dtm.Start();
            SystemDeviceBrick system = dtm.Kernel.ElementsProvider.GetElements<SystemDeviceBrick>().First();
            Console.WriteLine("Protocol: " + system.RunSynchronousService("LoaderGetProtocolID")[0]);

            // One configuration: the file's bytes as hexadecimal text, under the given file id.
            DeviceStructure structure = new DeviceStructure();
            structure.Configuration.Add(new LoaderConfigWrapper());
            structure.Configuration[0].ConfigFiles[args[0]] = BitConverter.ToString(File.ReadAllBytes(args[1])).Replace("-", "");
            system.RunSynchronousService("LoaderConfigureDevices", structure);

            Console.WriteLine("ID_PNR: " + ElementPath.GetAttribute(Drive + "ID_PNR|ATB#Value", dtm.Kernel).AsString());
            Console.WriteLine("ID_PVER: " + ElementPath.GetAttribute(Drive + "ID_PVER|ATB#Value", dtm.Kernel).AsString());
            return 0;
        }
    }
}
