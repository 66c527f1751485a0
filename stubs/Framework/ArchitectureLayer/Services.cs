// Stand-in for the framework's services layer (outside the project): error and event notification, and
// the internal services that panels offer to the kernel by id.
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Services
{
    public interface IServiceOwner
    {
    }

    public enum ErrorLevel
    {
        Information,
        Warning,
        Failed,
        Severe
    }

    public delegate object[] InternalService(object[] arguments);

    public class ServicesManager
    {
        private readonly IKernel kernel;
        private readonly Dictionary<string, InternalService> internalServices = new Dictionary<string, InternalService>();

        /// <summary>Every error notified, in order (the frame prints them).</summary>
        public List<string> Errors { get; private set; }

        public event Action<ErrorLevel, string> ErrorNotified;

        public ServicesManager(IKernel kernel)
        {
            this.kernel = kernel;
            Errors = new List<string>();
        }

        public void NotifyError(ErrorLevel level, string message)
        {
            Errors.Add(message);
            if (ErrorNotified != null)
                ErrorNotified(level, message);
        }

        public void NotifyEvent(string eventId, string eventData)
        {
        }

        public void RegisterInternalService(string serviceId, InternalService service)
        {
            internalServices[serviceId] = service;
        }

        public object[] ExecuteInternalService(string serviceId, object[] arguments)
        {
            InternalService service;
            return internalServices.TryGetValue(serviceId, out service) ? service(arguments) : null;
        }
    }

    public class MessageExecutor
    {
        private readonly IKernel kernel;

        public MessageExecutor(IKernel kernel)
        {
            this.kernel = kernel;
        }
    }
}
