/// <summary>
/// Joypad interaction states, covering free movement, menus, singing, event start and item
/// combination.
/// </summary>
public enum JoypadStates {
    Free,
    Freeing,
    MapItemMenu,
    MapSongMenu,
    Singing,
    EventStarting,
    ItemCombination
}
