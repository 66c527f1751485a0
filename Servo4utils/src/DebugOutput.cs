using System;
using System.Diagnostics;

namespace Servo4Debug
{
  /// <summary>
  /// Writes debug, error and exception messages to the trace listeners.
  /// </summary>
  public static class DebugOutput
  {
    /// <summary>
    /// Writes a debug message.
    /// </summary>
    /// <param key="message">The message.</param>
    public static void WriteDebug(string message)
    {
      Trace.WriteLine(message, "Debug");
    }

    /// <summary>
    /// Writes an error message.
    /// </summary>
    /// <param key="message">The message.</param>
    public static void WriteError(string message)
    {
      Trace.WriteLine(message, "Error");
    }

    /// <summary>
    /// Writes an exception with its stack trace.
    /// </summary>
    /// <param key="exception">The exception.</param>
    public static void WriteException(Exception exception)
    {
      Trace.WriteLine(exception.ToString(), "Exception");
    }
  }
}
