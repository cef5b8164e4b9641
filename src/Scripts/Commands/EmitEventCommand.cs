/*
 * Raises a game event on the shared event bus. The id attribute is parsed into an event name, and
 * each child element becomes a typed entry in the Params handed to DispatchEvent.
 */
using System.Xml;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MimeDex.EventSystem
{
    public class EmitEventCommand : ICommand
    {
        public string Name { get { return "emit_event"; } }

        /**
         * <emit_event>
         *      <data key="a" type="string|integer|float|bool">.</data>
         * </emit_event>
         *
         */
        public YieldInstruction Evaluate(System.Xml.XmlNode node,
                                         ICommandEvaluator evaluator, ITranslatable translatable)
        {
            var @params = BuildParams(node.ChildNodes);
            // This parse is case-sensitive, so the id must match an EventNames member exactly. An
            // unknown name throws.
            var id = System.Enum.Parse(typeof(GameEventBus.EventNames), node.Attributes["id"].Value);
            GameEventBus.DispatchEvent((GameEventBus.EventNames)id, @params);
            // A zero-second WaitForSeconds is returned instead of null.
            return new WaitForSeconds(0.0f);
        }

        private Params BuildParams(XmlNodeList childNodes)
        {
            var @params = Params.Put();
            // Every child node is read as a data element, with required key and type attributes
            // and the value in its text.
            foreach (XmlNode element in childNodes)
            {
                var key = element.Attributes["key"].Value;
                var value = element.InnerText;
                // The type name is matched ignoring case, so "FLOAT" and "float" both select
                // Float.
                var type = (EmitEventTypes) System.Enum.Parse(typeof(EmitEventTypes), element.Attributes["type"].Value, true);
                switch (type)
                {
                    case EmitEventTypes.String: @params.Add(key, value); break;
                    case EmitEventTypes.Integer: @params.Add(key, value.ToInteger()); break;
                    case EmitEventTypes.Float: @params.Add(key, value.ToFloat()); break;
                    // Only the exact text "yes" is true; "true" or "Yes" give false.
                    case EmitEventTypes.Bool: @params.Add(key, value == "yes"); break;
                    default: Debug.LogErrorFormat("Unsupported type {0}", type); break;
                }
            }

            return @params;
        }
    }
}
