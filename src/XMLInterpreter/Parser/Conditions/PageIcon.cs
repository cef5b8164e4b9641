/*
 * Page attribute with Priority 1 that sets interpreter.IconID to the position of the icon
 * attribute's value within MapEvent.ICONS.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;
using MimeDex.EventSystem;

namespace MimeDex.EventSystem {
    public class PageIcon : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 1;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var icon = page.Attributes["icon"];
            // A missing icon resets the id so a previous page's icon does not persist.
            if (icon == null) {
                interpreter.ResetIconID();
                return false;
            }

            var index = System.Array.IndexOf(MapEvent.ICONS, icon.Value);

            // Array.IndexOf needs an exact, case-sensitive match; an unknown name also resets the
            // id and returns false.
            if(index == -1) {
                interpreter.ResetIconID();
                return false;
            } else {
                interpreter.IconID = index;
                return true;
            }
        }

        #endregion
    }
}
