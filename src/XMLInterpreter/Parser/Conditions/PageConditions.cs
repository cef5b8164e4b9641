/*
 * Page attribute with Priority 0 that accepts a page only if every attribute whose name starts
 * with lowercase c parses to true through ConditionParser.
 */
using UnityEngine;
using System.Xml;

namespace MimeDex.EventSystem {
    public class PageConditions : IPageAttribute {
        #region IPageAttribute implementation
        public int Priority {
            get {
                return 0;
            }
        }

        public bool Evaluate (XMLInterpreter interpreter, XmlNode page)
        {
            // Stops at the first false or unparsable condition; a ParseError is logged with the
            // interpreter as context and counts as false. A page with no such attributes passes.
            foreach(XmlNode node in page.Attributes) {
                if(node.Name.StartsWith("c", System.StringComparison.Ordinal)) {
                    try {
                        if(!ConditionParser.ParseExpression(node.InnerText)) {
                            return false;
                        }
                    } catch(ConditionParser.ParseError e) {
                        Debug.LogErrorFormat(interpreter, "There was an error while parsing \"{0}\": {1}", node.InnerText, e.message);             
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion
    }
}
