/*
 * Builds a detached element with optional text and attributes. The caller still has to insert it
 * into the document.
 */
using System.Collections.Generic;
using System.Xml;

public static class XmlDocumentExtensions
{
    public static XmlNode CreateElement(this XmlDocument document, string name, string content = null, IDictionary<string, string> attributes = null)
    {
        var element = document.CreateElement(name);
        
        // A null content leaves the element without text; an empty string sets empty text.
        if(content != null)				
            element.InnerText = content;

        if (attributes != null)
        {
            foreach (var attribute in attributes)
            {
                var attr = document.CreateAttribute(attribute.Key);
                element.Attributes.Append(attr);
                // A null attribute value still adds the attribute, leaving its text empty.
                if(attribute.Value!=null)
                    attr.InnerText = attribute.Value;
            }
        }

        return element;
    }
}
