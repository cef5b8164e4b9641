using MimeDex.EventSystem;

/// <summary>
/// Do not intend create multiple instances of this object.
/// To prevent other callbacks, use:
/// <code>
/// XMLInterpreter.current.OnCommand = (cmd, args) =>
/// {
///     Debug.Log(cmd + " " + args);
///     current.Prevent();
///     return current.OnCommand(cmd, args);
/// };
/// </code>
/// </summary>
public class InterpreterEvent
{
    public XMLInterpreter Interpreter;
    /// <summary>
    /// Internal, so code outside the assembly can raise it only through Prevent.
    /// </summary>
    internal bool Prevented = false;

    /// <summary>
    /// Prevent the interpreter from receiving any line and parsing it.
    /// </summary>
    public void Prevent()
    {
        // Nothing in this class clears the flag again.
        Prevented = true;
    }

}
