using System;
using System.Threading;

namespace Servo4utils.Import
{
  /// <summary>
  /// The signaling mechanism for synchronization between the main Import Thread and the Progress Bar Thread.
  /// </summary>
  /// <remarks>
  /// Defines <see cref="AutoResetEvent" />s for thread sychronization.
  /// </remarks>
  public class SyncroParams
  {
    #region Fields

    /// <summary>
    /// Signals that the progression is possible. It is signaled if the import must be not aggressive for server performances.
    /// </summary>
    public AutoResetEvent progressShown = new AutoResetEvent(false);
    /// <summary>
    /// Synchronize the import and the progress informations.
    /// </summary>
    public AutoResetEvent continueImport = new AutoResetEvent(false);

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>SyncroParams</cref>
    ///                                     </see> class.
    /// </summary>
    public SyncroParams()
    {
    }
  }
}
