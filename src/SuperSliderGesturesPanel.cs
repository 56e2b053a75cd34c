/*
 * Turns pointer events on the slider area into SuperSlider calls: a press released without
 * dragging toggles the toolbar, while a drag starts, follows and releases the slider using the
 * horizontal distance from the press point.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SuperSliderGesturesPanel : MonoBehaviour,
        IDragHandler,
        IBeginDragHandler,
        IEndDragHandler,
        IPointerDownHandler,
        IPointerUpHandler
{
    SuperSlider SuperSlider;

    void Start()
    {
        SuperSlider = FindObjectOfType<SuperSlider>();
    }


    /// <summary>
    /// Set on press and cleared when a drag begins, so release toggles the toolbar only for a press
    /// that never dragged.
    /// </summary>
    bool tap;
    public void OnPointerDown(PointerEventData eventData)
    {
        tap = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (tap)
        {
            SuperSlider.ToggleToolbar();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SuperSlider.StartDragging();
        tap = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        SuperSlider.SetImagesPosition(eventData.position.x - eventData.pressPosition.x);
    }
     

    public void OnEndDrag(PointerEventData eventData)
    {
        SuperSlider.ReleaseDragging(eventData.position.x - eventData.pressPosition.x);
    }
}
