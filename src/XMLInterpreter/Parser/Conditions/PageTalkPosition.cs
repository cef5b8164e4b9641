/*
 * Page attribute with Priority 4 that places a TalkPositionInterface found on the interpreter or
 * its children from the talk attribute, or resets it when the attribute is absent.
 */
using UnityEngine;
using System.Xml;
using MimeDex.Extensions;
using MimeDex.EventSystem;

namespace MimeDex.EventSystem {
    public class PageTalkPosition : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 4;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            var talk = page.Attributes["talk"];
            var talkPosition = interpreter.GetComponentInChildren<TalkPositionInterface>();
            // With no such component it returns false whether or not the attribute exists.
            if (talkPosition == null) {
                return false;
            }

            if (talk == null) {
                talkPosition.ResetTalkPosition();
                return false;
            }

            var newPosition = talk.InnerText.AsVector3(true);
            // The attribute holds a world position, which is stored as an offset from the
            // interpreter; e.g. a talk point at (10,0,5) on an object at (8,0,5) becomes (2,0,0).
            talkPosition.SetTalkPosition(newPosition - interpreter.transform.position);

            return true;
        }

        #endregion
    }
}
