/*
 * Parses XML from a file path, a TextAsset or a string into an XmlDocument or a subclass of it.
 * Every path goes through one reader that drops comments and has no XmlResolver, so external
 * resources are not fetched.
 */
using System.Xml;
using UnityEngine;

public static class XMLManager
{
	public static XmlDocument ReadXML(string filename) => ReadXMLString<XmlDocument>(System.IO.File.ReadAllText(filename));
    public static XmlDocument ReadXML(TextAsset file) => ReadXML<XmlDocument>(file);

    public static T ReadXML<T>(TextAsset file) where T : XmlDocument, new()
    {
        // A null TextAsset gives an empty new document instead of an error.
        return 
            file == null ? new T() : ReadXMLString<T>(file.text);
    }
    
    public static XmlDocument ReadXMLString(string text) => ReadXMLString<XmlDocument>(text);
    
    private static T ReadXMLString<T>(string text) where T : XmlDocument, new()
    {
        var document = new T();

        // Because IgnoreComments is set, comment nodes never appear in the loaded tree that
        // callers walk.
        var settings = new XmlReaderSettings();
        settings.IgnoreComments = true;
        settings.XmlResolver = null;
        
        var reader = XmlReader.Create(new System.IO.StringReader(text), settings);
        document.Load(reader);
        return document;
    }
}
