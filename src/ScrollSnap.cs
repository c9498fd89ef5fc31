/*
 * A horizontal scroll view that pages its content in steps of itemWidth and glides to the nearest
 * page after a drag. The page index comes from the content's x position. Starting a drag cancels
 * any glide. Releasing it picks the target page and lets Update ease toward it. Events report drag
 * start, drag end and snap completion with the page index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollSnap : ScrollRect
{
    public float margin = 0.0f;
    public int horizontalPages = 3;
    public float smooth = 10.0f;
    public float itemWidth = 445.0f;
    public float contentWidth = 0.0f;
    public float scrollRectWidth = 0.0f;

    public Transform contentParent = null;
    public int hIndex { get; private set; }
    public int hOffset = 0;
    private Vector3 targetPosition = Vector3.zero;
    private bool snapping;
    public bool forcePositionUpdate = false;

    public event Action OnStartDrag;
    public event Action<int> OnFinishDrag;
    public event Action<int> OnFinishSnap;

    //ページを決定
    public void InitPages(int itemWidth, int yPages)
    {
        Debug.Log("ScrollSnap_InitPages===============");

        this.itemWidth = itemWidth;
        scrollRectWidth = GetComponent<RectTransform>().rect.width;
        contentWidth = content.rect.width;
        // Space on each side that centers one item in the view; a 1080 wide view with 445 wide
        // items gives 317.5.
        margin = (scrollRectWidth - itemWidth) / 2.0f;
        targetPosition = GetSnapPosition();
    }

    //ページをセット
    public void SetPagePosition(int xPage, int yPage)
    {
        // Page n sits at x = -itemWidth * n; y and z are kept.
        content.localPosition = new Vector3(-itemWidth * xPage, content.localPosition.y, content.localPosition.z);
        targetPosition = content.localPosition;
        UpdateIndex();
    }

    private void Update()
    {
        if (snapping)
        {
            // Each frame covers a fraction smooth * deltaTime of the remaining distance; within 10
            // units it jumps to the target and stops.
            content.localPosition = Vector3.Lerp(content.localPosition, targetPosition, smooth * Time.deltaTime);
            if (Vector3.Distance(content.localPosition, targetPosition) < 10f)
            {
                content.localPosition = targetPosition;
                // The index is refreshed only when a snap listener exists.
                if (OnFinishSnap != null)
                {
                    UpdateIndex();
                    OnFinishSnap(hIndex);
                }

                snapping = false;
            }
        }

        // Recomputes the target from the current position on the next frame without starting a
        // glide.
        if (forcePositionUpdate)
        {
            forcePositionUpdate = false;
            targetPosition = GetSnapPosition();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("ScrollSnap_OnBeginDrag===============");
        base.OnBeginDrag(eventData);
        // Stops the glide so Update does not pull the content against the drag.
        snapping = false;
        if (OnStartDrag != null)
        {
            OnStartDrag();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("ScrollSnap_OnEndDrag===============");
        base.OnEndDrag(eventData);
        UpdateIndex();
        targetPosition = GetSnapPosition();
        snapping = true;

        if (OnFinishDrag != null)
        {
            UpdateIndex();
            OnFinishDrag(hIndex);
        }
    }

    private void UpdateIndex()
    {
        hIndex = GetCurrentIndex();
    }

    private int GetCurrentIndex()
    {
        // Rounds to the nearest page: x = -1000 with itemWidth 445 gives 2.25, so page 2, which
        // GetSnapPosition places at -890.
        return Mathf.RoundToInt(-content.localPosition.x / itemWidth);
    }

    //ページ決定
    private Vector3 GetSnapPosition()
    {
        int index = GetCurrentIndex();
        return new Vector3(-itemWidth * index, content.transform.localPosition.y, content.transform.localPosition.z);
    }
}
