// Stand-in for the InControl plug-in (InControl.InControlInputModule): the UI input module, of which the project only
// switches mouse and touch input on and off.
using UnityEngine.EventSystems;

namespace InControl
{
    public class InControlInputModule : BaseInputModule
    {
        public bool allowMouseInput = true;
        public bool allowTouchInput = true;
    }
}
