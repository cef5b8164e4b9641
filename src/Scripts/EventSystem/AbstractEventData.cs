/*
 * Base for ScriptableObject event data whose XML lives in a shared serializer, exposing the
 * document and its change flag. Subclasses supply the source text and the node accessors.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
  public abstract class AbstractEventData : ScriptableObject, IEventData
  {
    protected readonly XmlEventSerializer serializer = new XmlEventSerializer();
    protected Dictionary<string, XmlNodeList> queryCache = new Dictionary<string, XmlNodeList>();

    public XmlDocument Xml
    {
      get
      {
        return this.serializer.Xml;
      }
    }

    public abstract XmlNode CurrentCommand { get; set; }
    public abstract XmlNode Root { get; }
    public abstract XmlNodeList Pages { get; }
    public abstract string Value { get; protected set; }

    public abstract void Save();

    public bool Changed
    {
      get
      {
        return this.serializer.Changed;
      }
    }

    /// <summary>
    /// Clears the cached node lists first, so none of them points into the document that the
    /// serializer then rebuilds from Value.
    /// </summary>
    public void Refresh()
    {
      this.queryCache.Clear();
      this.serializer.TearDown();
      this.serializer.SetUp(this.Value);
    }
  }
}
