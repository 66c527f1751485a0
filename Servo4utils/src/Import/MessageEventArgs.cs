namespace Servo4utils.Import
{
  /// <summary>
  /// Represents Message Event Arguments.
  /// </summary>
  /// <remarks>
  /// Passed to a <see cref="MessageEventHandler" /> during or after the import.
  /// </remarks>
  public class MessageEventArgs
  {
  }
}
