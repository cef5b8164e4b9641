/*
 * Property attribute that only holds a label string.
 */
using UnityEngine;

namespace MimeDex.Extensions {
    public class ActionButton : PropertyAttribute {
        public readonly string Label;

        public ActionButton(string label) {
            this.Label = label;
        }
    }
}
