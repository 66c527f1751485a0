// Stand-in for the framework's services layer (outside the project): the service base classes that
// devices run by id, error and event notification, and the internal services that panels offer by id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Services
{
    public interface IServiceOwner
    {
    }

    public interface IAsynchronousServiceLauncher
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result);
    }

    /// <summary>A service of a device, registered there under its id.</summary>
    public abstract class Service
    {
        protected IServiceOwner serviceOwner;
        protected IKernel kernel;

        public string ServiceId { get; private set; }
        protected IKernel Kernel { get { return kernel; } }

        protected Service(string serviceId, IServiceOwner owner)
        {
            ServiceId = serviceId;
            serviceOwner = owner;
            Brick brick = owner as Brick;
            kernel = brick == null ? null : brick.Kernel;
        }
    }

    /// <summary>Run by the caller: BeforeExecute, then DoExecute, then EndExecute.</summary>
    public abstract class SynchronousService : Service
    {
        protected SynchronousService(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        public virtual bool BeforeExecute() { return true; }
        protected virtual object[] DoExecute(params object[] arguments) { return null; }
        public virtual void EndExecute() { }

        public object[] Execute(params object[] arguments)
        {
            return DoExecute(arguments ?? new object[0]);
        }
    }

    /// <summary>
    /// Run on a worker thread: BeforeRun, the run, AfterRun, then the launcher is told the result. A run that
    /// fails is notified as an error and gives { false }; the program goes on.
    /// </summary>
    public abstract class AsynchronousWork : Service
    {
        private Thread thread;
        protected volatile bool interrupted;

        protected AsynchronousWork(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        public bool IsRunning { get { return thread != null && thread.IsAlive; } }

        public virtual bool BeforeRun(params object[] arguments) { return true; }
        public virtual object[] AfterRun(bool interupted, params object[] arguments) { return new object[] { !interupted }; }
        protected abstract void Run(object[] arguments);

        public bool Start(IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            if (IsRunning || !BeforeRun(arguments))
                return false;
            interrupted = false;
            thread = new Thread(() =>
            {
                object[] result;
                try
                {
                    Run(arguments);
                    result = AfterRun(interrupted, arguments);
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Failed, ServiceId + ": " + e.GetBaseException().Message);
                    result = new object[] { false };
                }
                if (launcher != null)
                    launcher.NotifyAsynchronousServiceExecutionFinished(ServiceId, serviceOwner, result);
            });
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>Asks the run to end and waits for it.</summary>
        public void Stop()
        {
            interrupted = true;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }
    }

    /// <summary>Runs OnRun once.</summary>
    public abstract class AsynchronousService : AsynchronousWork
    {
        protected AsynchronousService(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        protected abstract void OnRun(params object[] arguments);

        protected override void Run(object[] arguments)
        {
            OnRun(arguments);
        }
    }

    /// <summary>Runs OnRun once, one run at a time.</summary>
    public abstract class AsynchronousServiceSingle : AsynchronousService
    {
        protected AsynchronousServiceSingle(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }
    }

    /// <summary>Runs DoOneStep, then waits the wait time, until stopped; the first step runs even when stopped at once.</summary>
    public abstract class AsynchronousServiceLoop : AsynchronousWork
    {
        private int waitTime = 500;

        protected AsynchronousServiceLoop(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        protected abstract void DoOneStep();

        protected void ChangeWaitTime(int milliseconds)
        {
            waitTime = milliseconds;
        }

        protected override void Run(object[] arguments)
        {
            do
            {
                DoOneStep();
                for (int waited = 0; waited < waitTime && !interrupted; waited += 10)
                    Thread.Sleep(10);
            }
            while (!interrupted);
        }
    }

    public enum ErrorLevel
    {
        Information,
        Warning,
        Failed,
        Severe
    }

    /// <summary>The link states written into the environment's ConnexionStatus (its labels OFFLINE, ONLINE, CONNECTING, DISCONNECTING).</summary>
    public enum ConnectedState : uint
    {
        Disconnected = 0,
        Connected = 1,
        Connecting = 2,
        Synchronizing = 3
    }

    /// <summary>The environment's Synchronized state (its labels NO, YES).</summary>
    public enum SynchronizationState : uint
    {
        Unsynchronized = 0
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

        /// <summary>Runs the message (a delegate) with the arguments, an empty array for a params array left out; gives what it returns.</summary>
        public object Execute(Delegate message, params object[] arguments)
        {
            ParameterInfo[] parameters = message.GetType().GetMethod("Invoke").GetParameters();
            if (arguments.Length == parameters.Length - 1 && parameters.Last().IsDefined(typeof(ParamArrayAttribute), false))
                arguments = arguments.Concat(new object[] { Array.CreateInstance(parameters.Last().ParameterType.GetElementType(), 0) }).ToArray();
            return message.DynamicInvoke(arguments);
        }
    }
}
