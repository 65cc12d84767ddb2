/*
 * Snaps a horizontal ScrollRect to one of four pages. Toggle handlers and refreshTargetPos set a
 * target normalized position and LayerWeapon.pageIndex. Update eases the view toward that target
 * whenever no drag is active, and a finished drag moves one page in the drag direction. Each entry
 * point is skipped while LayerWeapon.canClick is false.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class ScrollRectCtrl : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    ScrollRect scrollRect;
    public Toggle[] togList;
    float targetHzPos;
    bool isDraging;
    LayerWeapon layerWeapon;
    float startPosx;

    /// <summary>
    /// Normalized positions of the four pages, indexed by pageIndex 0 to 3.
    /// </summary>
    float[] pageArray = new float[] { 0f, 0.3333f, 0.6666f, 1f };


    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        layerWeapon = transform.parent.GetComponent<LayerWeapon>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDraging)
        {
            // Exponential ease: at 60 fps each frame closes 12/60 = 20% of the remaining gap.
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetHzPos, Time.deltaTime * 12f);

        }
    }

    public void moveToPage1(bool isOn)
    {

        if (!layerWeapon.canClick)
        {
            return;
        }

        if (isOn)
        {
            targetHzPos = pageArray[0];
            
            layerWeapon.pageIndex = 0;
            layerWeapon.refreshBuyInfo();
        }
    }

    public void moveToPage2(bool isOn)
    {
        if (!layerWeapon.canClick)
        {
            return;
        }
        if (isOn)
        {
            targetHzPos = pageArray[1];
            layerWeapon.pageIndex = 1;
            layerWeapon.refreshBuyInfo();
        }
    }

    public void moveToPage3(bool isOn)
    {
        if (!layerWeapon.canClick)
        {
            return;
        }
        if (isOn)
        {
            targetHzPos = pageArray[2];
            layerWeapon.pageIndex = 2;
            layerWeapon.refreshBuyInfo();
        }
    }

    public void moveToPage4(bool isOn)
    {
        if (!layerWeapon.canClick)
        {
            return;
        }
        if (isOn)
        {
            targetHzPos = pageArray[3];
            layerWeapon.pageIndex = 3;
            layerWeapon.refreshBuyInfo();
        }
    }

    public void refreshTargetPos(int page)
    {
        // page is 1-based, so page 1 maps to pageArray[0] and only 1 to 4 are in range.
        targetHzPos = pageArray[page - 1];

        layerWeapon.pageIndex = page - 1;
        layerWeapon.refreshBuyInfo();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // When blocked here, isDraging stays false, so Update keeps pulling the view toward the
        // target during the drag.
        if (!layerWeapon.canClick)
        {
            return;
        }

        isDraging = true;
        startPosx = scrollRect.horizontalNormalizedPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

        if (!layerWeapon.canClick)
        {
            return;
        }
        isDraging = false;

        float finishPosx = scrollRect.horizontalNormalizedPosition;

        // A net move beyond 0.01 turns one page. Starting at 0.3333 and finishing at 0.36 gives
        // 0.027, which moves from page 1 to page 2. The page is clamped to 0 and 3.
        if (finishPosx - startPosx > 0.01f)
        {
            if (layerWeapon.pageIndex < 3)
            {
                layerWeapon.pageIndex++;
            }
            
        }else if(finishPosx - startPosx < -0.01f)
        {
            if (layerWeapon.pageIndex > 0)
            {
                layerWeapon.pageIndex--;
            }
            
        }
        // The target is set from pageIndex whether or not the drag passed the threshold, so a
        // short drag springs back to the current page.
        targetHzPos = pageArray[layerWeapon.pageIndex];
        togList[layerWeapon.pageIndex].isOn = true;
        if(UserDataMgr.getInstance().shock== 0)
        {
            SDK.IOSShock1();
        }
        layerWeapon.refreshBuyInfo();
    }

}
