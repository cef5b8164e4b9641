using UnityEngine;

namespace MimeDex.EventSystem
{
    public class EventCondition : PropertyAttribute
    {
        public EvaluationTypes type;

        public EventCondition(EvaluationTypes type = EvaluationTypes.Condition)
        {
            this.type = type;
        }
    }
}
