using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that works on a scroll rect on a map to adjust the scroll window
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class GameViewScrolling : MonoBehaviour
{
    // Holds a copy of the scroll rect at runtime (Cached)
    private ScrollRect gameScrollRect;
    // Hold the specified space for the right landascape side
    public float rightSpacingLandscape = 40;

    /// <summary>
    /// This function is called when the behaviour becomes enabled.
    /// </summary>
    void Start()
    {
        gameScrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// This function is called when the behaviour becomes enabled or active.
    /// </summary>
    void OnEnable()
    {
        Map.OnGameViewVerticalSizeChanged += AdjustContent;
    }
    /// <summary>
    /// This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
        Map.OnGameViewVerticalSizeChanged -= AdjustContent;
    }

    /// <summary>
    /// Determines the window size unscaled for non pxe perfect UIs
    /// </summary>
    /// <param name="verticalSize">The vertical size value that we need</param>
    private void AdjustContent (float verticalSize)
    {
        // A positive size is clamped to 0, so the content never shrinks upward.
        if(verticalSize > 0)
        {
            verticalSize = 0;
        }
        var contentHeight = gameScrollRect.content.rect.height;
        // The size arrives in screen pixels. Dividing by the root canvas scale factor turns it
        // into canvas units. For example, -300 pixels at scale 2 becomes -150.
        var actualSize = verticalSize / GetComponentInParent<Canvas>().rootCanvas.scaleFactor;
        var orientation = Screen.orientation;
        // The content height reaches from its current top offset down to the lowest card.
        gameScrollRect.content.sizeDelta = new Vector2 (0, gameScrollRect.content.localPosition.y - actualSize);
        // In any orientation other than portrait, space is kept free on the right side.
        gameScrollRect.content.offsetMax = new Vector2 (orientation != ScreenOrientation.Portrait && orientation != ScreenOrientation.PortraitUpsideDown ? -rightSpacingLandscape : 0, gameScrollRect.content.offsetMax.y);
    }
}
