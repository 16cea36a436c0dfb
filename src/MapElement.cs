using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MapElement tries to adjust the size of a pile at runtime if any of the card sizes change
/// </summary>
public class MapElement : MonoBehaviour
{
    // A size that the element has as a default
    private Vector2 defaultSize;
    // Reference to the rect transform
    private RectTransform rectTransform;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Initialize all variables and assets on this element.  If a size is provided use that as a value.  If no size is given, use the rect as a value.
    /// </summary>
    void Init()
    {
        rectTransform = GetComponent<RectTransform>();
        // A LayoutElement's preferred size takes priority over the rect size as the default.
        if (GetComponent<LayoutElement>() != null)
        {
            defaultSize = new Vector2(GetComponent<LayoutElement>().preferredWidth, GetComponent<LayoutElement>().preferredHeight);
        }
        else
        {
            defaultSize = rectTransform.sizeDelta;
        }
    }
    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        GameManager.OnCardSizeChange += AdjustPositionToSize;
        // The current size is applied right away, because size changes may have fired while this
        // element was disabled.
        AdjustPositionToSize(GameManager.Instance.currentCardSize);
    }
    /// <summary>
    /// This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
        GameManager.OnCardSizeChange -= AdjustPositionToSize;
    }

    /// <summary>
    /// Adjust the size of the pile
    /// </summary>
    /// <param name="newSize">The newly calculated size</param>
    public void AdjustPositionToSize(Vector2 newSize)
    {
        // A zero size means the card size is not known yet, and applying it would collapse the
        // pile.
        if(newSize == Vector2.zero)
        {
            return; //This is a time of load problem, not appropriate to set
        }
        // This event can arrive before Start, so the element may need to initialise here first.
        if (rectTransform == null)
        {
            Init();
        }
        if (GetComponent<LayoutElement>() != null)
        {
            GetComponent<LayoutElement>().preferredHeight = newSize.y;
            GetComponent<LayoutElement>().preferredWidth = newSize.x;
        }
        // The rect is always sized, with or without a LayoutElement.
        rectTransform.sizeDelta = new Vector2(newSize.x, newSize.y);
    }
}
