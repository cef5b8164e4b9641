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
            var tpinterface = interpreter.GetComponentInChildren<TalkPositionInterface>();
            if (tpinterface == null) {
                return false;
            }

            if (talk == null) {
                tpinterface.ResetTalkPosition();
                return false;
            }

            var newPosition = talk.InnerText.AsVector3(true);
            tpinterface.SetTalkPosition(newPosition - interpreter.transform.position);

            return true;
        }

        #endregion
    }
}
