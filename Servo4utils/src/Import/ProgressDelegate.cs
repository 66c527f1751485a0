/*
 * Declares the handler signature for progress notifications carrying ProgressEventArgs.
 */
namespace Servo4utils.Import
{
	public delegate void ProgressEventHandler (ProgressEventArgs progressEventArgs);
}
