namespace Servo4utils.Import
{
  /// <summary>
  /// Represents an ImportContext.
  /// </summary>
  /// <remarks>
  /// Provides functions to show progression, message and syncro info during or after the import.
  /// </remarks>
  public class ImportContext
  {
    #region Fields

    /// <summary>
    /// All four are set only by the constructor and never changed, so a context can be shared
    /// between the import thread and the progress thread.
    /// </summary>
    private string fileToImport;
    private MessageEventHandler messageEventHandler;
    private ProgressEventHandler progressEventHandler;
    private SyncroParams syncroParams;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the MessageEventHandler subscripted during the import to show messages.
    /// </summary>
    /// <value>
    /// The message event handler.
    /// </value>
    public MessageEventHandler MessageEventHandler
    {
      get { return messageEventHandler; }
    }

    /// <summary>
    /// Gets the ProgressEventHandler subscripted during the import to show progression.
    /// </summary>
    /// <value>
    /// The progress event handler.
    /// </value>
    public ProgressEventHandler ProgressEventHandler
    {
      get { return progressEventHandler; }
    }

    /// <summary>
    /// Gets the SyncroParams subscripted during the import to show syncronisation between progression and application.
    /// </summary>
    /// <value>
    /// The syncro params.
    /// </value>
    public SyncroParams SyncroParams
    {
      get { return syncroParams; }
    }

    /// <summary>
    /// Gets the file to import.
    /// </summary>
    /// <value>
    /// The file to import.
    /// </value>
    public string FileToImport
    {
      get { return fileToImport; }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>ImportContext</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="messageEventHandler">The message event handler.</param>
    /// <param key="progressEventHandler">The progress info handler.</param>
    /// <param key="syncroParams">The SyncroParams instance.</param>
    /// <param key="fileToImport">The full path of the file to import.</param>
    public ImportContext(MessageEventHandler messageEventHandler, ProgressEventHandler progressEventHandler,
                         SyncroParams syncroParams, string fileToImport)
    {
      // Null arguments are stored as given. Whoever reads these properties must handle null.
      this.messageEventHandler = messageEventHandler;
      this.progressEventHandler = progressEventHandler;
      this.syncroParams = syncroParams;
      this.fileToImport = fileToImport;
    }
  }
}
