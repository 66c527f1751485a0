namespace Servo4utils.Services
{
	//Interface that can be used/implemented by objects to receive
	//feedback from a Device type services.
	public interface IServiceLauncher
	{
		///<summary>	The service has finished.
		///</summary>
		///<param name="executionResult">The result of the service.</param>
		void NotifyServiceFinished (string serviceId, ExecutionResult executionResult);
	}
}
