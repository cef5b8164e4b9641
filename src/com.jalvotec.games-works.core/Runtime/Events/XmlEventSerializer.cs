using System;
using System.IO;
using System.Xml;
using MimeDex.Extensions;

namespace MimeDex.EventSystem
{
    public class XmlEventSerializer
    {
        public XmlDocument Xml { get; protected set; }
        public bool Changed { get; set; }

        public void SetUp(string value)
        {
            if (value == null) return;
            Xml = XMLManager.ReadXMLString(value);
            Changed = false;
            Xml.NodeChanged += NodeChanged;
            Xml.NodeInserted += NodeInserted;
            Xml.NodeRemoved += NodeRemoved;
        }

        public void TearDown()
        {
            if (Xml == null) return;
            Xml.NodeChanged -= NodeChanged;
            Xml.NodeInserted -= NodeInserted;
            Xml.NodeRemoved -= NodeRemoved;
        }

        public string Serialize()
        {
            Changed = false;
            using (var memory = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.NewLineChars = "\n";
                // Serialize document to buffer
                using (XmlWriter writer = XmlWriter.Create(memory, settings))
                {
                    Xml.WriteTo(writer);
                }
                // Convert to string
                memory.Position = 0;
                return (new StreamReader(memory)).ReadToEnd();
            }
        }

        private void NodeChanged(object sender, XmlNodeChangedEventArgs e)
        { 
            if (e.NewValue != e.OldValue || e.NewParent != e.OldParent) Changed = true;
        }

        private void NodeInserted(object sender, XmlNodeChangedEventArgs e)
        {
            Changed = true;
        }

        private void NodeRemoved(object sender, XmlNodeChangedEventArgs e)
        {
            Changed = true;
        }
    }
}
