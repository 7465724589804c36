/*
 * Extends the horizontal pager so that a drag ending close to where it began counts as a tap. In
 * that case the Button on the parent of the pressed object gets the click, and the pager does not
 * snap. Re-listing IDragHandler and IEndDragHandler makes the event system call these new methods,
 * and they then defer to the base ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonsScrollPager : HorizontalScrollPager, IDragHandler, IEndDragHandler
{
    private Vector2 startPos;
    private bool startDragFlag;
    /// <summary>
    /// World-unit distance below which an ended drag counts as a click.
    /// </summary>
    private float maxDistance = 1f;    

    private bool buttonHandle(PointerEventData eventData)
    {
        // Cleared first so the next drag records a fresh start point, whether or not a click
        // fires.
        startDragFlag = false;
        var dist = Vector2.Distance(startPos, Camera.main.ScreenToWorldPoint(eventData.position));
        if (dist < maxDistance)
        {
            
            var obj = eventData.pointerPressRaycast.gameObject;
            if (obj != null)
            {
                var btn = obj.transform.parent.GetComponent<Button>();
                if (btn != null)
                {
                    btn.OnPointerClick(eventData);
                    return true;
                }
            }            
        }
        return false;
    }

    private void StratDrag(PointerEventData eventData)
    {
        if (!startDragFlag)
        {
            startDragFlag = true;
            startPos = Camera.main.ScreenToWorldPoint(eventData.position);
        }
    }

    public new void OnEndDrag(PointerEventData eventData)
    {

        if (!buttonHandle(eventData))
        {
            base.OnEndDrag(eventData);
        }
    }
    
    public new void OnDrag(PointerEventData eventData)
    {
        StratDrag(eventData);
        base.OnDrag(eventData);
    }             
}
