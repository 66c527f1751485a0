using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;

namespace ZephyrSystemServices.Loader
{
    /// <summary>
    /// Retourne le protocol du produit le prochain boitier que le loader doit contacter
    /// </summary>
    public class LoaderGetProtocolID : SynchronousService
    {

        public LoaderGetProtocolID(IArchitectureElement serviceOwner) : base("LoaderGetProtocolID", (IServiceOwner)serviceOwner)
        {
        }

        /// <summary>
        /// Always returns "IOC", whatever arguments are passed.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { "IOC" };
        }
    }
}
