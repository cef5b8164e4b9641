/*
 * Event data backed by an XmlDocument: root, page list, current command node, change flag, refresh
 * and save.
 */
using System.Xml;

namespace MimeDex.EventSystem {
    public interface IEventData {
        bool Changed { get; }

        XmlNode CurrentCommand { get; set; }

        XmlNode Root { get; }

        XmlNodeList Pages { get; }

        string Value { get; }

        XmlDocument Xml { get; }

        void Refresh();

        void Save();
    }
}
