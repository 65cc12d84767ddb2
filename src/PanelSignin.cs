/*
 * Runs the daily sign-in panel. Start has each SigninCell set itself up from its 1-based day
 * number, then shows one of two claim buttons depending on whether any cell is claimable. Claiming
 * forwards the click to the claimable cells and refreshes the buttons. Closing hides the panel and
 * picks the coin bar colour from UserDataMgr.threeCount and LayerHome.IsLoginCheck.
 */
using UnityEngine;
using DG.Tweening;

public class PanelSignin : MonoBehaviour
{
    /// <summary>
    /// 领取按钮1
    /// </summary>
    public GameObject btn_claim;

    /// <summary>
    /// 领取按钮2
    /// </summary>
    public GameObject btn_claim1;

    /// <summary>
    /// 格子元素
    /// </summary>
    public SigninCell[] cellList;


    /// <summary>
    /// 面板
    /// </summary>
    public GameObject panel;
    /// <summary>
    /// 奖励元素
    /// </summary>
    public GameObject reward;

    /// <summary>
    /// 下一份的天数
    /// </summary>
    private int dayIndex;
    /// <summary>
    /// 上一次领取的时间
    /// </summary>
    private long lastClaimTime;

    private void Start()
    {
        
        // Runs ahead of initCell, whose cells read UserDataMgr.lastSigninDayTime; its return value
        // is not used.
        UserDataMgr.getInstance().getLastSigninDayTime();
        this.initCell();
        this.refreshBtn();
    }
    private void OnEnable()
    {
        this.transform.localScale=Vector3.zero;
        // Pops the panel in from zero to full size over 0.2 s; OutBack overshoots slightly before
        // settling.
        this.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        PanelCoin.getInstance().refreshColorWhite();
    }

    private void initCell()
    {
        for (int i = 0; i < this.cellList.Length; i++)
        {
            // Cells take 1-based day numbers: cell 0 is day 1 and reads signinRewardList[0].
            this.cellList[i].InitCell(i + 1);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void refreshReward()
    {

    }

    public void refreshRewardClose()
    {

    }


    /// <summary>
    /// 领取按钮点击
    /// </summary>
    public void onClaimClick()
    {
        for (int i = 0; i < cellList.Length; i++)
        {
            if (cellList[i].canClaim)
            {
                cellList[i].onClaimClick();
            }
        }
        this.refreshBtn();

    }

    /// <summary>
    /// 关闭click
    /// </summary>
    public void onCloseClick()
    {
        this.gameObject.SetActive(false) ;
       
        // The outline check runs only when threeCount is 0 and the login flag is set; clearing the
        // flag afterwards limits it to once per time the flag is set.
        if (UserDataMgr.getInstance().threeCount==0&& LayerHome.getInstance().IsLoginCheck==true)
        {
            LayerHome.getInstance().checkOutLine();
            PanelCoin.getInstance().refreshColorWhite();
        }
        else
        {
            PanelCoin.getInstance().refreshColorBlack();
        }
        LayerHome.getInstance().IsLoginCheck = false;
    }

    /// <summary>
    /// 控制按钮
    /// </summary>
    private void refreshBtn()
    {
        // SigninCell reaches this private method by name through SendMessage, so renaming it stops
        // those refreshes without a compile error.
        bool canClaim=false;
        for (int i = 0; i < cellList.Length; i++)
        {
            if (cellList[i].canClaim)
            {
                canClaim = true ;
            }
        }
        if (canClaim)
        {
            btn_claim.SetActive(true);
            btn_claim1.SetActive(false);
        }
        else
        {
            btn_claim.SetActive(false);
            btn_claim1.SetActive(true);
        }
    }
}
