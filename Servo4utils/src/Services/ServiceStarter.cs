/*
 * Runs a named service on a device brick and reports what happened in an ExecutionResult: whether
 * it started, whether it succeeded, whether it timed out, and what it returned. Each method tries
 * the device's synchronous service first, then its asynchronous one, and returns a not-started
 * result for a null device, an empty id, or an id matching neither kind. Execute and StartAndWait
 * block by giving a ServiceLauncher a ManualResetEvent and waiting on it up to a timeout. Start
 * returns without waiting for asynchronous services. After copying the launcher's Result, each
 * path clears it unless a caller's listener was given.
 */
using System.Threading;

using RENLAVO.SysDev.Architecture;

using ArchitectureLayer.Services;

namespace Servo4utils.Services {
	
	//Helper class to start a service on a device in a quick & easy way, while 
	//including the possibility of having feed back on the execution.
	public class ServiceStarter
	{
		
		/// <summary>
		/// Uses a 30000 ms timeout, the same default StartAndWait uses.
		/// </summary>
		public static ExecutionResult Execute(IDeviceBrick deviceToExecuteServiceOn, string serviceId, params object[] arguments) {
			return Execute(deviceToExecuteServiceOn, serviceId, 30000, arguments);
		}
		
		public static ExecutionResult Execute(IDeviceBrick deviceToExecuteServiceOn, string serviceId, int timeout, params object[] arguments) {
			// This default is what the early exits and the final fallthrough return, with Started
			// and Successfull both false.
			ExecutionResult executionResult = 
				new ExecutionResult { Result = null, Started = false, Successfull = false };
			if (deviceToExecuteServiceOn == null || string.IsNullOrEmpty(serviceId)) return executionResult;
			
			//Check for synchronous services first.
			if (deviceToExecuteServiceOn.SynchronousServiceExists(serviceId)) {
				
				object[] executionResultSynchronous = 
					deviceToExecuteServiceOn.ExecuteSynchronousDeviceService(serviceId, arguments);
				// Success is read from position 0 of the returned array, with false as the
				// fallback passed in; the whole array, flag included, becomes Result.
				bool successfull = ServoUtils.CheckArgumentAs<bool>(executionResultSynchronous, false, 0);
				
				executionResult.Started = true;
				executionResult.Successfull = successfull;
				executionResult.Result = executionResultSynchronous;
				return executionResult;
			}
			
			//Check for asynchronous services then.
			if (deviceToExecuteServiceOn.AsynchronousServiceExists(serviceId)) {
				
				// The event starts unset, so WaitOne below blocks until it is set or the timeout
				// passes; only the launcher handed to the device receives it.
				ManualResetEvent manualResetEventWait = new ManualResetEvent(false);
				ServiceLauncher serviceLauncher = new ServiceLauncher(manualResetEventWait);
				
				bool result = deviceToExecuteServiceOn.ExecuteAsynchronousDeviceService
					(serviceId, serviceLauncher, arguments);
				
				//If it's false, the execution was unsuccessfull. No need to dispose
				//the manualResetEvent, because the manualResetEvent wasn't yet used directly
				//in an asynchronous call.
				if (!result) {
					// The returned result still has Started false, so callers can tell a refused
					// call from a timeout.
					serviceLauncher.ReleaseReferences();
					return executionResult;
				}
				
				// Set before waiting, so a timeout still reports that the service did start.
				executionResult.Started = true;
				
				// WaitOne returns false when the timeout elapses; with the short overload this
				// means 30000 ms.
				bool timedOut = !manualResetEventWait.WaitOne(timeout);
				if (timedOut) {
					executionResult.Successfull = false;
					executionResult.TimeoutOccured = true;
					// On timeout no result is handed back and the launcher's copy is dropped.
					serviceLauncher.ExecutionResult.Result = null;
					return executionResult;
				}
				
				executionResult.TimeoutOccured = false;
				// Read only after the event was set, so these fields hold the launcher's final
				// values.
				executionResult.Successfull = serviceLauncher.ExecutionResult.Successfull;
				executionResult.Result = serviceLauncher.ExecutionResult.Result;
				serviceLauncher.ExecutionResult.Result = null;
				return executionResult;
			}
			
			return executionResult;
		}
		
		/// <summary>
		/// Does not wait for asynchronous services; no listener is passed on.
		/// </summary>
		public static ExecutionResult Start(IDeviceBrick deviceToExecuteServiceOn, string serviceId, params object[] arguments) {
			
			ExecutionResult executionResult = 
				new ExecutionResult { Result = null, Started = false, Successfull = false };
			if (deviceToExecuteServiceOn == null || string.IsNullOrEmpty(serviceId)) return executionResult;
			
			//Check for synchronous services first.
			if (deviceToExecuteServiceOn.SynchronousServiceExists(serviceId)) {
				
				// The launcher's fields are read as soon as ExecuteAsAsynchronous returns, with no
				// wait, so whatever it holds at that point is returned.
				ServiceLauncher serviceLauncher = new ServiceLauncher();
				serviceLauncher.ExecuteAsAsynchronous
					(deviceToExecuteServiceOn, serviceId, null, arguments);
				
				executionResult.Started = serviceLauncher.ExecutionResult.Started;
				executionResult.Successfull = serviceLauncher.ExecutionResult.Successfull;
				executionResult.Result = serviceLauncher.ExecutionResult.Result;
				serviceLauncher.ExecutionResult.Result = null;
				return executionResult;
			}
			
			//Check for asynchronous services then.
			if (deviceToExecuteServiceOn.AsynchronousServiceExists(serviceId)) {
				
				ServiceLauncher serviceLauncher = new ServiceLauncher();
				
				bool result = deviceToExecuteServiceOn.ExecuteAsynchronousDeviceService
					(serviceId, serviceLauncher, arguments);
				
				serviceLauncher.ExecutionResult.Result = null;
				
				// Returns a new result: Started carries the device's answer, while Successfull is
				// set to true without waiting for completion.
				return new ExecutionResult { Started = result, Successfull = true };
			}
			
			return executionResult;
		}
		
		/// <summary>
		/// Same branching as the Start overload above, but the caller's launcher, which may be
		/// null, is passed on for the finish notification.
		/// </summary>
		public static ExecutionResult Start(IDeviceBrick deviceToExecuteServiceOn, 
		                                    string serviceId, IServiceLauncher launcher, params object[] arguments) {
			
			ExecutionResult executionResult = 
				new ExecutionResult { Result = null, Started = false, Successfull = false };
			if (deviceToExecuteServiceOn == null || string.IsNullOrEmpty(serviceId)) return executionResult;
			
			//Check for synchronous services first.
			if (deviceToExecuteServiceOn.SynchronousServiceExists(serviceId)) {
				
				ServiceLauncher serviceLauncher = new ServiceLauncher();
				serviceLauncher.ExecuteAsAsynchronous
					(deviceToExecuteServiceOn, serviceId, launcher, arguments);
				
				executionResult.Started = serviceLauncher.ExecutionResult.Started;
				executionResult.Successfull = serviceLauncher.ExecutionResult.Successfull;
				executionResult.Result = serviceLauncher.ExecutionResult.Result;
				// The launcher's result is the one the listener is handed, so it is cleared only
				// when there is no listener.
				if (launcher == null) serviceLauncher.ExecutionResult.Result = null;
				return executionResult;
			}
			
			//Check for asynchronous services then.
			if (deviceToExecuteServiceOn.AsynchronousServiceExists(serviceId)) {
				
				// Unlike the overload above, the launcher is built around the caller's listener.
				ServiceLauncher serviceLauncher = new ServiceLauncher(launcher);
				
				bool result = deviceToExecuteServiceOn.ExecuteAsynchronousDeviceService
					(serviceId, serviceLauncher, arguments);
				
				// A refused call returns the not-started default.
				if (!result) {
					serviceLauncher.ReleaseReferences();
					return executionResult;
				}
				
				if (launcher == null) serviceLauncher.ExecutionResult.Result = null;
				
				// Successfull here only reflects that the device accepted the call; nothing in
				// this method waits for the outcome.
				return new ExecutionResult { Started = true, Successfull = true };
			}
			
			return executionResult;
		}
		
		public static ExecutionResult StartAndWait(IDeviceBrick deviceToExecuteServiceOn, string serviceId, params object[] arguments) {
			return StartAndWait(deviceToExecuteServiceOn, serviceId, 30000, arguments);
		}
		
		/// <summary>
		/// Unlike Execute, a synchronous service is also run through a launcher and awaited on the
		/// event.
		/// </summary>
		public static ExecutionResult StartAndWait(IDeviceBrick deviceToExecuteServiceOn, string serviceId, int timeout, params object[] arguments) {
			
			ExecutionResult executionResult = 
				new ExecutionResult { Result = null, Started = false, Successfull = false };
			if (deviceToExecuteServiceOn == null || string.IsNullOrEmpty(serviceId)) return executionResult;
			
			// A single event serves whichever branch runs; if neither kind of service exists it is
			// never waited on.
			ManualResetEvent manualResetEventWait = new ManualResetEvent(false);
			
			//Check for synchronous services first.
			if (deviceToExecuteServiceOn.SynchronousServiceExists(serviceId)) {
				
				ServiceLauncher serviceLauncher = new ServiceLauncher(manualResetEventWait);
				serviceLauncher.ExecuteAsAsynchronous(deviceToExecuteServiceOn, serviceId, null, arguments);
				
				// A timeout in this branch leaves Started false, since Started is copied from the
				// launcher only after a completed wait.
				bool timedOut = !manualResetEventWait.WaitOne(timeout);
				if (timedOut) {
					executionResult.Successfull = false;
					executionResult.TimeoutOccured = true;
					serviceLauncher.ExecutionResult.Result = null;
					return executionResult;
				}
				
				executionResult.TimeoutOccured = false;
				// In this branch Started comes from the launcher instead of being set to true
				// directly.
				executionResult.Started = serviceLauncher.ExecutionResult.Started;
				executionResult.Successfull = serviceLauncher.ExecutionResult.Successfull;
				executionResult.Result = serviceLauncher.ExecutionResult.Result;
				serviceLauncher.ExecutionResult.Result = null;
				return executionResult;
			}
			
			//Check for asynchronous services then.
			if (deviceToExecuteServiceOn.AsynchronousServiceExists(serviceId)) {
				
				ServiceLauncher serviceLauncher = new ServiceLauncher(manualResetEventWait);
				
				bool result = deviceToExecuteServiceOn.ExecuteAsynchronousDeviceService
					(serviceId, serviceLauncher, arguments);
				
				if (!result) {
					serviceLauncher.ReleaseReferences();
					return executionResult;
				}
				
				// Set before waiting, unlike the synchronous branch, so a timeout here reports
				// Started true.
				executionResult.Started = true;
				
				bool timedOut = !manualResetEventWait.WaitOne(timeout);
				if (timedOut) {
					executionResult.Successfull = false;
					executionResult.TimeoutOccured = true;
					serviceLauncher.ExecutionResult.Result = null;
					return executionResult;
				}
				
				executionResult.TimeoutOccured = false;
				executionResult.Successfull = serviceLauncher.ExecutionResult.Successfull;
				executionResult.Result = serviceLauncher.ExecutionResult.Result;
				serviceLauncher.ExecutionResult.Result = null;
				return executionResult;
			}
			
			// Neither kind of service exists for this id, so the not-started default is returned.
			return executionResult;
		}
	}
}
