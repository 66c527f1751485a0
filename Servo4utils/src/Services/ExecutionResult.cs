using System;

namespace Servo4utils.Services
{
  /// <summary>
  /// Represents an execution information result.
  /// </summary>
  /// <remarks>
  /// Contains information if the method call succeed or not and exception if appropriate, the result if there is one or the timeout error.
  /// </remarks>
  public class ExecutionResult
  {
    /// <summary>
    /// Gets or sets the exception if the method call throws one.
    /// </summary>
    /// <value>The Exception. <em>null</em> if no Exception thrown.</value>
    public Exception Exception { get; set; }

    /// <summary>
    /// Gets or sets the result of the execution if needed.
    /// </summary>
    /// <value>
    /// <em>null</em> if the method hasn't return value.
    /// By convension a method with an ExecutionResult.Result array of objects must have a bool ExecutionResult.Result[0] 
    /// which indicate the success (<em>true</em>) of the execution or its failure (<em>false</em>).
    /// If arguments are available it is by convension stores in other ExecutionRes<em>ult.Result[*]</em>.
    /// </value>
    public object Result { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the call to the method is successfull.
    /// </summary>
    /// <value><em>true</em> if the call succeed; otherwise, <em>false</em>.</value>
    public bool Started { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the method call has been executed successfully ExecutionResult.Result[0] is true.
    /// </summary>
    /// <value>
    /// <em>true</em> if the method call has been executed successfully and if the first parameter of the result id true ; otherwise, <em>false</em>.
    /// </value>
    public bool Successfull { get; set; }

    /// <summary>
    /// Gets or sets a value indicating that the method call doesn't return.
    /// </summary>
    /// <value>
    /// <c>true</c> if that the method call doesn't return ; 
    /// <c>false</c> if that the method call has return.
    /// </value>
    public bool TimeoutOccured { get; set; }
  }
}
