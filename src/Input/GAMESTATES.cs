/*
 * Game-wide states; GameStateHandler treats NONE as no active state.
 */
namespace MimeDex.EventSystem {
    public enum GAMESTATES {
        NONE,
        EVENT,
        MENU,
        TELEPORTING,
        LOAD,
        SING
    }
}
