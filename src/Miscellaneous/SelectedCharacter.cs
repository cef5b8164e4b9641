/*
 * Static holder for the currently selected interactive character, null until assigned.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
    public static class SelectedCharacter {
        public static CharacterInterface current;
    }
}
