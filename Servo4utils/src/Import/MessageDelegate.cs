/*
 * Declares the handler signature for events that carry a MessageEventArgs.
 */
namespace Servo4utils.Import {
	public delegate void MessageEventHandler (object sender, MessageEventArgs messageEventArgs);
}
