using System.Collections.Generic;
using System.IO;
using System.Xml;
using MimeDex.EventSystem;
using UnityEngine;
using Xunit;

public class EventDataTests : SceneTest
{
    [Fact]
    public void EventXmlIsReadEditedAndRebuilt()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Sign\"><page/></event>");
        EventData data = interpreter.Data;
        Assert.False(data.Changed);
        XmlNode page = XmlDocumentExtensions.CreateElement(data.Xml, "page", null,
            new Dictionary<string, string> { { "c1", "V[8]==0" }, { "flag", null } });
        page.AppendChild(XmlDocumentExtensions.CreateElement(data.Xml, "log", "edited"));
        data.Root.AppendChild(page);
        Assert.True(data.Changed);
        EngineHost.Step();
        Assert.Equal(1, interpreter.CurrentPageID);
        Assert.Equal("<page c1=\"V[8]==0\" flag=\"\"><log>edited</log></page>", page.OuterXml);

        data.AssignEmptyData("Blank", "Room/Blank");
        Assert.Equal("Demo/Room/Blank", data.Root.Attributes["prefix"].Value);
        Assert.Equal(1, data.Pages.Count);
        Assert.False(data.Changed);
        data.Migrated = false;
        data.OldValue = "<document><event name=\"Old\"><page/><page c1=\"S[1]\"/></event></document>";
        data.Refresh();
        Assert.Equal("Old", data.Root.Attributes["name"].Value);
        Assert.Equal(2, data.Pages.Count);
    }

    [Fact]
    public void SerializerTracksChangesAndWritesTheDocument()
    {
        var serializer = new XmlEventSerializer();
        serializer.SetUp("<document><!-- note --><event name=\"A\"/></document>");
        serializer.Xml.DocumentElement.FirstChild.Attributes["name"].Value = "A";
        Assert.False(serializer.Changed);
        serializer.Xml.DocumentElement.FirstChild.Attributes["name"].Value = "B";
        Assert.True(serializer.Changed);

        string text = serializer.Serialize();
        Assert.False(serializer.Changed);
        Assert.EndsWith("<document>\n  <event name=\"B\" />\n</document>", text);
        serializer.TearDown();
        serializer.Xml.DocumentElement.RemoveAll();
        Assert.False(serializer.Changed);
    }

    [Fact]
    public void XmlManagerReadsFilesAssetsAndStrings()
    {
        string file = Path.Combine(Application.persistentDataPath, "xml-manager-test.xml");
        File.WriteAllText(file, "<events><!-- skipped --><event/></events>");

        Assert.Equal("<events><event /></events>", XMLManager.ReadXML(file).OuterXml);
        Assert.Equal("<a />", XMLManager.ReadXML(new TextAsset("<a/>")).OuterXml);
        Assert.Null(XMLManager.ReadXML((TextAsset)null).DocumentElement);
        Assert.Throws<XmlException>(() => XMLManager.ReadXMLString("<a>"));
        File.Delete(file);
    }
}
