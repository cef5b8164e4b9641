/*
 * Runs a reusable EventModule. The child nodes of a module command supply named arguments, typed
 * by the module's declared parameters, and then the module body runs. EvaluationContext switches
 * the evaluator's parameter prefix and fallback bindable to the module while it runs, and restores
 * the previous values on dispose, so nested modules unwind in order. ParsedParameter holds one
 * declared parameter's name, type and optional default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public struct ParsedParameter
	{
		public ModuleParamsTypes Type;
		public string Name;
		public string DefaultValue;

		public ParsedParameter(XmlNode node)
		{
			Name = node.Attributes["name"].Value;
			Type = (ModuleParamsTypes)node.Attributes["type"].Value.ToInteger();
			// DefaultValue stays null when the default attribute is absent.
			DefaultValue = node.Attributes["default"]?.Value;
		}
	}

	public class ModuleCommand : ICommand
	{
    public string Name { get { return "module"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return evaluator.StartCoroutine(InnerEvaluate(node, evaluator, translatable));
    }

    private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
		{
			var id = node.Attributes["id"].Value;
			
      var module = evaluator.GetBinding<EventModule>(id);

      using (var context = new EvaluationContext(evaluator, id, module))
			{
				// Arguments are set after the prefix has switched to the module id, so they land
				// in the module's scope. Vector2 and Vector3 values are read with the caller's old
				// prefix, so their references resolve in the calling scope.
				SetParameters(node, evaluator, module, context.oldModulePrefix);
				yield return evaluator.Evaluate(module.Root.FirstChild);
			}
    }

		private static void SetParameters(XmlNode node, ICommandEvaluator evaluator, EventModule module, string oldModulePrefix)
		{
			var moduleParams = EventModule.ParseParams(module.Params);
			foreach (XmlNode childNode in node.ChildNodes)
      {
				var name = childNode.Attributes["name"].Value;
        var parsedParameter = moduleParams[name];

				switch (parsedParameter.Type)
				{
					case ModuleParamsTypes.Slot:
						// A Slot stores the XML node itself, so a later slot command can run it.
						evaluator.SetParameter(name, childNode);
            break;
          case ModuleParamsTypes.Traslation:
					case ModuleParamsTypes.Reference:
          case ModuleParamsTypes.Condition:
						evaluator.SetParameter(name, childNode.InnerText);
            break;
					case ModuleParamsTypes.Float:
						evaluator.SetParameter(name, childNode.InnerText.ToFloat());
						break;
					case ModuleParamsTypes.Vector2:
						evaluator.SetParameter(name, evaluator.GetParameter<Vector2>(childNode.InnerText, oldModulePrefix));
						break;
					case ModuleParamsTypes.Vector3:
						evaluator.SetParameter(name, evaluator.GetParameter<Vector3>(childNode.InnerText, oldModulePrefix));
						break;
					default:
            // Any parameter type not handled above throws.
            throw new NotImplementedException();
				}
			}
		}

    public class EvaluationContext : IDisposable
    {
    	public string oldModulePrefix { get; private set; }
    	private ICommandEvaluator evaluator;
    	private IObjectBindable oldBindableFallback;

    	public EvaluationContext(ICommandEvaluator evaluator, string id, IObjectBindable bindable)
    	{
    		this.evaluator = evaluator;
    		this.oldModulePrefix = evaluator.ParameterPrefix;
    		this.oldBindableFallback = evaluator.FallbackBindable;
    		
    		evaluator.ParameterPrefix = id;
    		evaluator.FallbackBindable = bindable;
    	}

    	public void Dispose()
    	{
    		evaluator.FallbackBindable = oldBindableFallback;
    		evaluator.ParameterPrefix = oldModulePrefix;
    	}
    }
  }
}
