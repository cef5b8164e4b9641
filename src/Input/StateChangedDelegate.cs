/*
 * State-change handler signature: new value first, old value second.
 */
namespace MimeDex.EventSystem {
    public delegate void StateChangedDelegate (GAMESTATES value, GAMESTATES oldValue);
}
