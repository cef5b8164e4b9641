using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Unity.CustomSerialization;


namespace MimeDex.EventSystem
{
    [CreateAssetMenu(fileName = "EventModule", menuName = "Events/EventModule")]
    public class EventModule : AbstractEventData, IObjectBindable
    {
        public string[] EachLineValue;
        public BindingDictionary Bindings;

        public struct ParsedParams
        {
            public string Name { get; private set; }
            public ModuleParamsTypes Type { get; private set; }

            public ParsedParams(XmlNode node)
            {
                Name = node.Attributes["name"].Value;
                Type = (ModuleParamsTypes)node.Attributes["type"].Value.ToInteger(true);
            }
        }

        public override XmlNode CurrentCommand { get; set; }

        public override XmlNode Root
        {
            get
            {
                // Root is not expected to change during runtime, cache it
                if (!queryCache.ContainsKey("root")) queryCache["root"] = Xml.GetElementsByTagName("module");
                return queryCache["root"].Item(0);
            }
        }

        public override XmlNodeList Pages
        {
            get
            {
                // Pages is not expected to change during runtime, cache it
                if (!queryCache.ContainsKey("pages")) queryCache["pages"] = Xml.GetElementsByTagName("module");
                return queryCache["pages"];
            }
        }

        public XmlNodeList Params 
        {
            get
            {
                // Params is not expected to change during runtime, cache it
                if (!queryCache.ContainsKey("params")) queryCache["params"] = Xml.SelectSingleNode("//params").ChildNodes;
                return queryCache["params"];
            }
        }

        public override string Value {
            get
            {
                return string.Join("\n", EachLineValue);
            }
            protected set
            {
                EachLineValue = value.Split('\n');
            }
        }

        public IObjectBindable FallbackBindable { get; set; }

        protected void Reset() 
        {
            Value = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<document>
<params>
</params>
<module>
</module>
</document>";
            Refresh();
        }

        protected void OnEnable()
        {
            serializer.SetUp(Value);
        }

        protected void OnValidate()
        {
            Refresh();
        }

        protected void OnDisable()
        {
            serializer.TearDown();
        }

        public override void Save()
        {
            Debug.LogError("Can't save in play mode");
        }

        public T GetBinding<T>(string key, bool fallback = true) where T : UnityEngine.Object
        {
            if (Bindings.ContainsKey(key))
            {
                var value = Bindings[key];
                if (value is UnityEngine.GameObject && typeof(Component).IsAssignableFrom(typeof(T))) 
                    return (value as UnityEngine.GameObject).GetComponent<T>();
                return value as T;
            }
            if (fallback && key.StartsWith("/")) 
            {
                if (typeof(T) == typeof(UnityEngine.GameObject)) return GameObject.Find(key) as T;
                if (typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    var found = GameObject.Find(key);
                    if (found != null) return found.GetComponent<T>();
                }
                return null;
            }
            Debug.LogErrorFormat(this, "Missing binding for \"{0}\"", key);
            return null;
        }
        
        public static IDictionary<string, ParsedParams> ParseParams(XmlNodeList parameters)
        {
            return (from v in parameters.Cast<XmlNode>() select new ParsedParams(v)).ToDictionary(k => k.Name, v => v);
        }

    }
}
