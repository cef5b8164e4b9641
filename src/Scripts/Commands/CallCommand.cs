/*
 * Invokes a named method as a coroutine on the first IEventCallable component that declares it.
 * The search uses the bound target GameObject, or the evaluator's own object when nothing binds.
 * Evaluate wraps the work in a coroutine on the evaluator and returns it, so the script waits. The
 * inner coroutine also waits on the called method unless no_wait is present. When no component
 * declares the method, an error names the searched object and the current page.
 */
using System.Collections;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class CallCommand : ICommand
    {
        public string Name { get { return "call"; } }

        /**
         * <call target="object">callback</call>
         * 
         * Invokes the callback on the target, or on the current object if there is none.
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            return evaluator.StartCoroutine(InnerEvaluate(node, evaluator, translatable));
        }

        private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator,
            ITranslatable translatable)
        {
            var function_name = node.InnerText;
            var parameter = node.Attributes["parameter"];

            // A missing target attribute is passed as an empty name. A null binding result makes
            // the evaluator's own object the one searched.
            var currentObject = evaluator.GetBinding<GameObject>(node.Attributes["target"]?.Value ?? "", true);
            var callbacks = currentObject != null
                ? currentObject.GetComponents<IEventCallable>()
                : evaluator.gameObject.GetComponents<IEventCallable>();
            bool called = false;
            foreach (var callback in callbacks)
            {
                var as_object = callback as MonoBehaviour;
                // Public and non-public instance methods are both matched by name.
                if (as_object.GetType().GetMethod(function_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    // An empty parameter attribute counts as no parameter, so the method is
                    // started without an argument.
                    if (parameter == null || string.IsNullOrEmpty(parameter.Value))
                    {
                        var coroutine = as_object.StartCoroutine(function_name);
                        if(node.Attributes["no_wait"] == null)
                            yield return coroutine;
                    }
                    else
                    {
                        var coroutine = as_object.StartCoroutine(function_name, parameter.Value);
                        if(node.Attributes["no_wait"] == null)
                            yield return coroutine;
                    }
                    // Only the first component with a matching method runs; the break stops any
                    // later component from also being called.
                    called = true;
                    break;
                }
            }
            if (!called)
            {
                Debug.LogErrorFormat(evaluator.gameObject, "Method {0} not found in {1}, page {2}", function_name,
                    (currentObject ?? evaluator.gameObject).name, evaluator.CurrentPageID);
            }
        }
    }
}
