/*
 * Base for a singleton screen cover that fades between a color and its transparent version. FadeIn
 * and FadeOut store their name in methodName while running, which Fading reads; the Stop overrides
 * clear it so an interrupted fade does not leave Fading true. Subclasses do the drawing through
 * SetColor and FadeTo.
 */
using MimeDex.Extensions;
using System.Collections;
using UnityEngine;

public abstract class Cover : Singleton<Cover>
{
    protected string methodName;
    public bool Fading => methodName != null;
    /// <summary>
    /// Fades the covering to black.
    /// </summary>
    public virtual IEnumerator FadeIn(float seconds, bool reset = true)
    {
        yield return StartCoroutine(FadeIn(seconds, Color.black, reset));
    }
    /// <summary>
    /// Fades the covering to the designated color.
    /// </summary>
    public virtual IEnumerator FadeIn(float seconds, Color color, bool reset = true)
    {
        // A fade started while another runs is only logged, not blocked, and overwrites
        // methodName.
        if (Fading) Debug.LogError("Fading already in process...");
        methodName = nameof(FadeIn);
        // With reset, the cover first jumps to the target color at zero alpha, e.g. black becomes
        // (0,0,0,0), so the fade starts from transparent.
        if (reset) SetColor(new Color(color.r, color.g, color.b, 0));
        yield return StartCoroutine(FadeTo(seconds, color));
        methodName = null;
    }
    public virtual IEnumerator FadeOut(float seconds, bool reset = true)
    {
        yield return StartCoroutine(FadeOut(seconds, Color.black, reset));
    }
    /// <summary>
    /// Fades the scren to the transparent.
    /// </summary>
    public virtual IEnumerator FadeOut(float seconds, Color color, bool reset = true)
    {
        if (Fading) Debug.LogError("Fading already in process...");
        methodName = nameof(FadeOut);
        if (reset) SetColor(color);
        yield return StartCoroutine(FadeTo(seconds, new Color(color.r, color.g, color.b, 0)));
        methodName = null;
    }
    public abstract void SetOverUI(bool over);
    public abstract IEnumerator FadeTo(float time, Color color);
    public abstract void SetColor(Color color);

    new public void StopAllCoroutines()
    {
        base.StopAllCoroutines();
        methodName = null;
    }

    new public void StopCoroutine(string methodName)
    {
        base.StopCoroutine(methodName);
        // The parameter shadows the field; the flag is cleared only when the stopped name matches
        // the running fade, e.g. "FadeOut".
        if (methodName == this.methodName) this.methodName = null;
    }
}
