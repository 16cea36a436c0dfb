using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Class is merely here to forward things to Pile, because you can't get a script by it's interface and drag and drop has to be distinct
/// </summary>
public class PileCollider : MonoBehaviour, IDropHandler, IBeginDragHandler, IDragHandler{

    /// <summary>
    /// Forwards drop and drag events to this pile.
    /// </summary>
    public Pile pile;
    private RectTransform rectTransform;
	public bool StretchVertically = true;


    /// <summary>
    /// OnEnable already runs before Start on an enabled object. Both fetch rectTransform because
    /// UpdateCollider needs it.
    /// </summary>
    void Start(){
        rectTransform = GetComponent<RectTransform>();
        UpdateCollider(new Vector2(Screen.width, Screen.height));
    }

    void OnEnable(){
        DeviceChange.OnResolutionChange += UpdateCollider;
        rectTransform = GetComponent<RectTransform>();
        UpdateCollider(new Vector2(Screen.width, Screen.height));
    }

    void OnDisable(){
        DeviceChange.OnResolutionChange -= UpdateCollider;
    }

    /// <summary>
    /// Width is kept and height is set to the playing field's scroll content height. It is re-run
    /// on every resolution change.
    /// </summary>
    void UpdateCollider(Vector2 res){
        if (StretchVertically) {
            RectTransform ThePlayingField = GameManager.Instance.RootCanvas.GetComponentInChildren<GameViewScrolling>().GetComponent<ScrollRect>().content;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, ThePlayingField.rect.height);
        }
    }
    
    public void OnDrop(PointerEventData eventData)
    {
        pile.OnDrop(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        pile.TryDragMovableCards(eventData);
    }
    
    /// <summary>
    /// Empty but needed, so that the EventSystem sends OnBeginDrag here.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {}
}
