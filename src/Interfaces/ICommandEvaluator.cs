/*
 * Runs XML command nodes as coroutines, combining object bindings, temporary storage, parameters
 * and refresh with nesting and loop-control flags.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface ICommandEvaluator : IObjectBindable, IComponent, IRefreshable, ITemporaryStorage, IParameterizable  {
        Coroutine Evaluate(XmlNode node);

        int Nesting { get; set; }

        bool BackToLoop { get; set; }

        bool StopExecution { get; set; }

        int CurrentPageID { get; }
    }
}
