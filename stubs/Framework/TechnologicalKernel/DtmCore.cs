// Stand-in for the framework's DTM core (outside the project): what the frame application creates through
// COM. It opens the DTM's data archive, boots the kernel of its domain and creates its user interface.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using ArchitectureLayer.Architecture;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>Creates a class by the name in its [ProgId], from the assemblies beside this one, as COM would.</summary>
    public static class ComActivator
    {
        public static object CreateObject(string progId)
        {
            string dir = Path.GetDirectoryName(typeof(ComActivator).Assembly.Location);
            foreach (string file in Directory.GetFiles(dir, "*.dll").Concat(Directory.GetFiles(dir, "*.exe")))
            {
                Type[] types;
                try { types = System.Reflection.Assembly.LoadFrom(file).GetTypes(); }
                catch (Exception) { continue; }
                foreach (Type type in types)
                {
                    ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    if (attribute != null && attribute.Value == progId)
                        return Activator.CreateInstance(type);
                }
            }
            throw new COMException("Class not registered: " + progId);
        }
    }

    public abstract class DtmWrapper
    {
        public abstract string GetActiveXGuid();
        public abstract string GetActiveXProgId();
        protected abstract string GetAppId();
        protected abstract object[] GetArchiveList();

        public string AppId { get { return GetAppId(); } }
        public object[] ArchiveList { get { return GetArchiveList(); } }
        public IKernel Kernel { get; private set; }

        private static readonly object starting = new object();

        /// <summary>
        /// Unpacks the archive of bin/&lt;AppId&gt;/ beside it and boots the kernel from its files, then applies the
        /// project's topology; one DTM at a time, as they share the unpacked files.
        /// </summary>
        public void Start()
        {
            lock (starting)
                UnpackAndBoot();
        }

        private void UnpackAndBoot()
        {
            string appDir = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), GetAppId());
            string archive = Path.Combine(appDir, (string)GetArchiveList()[1]);
            string dataDir = Path.Combine(appDir, Path.GetFileNameWithoutExtension(archive));
            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.Combine(dataDir, entry.FullName.Replace('\\', '/'));
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                        continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
            ArchitectureLayer.Architecture.Kernel kernel = new ArchitectureLayer.Architecture.Kernel(GetAppId(), dataDir);
            Kernel = kernel;
            kernel.Boot();
            // The project opened is a new one, whose topology counts as applied once the bricks have started.
            foreach (RENLAVO.SysDev.Architecture.SystemDeviceBrick system in kernel.GetElements<RENLAVO.SysDev.Architecture.SystemDeviceBrick>())
                system.ApplyTopology();
        }

        /// <summary>The user interface, created by its ProgId (GetActiveXGuid is never asked).</summary>
        public Functions.HMIActiveX CreateUserInterface()
        {
            Functions.HMIActiveX control = (Functions.HMIActiveX)ComActivator.CreateObject(GetActiveXProgId());
            control.Attach(Kernel);
            return control;
        }
    }
}
