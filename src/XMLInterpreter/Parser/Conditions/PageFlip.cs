/*
 * Page attribute with Priority 4 that turns the flip attribute's integer into a Directions value
 * and passes it to the object's CharacterMovementController.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;

namespace MimeDex.EventSystem {
    public class PageFlip : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 4;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var flip = page.Attributes["flip"];
            if(flip == null) {
                return false;
            }
            var movementController = interpreter.GetComponent<CharacterMovementController>();

            // Without that component it logs an error and returns false.
            if(movementController == null) {
                Debug.LogError("Could not flip", interpreter);
                return false;
            }

            // e.g. flip="6" becomes Directions.East.
            movementController.Flip((Directions)flip.InnerText.ToInteger());

            return true;
        }

        #endregion
    }
}
