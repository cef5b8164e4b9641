using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
///   Provides queries for <see cref="UnityEngine.EventSystems.EventSystem"/> status and enables expensive mouse
///   position validation only on demand.
/// </summary>
public static class EventSystemUtilities
{
    private static readonly List<RaycastResult> LastCheckResults = new List<RaycastResult>(5);

    private static int LastCheck;

    /// <summary>
    ///   Gets a boolean indicating if the mouse is over an interactable <see cref="UnityEngine.UI"/>. Only updates on
    ///   demand.
    /// </summary>
    public static bool IsOverUI
    {
        get
        {
            // Without an EventSystem this returns false and leaves the cache untouched.
            if (!EventSystem.current)
                return false;
            EnsureUpdated();
            return LastCheckResults.Count > 0;
        }
    }

    /// <summary>
    ///   Gets the raycasted <see cref="UnityEngine.UI"/> objects on-demand.
    /// </summary>
    public static List<RaycastResult> RaycastedResults
    {
        get
        {
            if (!EventSystem.current)
                return new List<RaycastResult>();
            EnsureUpdated();
            // Returns the shared list, which is cleared and refilled on the next frame that
            // queries it. Callers should copy it rather than keep or modify it.
            return LastCheckResults;
        }
    }

    private static void EnsureUpdated()
    {
        // Caches the result per frame, so several queries in one frame raycast only once.
        if (LastCheck == Time.frameCount)
            return;
        LastCheckResults.Clear();
        PointerEventData eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(Input.mousePosition.x, Input.mousePosition.y)
        };
        EventSystem.current.RaycastAll(eventData, LastCheckResults);
        LastCheck = Time.frameCount;
    }
}
