using System;
using System.Threading;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace Servo4utils.Services
{
  /// <summary>
  /// Instanciate an ServiceLauncher to execute the method.
  /// </summary>
  public class MethodStarter
  {
    /// <summary>
    /// Executes the specified method with arguments and return the result informations.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="arguments">The arguments of the method.</param>
    /// <returns>
    /// The status execution information.
    /// </returns>
    public static ExecutionResult Execute(Delegate method, params object[] arguments)
    {
      // Runs on the calling thread. Nothing is started for a null delegate, so Started stays
      // false.
      var executionResult = new ExecutionResult {Result = null, Started = false, Successfull = false};

      if (method == null)
      {
        return executionResult;
      }

      try
      {
        // DynamicInvoke wraps exceptions thrown by the target in TargetInvocationException. The
        // real exception is in InnerException.
        object dynamicInvokeReturn = method.DynamicInvoke(arguments);
        executionResult.Started = true;
        executionResult.Successfull = true;
        executionResult.Result = dynamicInvokeReturn;
      }
      catch (Exception ex)
      {
        // Started is true even on failure: the call was attempted.
        executionResult.Started = true;
        executionResult.Successfull = false;
        executionResult.Exception = ex;
      }

      return executionResult;
    }

    /// <summary>
    /// Starts asynchronously the specified method with arguments and return the result informations.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="arguments">The arguments of the method.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Notify the method's return is to do.
    /// </remarks>
    public static ExecutionResult Start(Delegate method, params object[] arguments)
    {
      // The launcher's flags are copied right after the thread starts, so Started and Successfull
      // are true here and Result is normally null. The method's own outcome is not waited for.
      return PrivateStart(method, arguments);
    }

    /// <summary>
    /// Starts asynchronously the specified method with arguments and return the result informations.
    /// </summary>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Do not notify the method's return is to do.
    /// </remarks>
    public static ExecutionResult Start(Delegate method)
    {
      return PrivateStart(method, null);
    }

    /// <summary>
    /// Starts asynchronously the specified method and launcher with arguments and return the result informations.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="launcher">The method launcher informations.</param>
    /// <param key="arguments">The arguments of the method.</param>
    /// <returns>
    /// The status execution information.
    /// </returns>
    /// <remarks>
    /// Notify the method's return is to do.
    /// </remarks>
    public static ExecutionResult Start(Delegate method, IMethodLauncher launcher, params object[] arguments)
    {
      // The outcome arrives later through launcher.NotifyMethodFinished, on the worker thread.
      return PrivateStart(method, launcher, arguments);
    }

    /// <summary>
    /// Starts asynchronously the specified method and launcher with arguments and return the result informations.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="launcher">The method launcher informations.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Do not notify the method's return is to do.
    /// </remarks>
    public static ExecutionResult Start(Delegate method, IMethodLauncher launcher)
    {
      return PrivateStart(method, launcher, null);
    }

    /// <summary>
    /// Starts asynchronously the specified method with arguments 
    /// and return the result informations after the method execution or when the timeout expires.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="arguments">The arguments of the method.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Timeout occurs at the end of 30 seconds.
    /// </remarks>
    public static ExecutionResult StartAndWait(Delegate method, params object[] arguments)
    {
      // Waits up to 30000 ms, blocking the caller.
      return PrivateStartAndWait(method, 30000,  arguments);
    }

    /// <summary>
    /// Starts asynchronously the specified method witharguments 
    /// and return the result informations after the method execution or when the timeout expires.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Timeout occurs at the end of 30 seconds.
    /// </remarks>
    public static ExecutionResult StartAndWait(Delegate method)
    {
      return PrivateStartAndWait(method, 30000, null);
    }

    /// <summary>
    /// Starts asynchronously the specified method with a timeout and arguments 
    /// and return the result informations after the method execution or when the timeout expires.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="timeout">The timeout.</param>
    /// <param key="arguments">The arguments of the method.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Timeout occurs at the end of the specific delay in milliseconds.
    /// </remarks>
    public static ExecutionResult StartAndWait(Delegate method, Int32 timeout, object[] arguments)
    {
      return PrivateStartAndWait(method, timeout, arguments);
    }

    /// <summary>
    /// Starts asynchronously the specified method with a timeout 
    /// and return the result informations after the method execution or when the timeout expires.
    /// </summary>
    /// <param key="method">The method to perform.</param>
    /// <param key="timeout">The timeout.</param>
    /// <returns>
    /// The status execution information. 
    /// ExecutionResult.Result is never null
    /// </returns>
    /// <remarks>
    /// Timeout occurs at the end of the specific delay in milliseconds.
    /// </remarks>
    public static ExecutionResult StartAndWait(Delegate method, Int32 timeout)
    {
      return PrivateStartAndWait(method, timeout, null);
    }

    private static ExecutionResult PrivateStart(Delegate method, object[] arguments)
    {
      var result = new ExecutionResult {Result = null, Started = false, Successfull = false};

      if (method == null)
      {
        return result;
      }

      var launcher = new ServiceLauncher();
      // No handle is passed, so the worker runs without being waited on.
      launcher.ExecuteAsAsynchronous(method, null, arguments);

      result.Started = launcher.ExecutionResult.Started;
      result.Successfull = launcher.ExecutionResult.Successfull;
      result.Result = launcher.ExecutionResult.Result;
      result.Exception = launcher.ExecutionResult.Exception;

      // Clears the launcher's copy only. The worker thread may still write its own result
      // afterwards.
      launcher.ExecutionResult.Result = null;
      return result;
    }

    private static ExecutionResult PrivateStart(Delegate method, IMethodLauncher launcher, object[] arguments)
    {
      var result = new ExecutionResult { Result = null, Started = false, Successfull = false };

      if (method == null)
      {
        return result;
      }

      ServiceLauncher serviceLauncher = new ServiceLauncher();
      serviceLauncher.ExecuteAsAsynchronous(method, launcher, arguments);

      result.Started = serviceLauncher.ExecutionResult.Started;
      result.Successfull = serviceLauncher.ExecutionResult.Successfull;
      result.Result = serviceLauncher.ExecutionResult.Result;
      result.Exception = serviceLauncher.ExecutionResult.Exception;

      // The result already copied into the returned object is unaffected. The launcher's result is
      // the one the listener is handed, so it is cleared only when there is no listener.
      if (launcher == null)
      {
        serviceLauncher.ExecutionResult.Result = null;
      }
      return result;
    }

    private static ExecutionResult PrivateStartAndWait(Delegate method, Int32 timeout, object[] arguments)
    {
      var result = new ExecutionResult {Result = null, Started = false, Successfull = false};

      if (method == null)
      {
        return result;
      }

      var handle = new ManualResetEvent(false);
      // The worker sets this handle after the method finishes, whether it succeeded or threw.
      var launcher = new ServiceLauncher(handle);
      launcher.ExecuteAsAsynchronous(method, null, arguments);

      // WaitOne takes milliseconds. Timeout.Infinite (-1) waits with no limit.
      bool timeOutOccured = !handle.WaitOne(timeout);

      if (timeOutOccured)
      {
        // On timeout Started stays false, and the method keeps running on its thread.
        result.Successfull = false;
        result.TimeoutOccured = true;
      }
      else
      {
        result.TimeoutOccured = false;
        result.Started = launcher.ExecutionResult.Started;
        result.Successfull = launcher.ExecutionResult.Successfull;
        result.Result = launcher.ExecutionResult.Result;
        result.Exception = launcher.ExecutionResult.Exception;
        // The worker has set the handle and no longer uses it.
        handle.Close();
      }

      // Runs even after a timeout. The worker may still write a result to the launcher later.
      launcher.ExecutionResult.Result = null;
      return result;
    }
  }
}
