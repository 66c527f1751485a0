namespace Servo4utils.Import
{
  /// <summary>
  /// Represents Progress Event Arguments.
  /// </summary>
  /// <remarks>
  /// Provides the message and progression value to be displayed in progress bar.
  /// </remarks>
  public class ProgressEventArgs
  {
    #region Fields

    /// <summary>
    /// Read-only after construction, so one instance can be passed across threads without locking.
    /// </summary>
    private string progressState;
    private int progressValue;

    #endregion

    #region Properties

    /// <summary>
    /// Gets a description of the current state.
    /// </summary>
    /// <value>
    /// The description of the current state.
    /// </value>
    public string ProgressState
    {
      get { return progressState; } 
    }

    /// <summary>
    /// Gets the current percentage message.
    /// </summary>
    /// <value>
    /// The current percentage message.
    /// </value>
    public int ProgressValue
    {
      get { return progressValue;  }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ProgressEventArgs</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="progressState">Sent value for progressState.</param>
    /// <param key="progressValue">Sent value for progressValue.</param>
    public ProgressEventArgs(string progressState, int progressValue)
    {
      this.progressState = progressState;
      // The number is stored as given. It is not clamped to a percentage range.
      this.progressValue = progressValue;
    }
  }
}
