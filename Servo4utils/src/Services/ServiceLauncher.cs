using System;
using System.Threading;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace Servo4utils.Services
{
  /// <summary>
  /// Class to launch service or method asynchronously
  /// and provide the information of the service execution.
  /// </summary>
  internal class ServiceLauncher : IAsynchronousServiceLauncher
  {
    /// <summary>
    /// Started is true from construction, so it reads true before any run.
    /// </summary>
    private readonly ExecutionResult executionResult = new ExecutionResult { Started = true };
    private object[] arguments;
    private IDeviceBrick deviceToExecuteServiceOn;
    private ManualResetEvent handle;
    private IServiceLauncher launcher;
    private Delegate method;
    private IMethodLauncher methodLauncher;
    private string serviceId;

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ServiceLauncher</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="handle">The syncro handle to notify execution finished.</param>
    public ServiceLauncher(ManualResetEvent handle)
    {
      this.handle = handle;
    }

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ServiceLauncher</cref>
    ///                                     </see> class.
    /// </summary>
    public ServiceLauncher()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ServiceLauncher</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="launcher">The launcher to notify service execution changed.</param>
    public ServiceLauncher(IServiceLauncher launcher)
    {
      this.launcher = launcher;
    }

    /// <summary>
    /// Gets ExecutionResult.
    /// </summary>
    /// <value>The ExecutionResult information.</value>
    public ExecutionResult ExecutionResult
    {
      get
      {
        return executionResult;
      }
    }

    /// <summary>
    /// Begins the execution of the service on the specific device.
    /// </summary>
    /// <param key="deviceToExecuteServiceOn">The device to execute service on.</param>
    /// <param key="serviceId">The service id.</param>
    /// <param key="launcher">The launcher to notify service execution changed.</param>
    /// <param key="arguments">The arguments of the service.</param>
    public void ExecuteAsAsynchronous(IDeviceBrick deviceToExecuteServiceOn, string serviceId,
                                      IServiceLauncher launcher, object[] arguments)
    {
      this.deviceToExecuteServiceOn = deviceToExecuteServiceOn;
      this.serviceId = serviceId;
      this.arguments = arguments;
      this.launcher = launcher;
      // Set before the thread starts, so a caller reading right away sees the call as launched and
      // not yet failed.
      executionResult.Started = true;
      executionResult.Successfull = true;
      // Each call starts a new thread. One instance holds one set of fields, so it serves one run
      // at a time.
      ThreadStart threadDelegate = StartTheService;
      var thread = new Thread(threadDelegate);
      thread.Start();
    }

    /// <summary>
    /// Begins the execution of the specified method with the specified arguments.
    /// </summary>
    /// <param key="method">The method to execute.</param>
    /// <param key="launcher">The launcher to notify service execution changed.</param>
    /// <param key="arguments">The method parameters.</param>
    public void ExecuteAsAsynchronous(Delegate method, IMethodLauncher launcher, object[] arguments)
    {
      this.arguments = arguments;
      methodLauncher = launcher;
      this.method = method;
      executionResult.Started = true;
      executionResult.Successfull = true;
      ThreadStart threadDelegate = StartTheMethod;
      var thread = new Thread(threadDelegate);
      thread.Start();
    }

    #region IAsynchronousServiceLauncher Members

    /// <summary>
    /// Notifies the service execution is finished.
    /// </summary>
    /// <param key="serviceId">The service id.</param>
    /// <param key="owner">The owner.</param>
    /// <param key="result">The result.</param>
    public virtual void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner,
                                                                   object[] result)
    {
      executionResult.Started = true;
      // Success follows the convention that element 0 of the result array is a bool.
      executionResult.Successfull = ServoUtils.CheckArgumentAs(result, false, 0);
      executionResult.Result = result;
      if (launcher != null)
      {
        // The listener is called on whichever thread delivers the completion.
        launcher.NotifyServiceFinished(serviceId, executionResult);
      }

      if (handle != null)
      {
        // Set after the listener is notified, so a waiter released here sees the final result.
        handle.Set();
      }
      // Clears the handle and listeners so a second completion notifies no one. ExecutionResult is
      // kept for readers.
      ReleaseReferences();
    }

    #endregion

    /// <summary>
    /// Method to release objects.
    /// </summary>
    public void ReleaseReferences()
    {
      launcher = null;
      methodLauncher = null;
      method = null;
      handle = null;
      arguments = null;
      deviceToExecuteServiceOn = null;
    }

    private void StartTheMethod()
    {
      try
      {
        // Arguments may be null for a parameterless method.
        object dynamicInvokeReturn = method.DynamicInvoke(arguments);
        executionResult.Started = true;
        executionResult.Successfull = true;
        executionResult.Result = dynamicInvokeReturn;
      }
      catch (Exception ex)
      {
        executionResult.Started = true;
        executionResult.Successfull = false;
        executionResult.Exception = ex;
      }

      if (methodLauncher != null)
      {
        // Reports the method name together with the shared result object.
        methodLauncher.NotifyMethodFinished(method.Method.Name, executionResult);
      }

      if (handle != null)
      {
        handle.Set();
      }
      // Runs after the handle is set. A waiter reading ExecutionResult is unaffected, because only
      // references are cleared.
      ReleaseReferences();
    }

    private void StartTheService()
    {
      // Blocks this worker thread until the device service returns. A service that throws counts
      // as unsuccessful, with its exception kept, and is still notified.
      object[] serviceInformation = null;
      try
      {
        serviceInformation = deviceToExecuteServiceOn.ExecuteSynchronousDeviceService(serviceId, arguments);
      }
      catch (Exception ex)
      {
        executionResult.Exception = ex;
      }

      // Element 0 of the returned array must be a bool success flag.
      executionResult.Successfull = ServoUtils.CheckArgumentAs(serviceInformation, false, 0);
      executionResult.Result = serviceInformation;

      if (launcher != null)
      {
        launcher.NotifyServiceFinished(serviceId, executionResult);
      }

      if (handle != null)
      {
        handle.Set();
      }
      ReleaseReferences();
    }
  }
}
