namespace Servo4utils.Services
{
	/// <summary>
	/// Implemented by objects that want to be told when a named method has finished, together with
	/// its result.
	/// </summary>
	public interface IMethodLauncher
	{
		///<summary>	The method has finished.
		///</summary>
		///<param name="executionResult">The result of the method.</param>
		void NotifyMethodFinished (string methodName, ExecutionResult executionResult);
	}
}
