/*
 * Page attribute with Priority 3 that warps the interpreter to the Vector3 parsed from the
 * position attribute.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;

namespace MimeDex.EventSystem {
    public class PagePosition : IPageAttribute {
        #region IPageAttribute implementation

        public int Priority {
            get {
                return 3;
            }
        }

        public bool Evaluate(XMLInterpreter interpreter, XmlNode page) {
            var position = page.Attributes["position"];

            // Without the attribute the object stays where it is and false is returned.
            if(position == null) {
                return false;
            }


            var newPosition = position.InnerText.AsVector3(true);

            interpreter.WarpToPosition(newPosition);

            return true;
        }

        #endregion
    }
}
