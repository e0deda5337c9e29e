/*
 * Calls the store scroller's Snap when a drag ends; the begin-drag handler does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;
public class SnapController : MonoBehaviour, IBeginDragHandler,IEndDragHandler {

    [SerializeField]
    public EnhancedScroller scroller;


    public void OnBeginDrag(PointerEventData data)
    {

    }

    public void OnEndDrag(PointerEventData data)
    {
        scroller.Snap();
    }
}
