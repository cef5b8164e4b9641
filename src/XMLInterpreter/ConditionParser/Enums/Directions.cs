/*
 * Eight compass directions plus None, numbered 1 to 9 with None at 5.
 */
namespace MimeDex.EventSystem {
    public enum Directions {
        SouthWest = 1,
        South,
        SouthEast,
        West,
        None,
        East,
        NorthWest,
        North,
        NorthEast
    }
}
