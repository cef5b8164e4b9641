using System.Collections;
using UnityEngine;

/// <summary>
/// The screen's cover: a full-screen sprite in front of the camera.
/// </summary>
public class ScreenCover : Cover
{
    [SerializeField] private int orderOverUI = 1000;
    [SerializeField] private int orderUnderUI = 100;

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer Renderer => spriteRenderer ? spriteRenderer : (spriteRenderer = GetComponent<SpriteRenderer>());

    /// <summary>
    /// Keeps the cover over the whole view of the main camera.
    /// </summary>
    private void LateUpdate()
    {
        Camera view = Camera.main;
        if (!view) return;
        transform.position = new Vector3(view.transform.position.x, view.transform.position.y, transform.position.z);
        transform.localScale = new Vector3(view.orthographicSize * 2 * view.aspect, view.orthographicSize * 2, 1);
    }

    public override void SetOverUI(bool over)
    {
        Renderer.sortingOrder = over ? orderOverUI : orderUnderUI;
    }

    /// <summary>
    /// Moves the colour of the covering to the given one over the time.
    /// </summary>
    public override IEnumerator FadeTo(float time, Color color)
    {
        Color from = Renderer.color;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            SetColor(Color.Lerp(from, color, elapsed / time));
            yield return null;
        }
        SetColor(color);
    }

    public override void SetColor(Color color)
    {
        Renderer.color = color;
    }
}
