namespace Servo4utils
{
  /// <summary>
  /// ConvertToInt64Result.
  /// </summary>
  /// <remarks>
  /// Implements a structure to validate and store a converted Int64 value.
  /// </remarks>
  public class ConvertToInt64Result
  {
    /// <summary>
    /// Store the success of the conversion.
    /// </summary>
    protected bool success;

    /// <summary>
    /// Store the converted Int64 result.
    /// </summary>
    protected long value;

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ConvertToInt64Result</cref>
    ///                                     </see> class.
    /// </summary>
    public ConvertToInt64Result()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ConvertToInt64Result</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="success"><em>TRUE</em> if the conversion has succeeded/.</param>
    public ConvertToInt64Result(bool success)
    {
      // Value stays at the default 0.
      this.success = success;
    }

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ConvertToInt64Result</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="success"><em>TRUE</em> if the conversion has succeeded.</param>
    /// <param key="value">The converted value.</param>
    public ConvertToInt64Result(bool success,
                                long value)
    {
      // Callers should read Value only when Success is true. A failed conversion built this way
      // can still carry a number.
      this.success = success;
      this.value = value;
    }

    /// <summary>
    /// TRUE if the conversion has succeeded.
    /// </summary>
    public bool Success
    {
      get { return success; }
    }

    /// <summary>
    /// The converted value.
    /// </summary>
    public long Value
    {
      get { return value; }
    }
  }
}
