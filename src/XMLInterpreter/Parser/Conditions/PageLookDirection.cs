/*
 * Page attribute with Priority 9 that sets the interpreter's LockChildrenOverride from the
 * lookDirection attribute as a Directions value.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;
using MimeDex.EventSystem;

namespace MimeDex.EventSystem {
    public class PageLookDirection : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 9;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var lookDirection = page.Attributes["lookDirection"];

            // Resetting to None first means a page without the attribute clears an override left
            // by an earlier page; e.g. "8" gives North.
            interpreter.LockChildrenOverride = Directions.None;
            if (lookDirection == null) {
                return false;
            }
            interpreter.LockChildrenOverride = (Directions)lookDirection.InnerText.ToInteger();

            return true;
        }

        #endregion
    }
}
