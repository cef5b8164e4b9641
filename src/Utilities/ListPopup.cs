/*
 * Property attribute holding an array of strings, stored as given.
 */
using UnityEngine;

namespace MimeDex.Extensions {
    public class ListPopup : PropertyAttribute {
        public readonly string[] List;

        public ListPopup(string[] list) {
            this.List = list;
        }
    }
}
