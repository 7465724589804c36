/*
 * Pages a ScrollRect's content sideways, snapping to evenly spaced page positions. Build computes
 * one content position per page and jumps to the selected one. When a drag ends, the nearest
 * position is chosen and FixedUpdate eases the content there; a new drag stops the easing.
 * PageSelect, PageNext and PagePrev pick a page directly, and each page change reports the new
 * index through OnPageChanged. Build must run, on Start or by hand, before drags or page calls,
 * since it sets scrollRect and the position list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollPager : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [Tooltip("Scrollable object")]
    public Transform content;

    [Tooltip("Total number of pages")]
    public int pages = 1;
    [Tooltip("Which page to start on")]
    public int startingPage;
    [Tooltip("Build on start")]
    public bool buildOnStart = true;
    [Tooltip("Scroll animation speed")]
    public float animationSpeed = 10f;

    public UnityAction<int> OnPageChanged;

    private ScrollRect scrollRect;
    private List<Vector3> pagesPositions;
    private Vector3 selectedPagePosition;
    private bool animationFlag;
    private int selectedPage;

    // Use this for initialization
    void Start()
    {
        selectedPage = startingPage;

        if (buildOnStart)
        {
            Build(); 
        }        
    }

    private void FixedUpdate()
    {
        if (animationFlag)
        {
            // Moves a fixed fraction of the remaining gap each step. With speed 10 and a 0.02 s
            // fixed step that is 20%, so the motion slows near the target and then snaps once
            // within 0.001.
            content.localPosition = Vector3.Lerp(content.localPosition, selectedPagePosition, animationSpeed * Time.deltaTime);
            if (Vector3.Distance(content.localPosition, selectedPagePosition) < 0.001f)
            {
                animationFlag = false;
                content.localPosition = selectedPagePosition;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollRect.horizontal)
        {
            animationFlag = true;
            // Also updates selectedPage, so the callback below reports the page being snapped to.
            selectedPagePosition = GetPagePosition(content.localPosition, pagesPositions);
            if (OnPageChanged != null)
            {
                OnPageChanged(selectedPage);
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        animationFlag = false;
    }

    public void Build()
    {
        scrollRect = gameObject.GetComponent<ScrollRect>();
        // Inertia is off so the content does not keep gliding on its own while the snap animation
        // moves it.
        scrollRect.inertia = false;

        pagesPositions = new List<Vector3>();
        content.localPosition = new Vector2(-transform.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
        animationFlag = false;


        if (pages > 0)
        {
            var from = content.localPosition;
            // Page i sits i page-widths left of the first; for example, 3 pages 800 wide starting
            // at x -400 give -400, -1200 and -2000.
            var to = content.localPosition + Vector3.left * ((pages-1) * ((RectTransform)transform).rect.width);

            for (int i = 0; i < pages; i++)
            {
                float delta = pages > 1 ? (float)i / (float)(pages - 1) : 0f;
                pagesPositions.Add(Vector3.Lerp(from, to, delta));
            }
        }

        // Clamps a too-large starting page to the last one; the indexing below needs at least one
        // page and a non-negative index.
        selectedPage = Mathf.Min(selectedPage, pages - 1);
        selectedPagePosition = pagesPositions[selectedPage];
        content.localPosition = selectedPagePosition;
    }

    private Vector3 GetPagePosition(Vector3 start, List<Vector3> positions)
    {
        Vector3 result = Vector3.zero;
        float min = float.PositiveInfinity;
        selectedPage = -1;
        // Positions lie evenly on a line, so distance falls and then rises. The loop stops at the
        // first rise, leaving selectedPage at the nearest index; from x -1000 the distances above
        // are 600, 200 and 1000, giving page 1.
        foreach (var pos in pagesPositions)
        {
            var dist = Vector3.Distance(start, pos);
            if (dist < min)
            {
                min = dist;
                result = pos;
                selectedPage++;
            }
            else break;
        }
        return result;
    }

    private void PageSet(int index)
    {
        animationFlag = true;
        selectedPagePosition = pagesPositions[index];
        selectedPage = index;
        if (OnPageChanged != null)
        {
            OnPageChanged(selectedPage);
        }
    }

    public void PageSelect(int index)
    {
        if (index < 0 || index >= pages)
        {
            return;
        }
        PageSet(index);
    }

    public void PageNext(bool continiousMode = true)
    {
        int next = selectedPage + 1;
        if (next >= pages)
        {
            if (continiousMode)
                next = 0;
            else return;
        }
        PageSet(next);
    }

    public void PagePrev(bool continiousMode = true)
    {
        int prev = selectedPage - 1;
        if (prev < 0)
        {
            if (continiousMode)
                prev = pages - 1;
            else return;
        }
        PageSet(prev);
    }
}
