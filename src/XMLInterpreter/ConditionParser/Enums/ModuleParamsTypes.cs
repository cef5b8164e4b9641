/*
 * Parameter kinds a module accepts, such as Float, Vector2, Vector3, Reference and Slot.
 */
namespace MimeDex.EventSystem {
    public enum ModuleParamsTypes {
        Traslation,
        Float,
        Vector2,
        Vector3,
        Reference,
        Condition,
        Slot
    }
}
