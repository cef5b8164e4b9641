/*
 * Moves a small trigger box onto the cursor's world point each frame and lets its contacts drive
 * SelectedCharacter.current. Entering an object whose CharacterInterface has interactive
 * activation selects it, and leaving that object clears the selection. Awake reuses an existing
 * BoxCollider2D or adds one.
 */
using MimeDex.EventSystem;
using UnityEngine;

/// <summary>
/// Follows the cursor with a small trigger: the event under it becomes the selected character.
/// </summary>
public class CursorEventSelector : MonoBehaviour
{
    [SerializeField] private Vector2 size = new Vector2(0.1f, 0.1f);

    private void Awake()
    {
        BoxCollider2D trigger = GetComponent<BoxCollider2D>();
        if (!trigger) trigger = gameObject.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = size;
    }

    private void Update()
    {
        transform.position = IControl.cursorWorldPoint;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        CharacterInterface character = other.GetComponent<CharacterInterface>();
        if (character != null && character.HasInteractiveActivation())
            SelectedCharacter.current = character;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving any collider other than the selected character's keeps the current selection.
        if (SelectedCharacter.current != null && SelectedCharacter.current == other.GetComponent<CharacterInterface>())
            SelectedCharacter.current = null;
    }
}
