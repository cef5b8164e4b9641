using UnityEngine;

namespace MimeDex.EventSystem
{
    [ExecuteAlways]
    public class SceneConstants : MonoBehaviour
    {
        [SerializeField]
        protected StringDictionary constants;
        [SerializeField, MimeDex.Extensions.ActionButton("Update Constants")]
        protected string ApplyConstants;

        private void OnEnable() 
        {
            foreach(var entry in constants)
            {
                DatabaseOptions.RegisterUserConstant(entry.Key, entry.Value);
            }
        }

        private void OnDisable() 
        {
            DatabaseOptions.ClearUserConstant();
        }
    }
}
