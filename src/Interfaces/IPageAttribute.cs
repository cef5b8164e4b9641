/*
 * Handler that evaluates one page attribute for an XMLInterpreter and carries a Priority.
 */
using System.Xml;

namespace MimeDex.EventSystem {
    public interface IPageAttribute {
        int Priority { get; }
        bool Evaluate(XMLInterpreter interpreter, XmlNode page);
    }
}
