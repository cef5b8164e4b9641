using System;
using System.Xml;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using Unity.CustomSerialization;

namespace MimeDex.EventSystem
{
    [CreateAssetMenu(fileName = "EventData", menuName = "Events/EventData")]
    public class EventData : AbstractEventData
    {
        [FormerlySerializedAs("Value")]
        public string OldValue;
        public string[] EachLineValue;
        public bool Migrated = false;
        public override XmlNode CurrentCommand { get; set; }

        public override XmlNode Root
        {
            get
            {
                // Root is not expected to change during runtime, cache it
                if (!queryCache.ContainsKey("root")) queryCache["root"] = Xml.GetElementsByTagName("event");
                return queryCache["root"].Item(0);
            }
        }

        public override XmlNodeList Pages
        {
            get
            {
                return Root.ChildNodes;
            }
        }

        public override string Value
        {
            get
            {
                if (!Migrated) return OldValue;
                return string.Join("\n", EachLineValue);
            }
            protected set
            {
                EachLineValue = value.Split('\n');
            }
        }

        public void AssignEmptyData(string name, string nameWithPrefix = null)
        {
            EachLineValue = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                "<document>\n" +
                "<event name=\"{0}\" prefix=\"{1}/{2}\">\n" +
                "<page>\n" +
                "</page>\n" +
                "</event>\n" +
                "</document>", name, SceneManager.GetActiveScene().name, nameWithPrefix ?? name).Split('\n');
            Migrated = true;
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
    }
}
