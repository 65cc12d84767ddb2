/*
 * Runs the end-of-level result panel. init picks one of three layouts (loss, revival offer or
 * win), and the buttons then lead to coin payouts, rewarded or interstitial ads, revival, the
 * lucky draw or back home. The coin click handlers check the claimed flag that the payout
 * callbacks set, so coins are paid once per init. resulttype, set by init and showLose, decides
 * where a payout leads: backHome after a loss, loadNext after a win. When curLevel is 5, 9, 13 and
 * so on after a win, a payout clears the four juice slots and opens the lucky panel instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelResult : MonoBehaviour {

    public Transform type1;
    public Transform type2;
    public Transform type3;
    public Transform lucky;
    public Transform luckyReward;
    public Transform btn_else;
    public Transform btn_coin;
    public Transform btn_double;
    public Transform btn_double0;
    public Transform btn_skip;
    public Transform juiceNode;

    public Transform rankTip;
    public Text desc;
    public RankItem item;
    /// <summary>
    /// Set by both payout callbacks. After one payout, onCoinClick and onDoubleCoinClick do nothing
    /// until init clears it.
    /// </summary>
    bool claimed = false;
    public int resulttype = 1;
    public Text text_coin1;
    public Text text_coin1x2;
    public Text text_coin2;
    public Text text_coin2x2;

    void Start()
    {
        // Pulses both double buttons between scale 1 and 1.1, back and forth, forever.
        btn_double.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        btn_double0.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        loadDoubleAD();
        loadLuckyAD();
        loadReliveAD();
    }

    /// <summary>
    /// Rechecks every 2 seconds until the Relive video reports ready, then stops polling. The Lucky
    /// and Double checks below work the same way.
    /// </summary>
    void loadReliveAD()
    {
        if (!SDK.IsReady_RewardedVideo("Relive"))
        {
            Invoke("loadReliveAD", 2);
        }
    }
    void loadLuckyAD()
    {
        if (!SDK.IsReady_RewardedVideo("Lucky"))
        {
            Invoke("loadLuckyAD", 2);
        }
    }

    void loadDoubleAD()
    {
        if (!SDK.IsReady_RewardedVideo("Double"))
        {
            Invoke("loadDoubleAD", 2);
        }
    }
    void OnEnable()
    {

        // Starts from zero scale each time the panel is enabled and pops to full size in 0.2 s
        // with an overshoot.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Type 1 is a loss, type 2 offers revival with a skip button, and type 3 is a win; any other
    /// value only hides every section. canClick is turned off on LayerPlay here, and in this class
    /// only a watched revival turns it back on.
    /// </summary>
    public void init(int type)
    {
        claimed = false;
        LayerPlay.getInstance().canClick = false;
        rankTip.gameObject.SetActive(false);
        
        type1.gameObject.SetActive(false);
        type2.gameObject.SetActive(false);
        type3.gameObject.SetActive(false);
        lucky.gameObject.SetActive(false);
        luckyReward.gameObject.SetActive(false);

        switch (type)
        {
            case 1:
                UserDataMgr.getInstance().isReliveOrLose = true;
                showLose();
                break;
            case 2:
                UserDataMgr.getInstance().isReliveOrLose = true;
                resulttype = 2;
                btn_skip.gameObject.SetActive(false);
                type1.gameObject.SetActive(false);
                type2.gameObject.SetActive(true);
                type3.gameObject.SetActive(false);
                lucky.gameObject.SetActive(false);
                luckyReward.gameObject.SetActive(false);
                showSkip();
                break;
            case 3:
                // Timer8 counts wins from curLevel 5 on and stops at 20. showLose sets it back to
                // 0 under the same level rule, and saveTimer8 after the switch runs for every
                // type.
                if (UserDataMgr.getInstance().Timer8 < 20)
                {
                    if (UserDataMgr.getInstance().curLevel >= 5)
                    {
                        UserDataMgr.getInstance().Timer8++;
                    }
                }
                AudioSourceManager.getInstance().PlayAudio("ev_level_complete_chimes");
                resulttype = 3;
                LayerPlay.getInstance().threeCount = 0;
                // Runs before showReward, whose juice slot arithmetic relies on the raised
                // curLevel.
                UserDataMgr.getInstance().getNextLevelData();
                int reachedTier = -1;
                // reachedTier ends as the highest of the first 19 tiers whose count the task 12
                // progress has reached, or -1 if none; the group must hold at least 19 entries.
                TaskGroupData rankTask = ConfigDataMgr.getInstance().taskList[12];
                for (int i = 0; i < 19; i++)
                {
                    if (UserDataMgr.getInstance().taskCountList2[12] >= rankTask.group[i].count)
                    {
                        reachedTier = i;
                    }
                }
                // A notice appears only when progress reaches the tier at showedCount and
                // reachedTier + 1 differs from showedCount. With showedCount 3 and reachedTier 4, the
                // tip shows and showedCount becomes 5.
                if ((UserDataMgr.getInstance().taskCountList2[12] / rankTask.group[UserDataMgr.getInstance().showedCount].count) >= 1 && (UserDataMgr.getInstance().showedCount - 1)!=reachedTier)
                {
                    // Refreshed first so the star count and rank name match the new progress. A
                    // star count of 1 shows the rank tip in place of the reward section and
                    // advances showedCount, so the step is not announced again. Any other count
                    // goes straight to showReward and leaves showedCount unchanged.
                    item.refresh();
                    if (item.getStarCount() == 1)//小段
                    {
                        print("小段提升");
                        rankTip.gameObject.SetActive(true);
                        desc.text = "恭喜达成" + item.getRankName();
                        UserDataMgr.getInstance().showedCount = reachedTier + 1;
                        UserDataMgr.getInstance().saveShowCount();
                    }
                    else//星星
                    {
                        print("星星提升");
                        showReward();
                    }
                }
                else
                {
                    showReward();
                }
                break;
        }
        UserDataMgr.getInstance().saveTimer8();
    }

    public void showLose()
    {
        // Clears the Timer8 count that init(3) raises and saves it at once, since showLose is also
        // reached from onSkipClick outside init.
        if (UserDataMgr.getInstance().Timer8 >= 1)
        {
            if (UserDataMgr.getInstance().curLevel >= 5)
            {
                UserDataMgr.getInstance().Timer8 = 0;
                UserDataMgr.getInstance().saveTimer8();
            }
        }
        AudioSourceManager.getInstance().PlayAudio("ev_lose");
        resulttype = 1;
        LayerPlay.getInstance().threeCount = 0;
        type1.gameObject.SetActive(true);
        type2.gameObject.SetActive(false);
        type3.gameObject.SetActive(false);
        lucky.gameObject.SetActive(false);
        luckyReward.gameObject.SetActive(false);
        // Shows the level's coins and the doubled amount that onDoubleCallBack pays.
        text_coin1.text = "" + LayerPlay.getInstance().subCoin;
        text_coin1x2.text = "" + LayerPlay.getInstance().subCoin * 2;
    }
    public void showReward()
    {
        rankTip.gameObject.SetActive(false);
        type1.gameObject.SetActive(false);
        type2.gameObject.SetActive(false);
        type3.gameObject.SetActive(true);
        lucky.gameObject.SetActive(false);
        luckyReward.gameObject.SetActive(false);
        // The win layout offers the coin and double buttons and keeps btn_else hidden.
        btn_double.gameObject.SetActive(true);
        btn_else.gameObject.SetActive(false);
        btn_coin.gameObject.SetActive(true);
        text_coin2.text = "" + LayerPlay.getInstance().subCoin;
        text_coin2x2.text = "" + LayerPlay.getInstance().subCoin * 2;
        initElseJuice();
    }

    void initElseJuice()
    {
        // Hides all four slots first, so slots from an earlier showing do not linger when the list
        // now holds fewer filled entries.
        for (int i = 0; i < 4; i++)
        {
            Transform t = juiceNode.Find("juice" + (i + 1));
            t.Find("mask").gameObject.SetActive(false);
            t.Find("mask/juice").gameObject.SetActive(false);
        }

        for (int i = 0; i < 4; i++)
        {
            // The list is read from the front and the first 0 ends it, so later slots stay hidden.
            // Each nonzero value indexes cupSprList for that slot's sprite.
            if (UserDataMgr.getInstance().elseJuiceList[i] == 0) {
                break;
            }
            Transform t = juiceNode.Find("juice" + (i + 1));
            t.Find("mask/juice").GetComponent<Image>().overrideSprite = LayerPlay.getInstance().cupSprList[UserDataMgr.getInstance().elseJuiceList[i]];
            t.Find("mask/juice").GetComponent<Image>().SetNativeSize();
            t.Find("mask/juice").localScale = new Vector3(0.7f, 0.7f, 0.7f);
            // Marks the slot filled on this level. init(3) has already raised curLevel, so the level
            // won is curLevel - 1 and its slot (curLevel - 2) % 4: winning level 5 (curLevel 6)
            // gives (6+2)%4 = 0, the first slot, and level 8 gives 3, the last.
            if ((UserDataMgr.getInstance().curLevel + 2) % 4 == i)
            {
                AudioSourceManager.getInstance().PlayAudio("ev_new_coctail_tile");
                t.Find("mask").gameObject.SetActive(true);
                t.Find("mask/juice").gameObject.SetActive(true);
                t.Find("mask").transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).SetLoops(2, LoopType.Yoyo);
            }
            else
            {
                t.Find("mask").gameObject.SetActive(true);
                t.Find("mask/juice").gameObject.SetActive(true);
            }

        }
    }

    void showSkip()
    {
        btn_skip.gameObject.SetActive(true);
    }

    public void onADClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click");
        gameObject.SetActive(false);
        PanelCoin.getInstance().refreshColorBlack();
        backHome();
    }
    //重新开始
    public void onReplayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click");
        gameObject.SetActive(false);
        PanelCoin.getInstance().refreshColorBlack();
        LayerPlay.getInstance().RePlay();
    }

    public void onRevivalClick()
    {
        // Without a ready video, it only shows a try-later tip and the panel stays as it is.
        if (SDK.IsReady_RewardedVideo("Relive"))
        {
            UserDataMgr.getInstance().playRewardAD("Relive");
        }
        else
        {
            PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
        }
    }

    public void onSkipClick()
    {
        showLose();
    }

    /// <summary>
    /// With watch true it restores two lives, clears reLiveCount, closes the panel and reopens play
    /// input. With false it goes home as if revival were refused.
    /// </summary>
    public void onRevivalClickCallBack(bool watch)
    {
        if (watch)
        {
            LayerPlay.getInstance().lifeCount = 2;
            LayerPlay.getInstance().reLiveCount = 0;
            LayerPlay.getInstance().refreshLife(2);
            AudioSourceManager.getInstance().PlayAudio("click");
            gameObject.SetActive(false);
            PanelCoin.getInstance().refreshColorBlack();
            LayerPlay.getInstance().canClick = true;
        }
        else
        {
            backHome();
        }
    }
    public void onElseRewardClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click");
        type3.gameObject.SetActive(false);
        // claimIndex 1 makes a later LuckyReward.back return to this lucky panel and call
        // showSkipWait rather than closing it.
        lucky.GetComponent<Lucky>().claimIndex = 1;
        lucky.GetComponent<Lucky>().initWeapon();
        lucky.gameObject.SetActive(true);
    }
    public void onNextClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click");
        gameObject.SetActive(false);
        PanelCoin.getInstance().refreshColorBlack();
        backHome();
    }
    public void onCloseClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click");
        backHome();
    }
    public void backHome()
    {
        // Hides every section and destroys any leftover fruitGroup object, then passes control to
        // LayerPlay by sending onHomeClick1.
        gameObject.SetActive(false);
        type1.gameObject.SetActive(false);
        type2.gameObject.SetActive(false);
        type3.gameObject.SetActive(false);
        lucky.gameObject.SetActive(false);
        luckyReward.gameObject.SetActive(false);
        //销毁商品对象
        if (GameObject.Find("fruitGroup"))
        {
            Destroy(GameObject.Find("fruitGroup"));
        }

        //===========一箭双雕3.0.4需求===========
        if ((UserDataMgr.getInstance().curLevel - 1) % 4 == 0 && UserDataMgr.getInstance().curLevel != 1 && resulttype == 3)
        {
            for (int i = 0; i < 4; i++)
            {
                UserDataMgr.getInstance().elseJuiceList[i] = 0;
            }
            UserDataMgr.getInstance().saveelseJuiceData();
        }

        PanelCoin.getInstance().refreshColorBlack();
        GameObject.Find("LayerPlay").SendMessage("onHomeClick1");
    }

    public void onCoinClick()
    {
        print("--------插屏金币-onCoinClick----");
        // When an interstitial is ready, it plays first, except on the juice-clearing wins, which
        // pay at once. With no interstitial ready, it also pays at once. The path that shows the
        // ad only stops audio and starts the ad; it does not call onCoinCallBack itself.
        if (!claimed)
        {
            print("--------插屏金币-onCoinClick---false---");

            if (SDK.IsReady_InterVideo("inter_coin"))
            {
                print("-------- 插屏金币-----");
                //===========一箭双雕3.0.4需求===========
                if ((UserDataMgr.getInstance().curLevel - 1) % 4 == 0 && UserDataMgr.getInstance().curLevel != 1 && resulttype == 3)
                {
                    print("逢四关不播插屏");
                    onCoinCallBack();
                }
                else
                {
                    print("-------- 播放插屏-----");
                    AudioSourceManager.getInstance().StopAudio(true);
                    SDK.Show_InterVideo("inter_coin", UserDataMgr.getInstance().curLevel);
                }
            }
            else
            {
                onCoinCallBack();
            }
        }
        else
        {
            print("--------插屏金币-onCoinClick---true---");
        }
    }

    public void onCoinCallBack()
    {
        // Pays subCoin coins from the coin button. On a juice-clearing win it opens the lucky
        // panel right away. Otherwise, after 1.5 s a loss goes home and a win loads next, while
        // resulttype 2 schedules nothing.
        claimed = true;
        print("-------onCoinCallBack------");
        int sum = LayerPlay.getInstance().subCoin;
        PanelCoin.getInstance().showTip("金币x" + sum);
        PanelCoin.getInstance().play(1, sum, btn_coin.position);

        //===========一箭双雕3.0.4需求===========
        if ((UserDataMgr.getInstance().curLevel - 1) % 4 == 0 && UserDataMgr.getInstance().curLevel != 1 && resulttype == 3)
        {
            for (int i = 0; i < 4; i++)
            {
                UserDataMgr.getInstance().elseJuiceList[i] = 0;
            }
            UserDataMgr.getInstance().saveelseJuiceData();
            //特色果汁显示
            onElseRewardClick();
        }
        else
        {
            if (resulttype == 1)
            {
                Invoke("backHome", 1.5f);
            }
            else if (resulttype == 3)
            {
                Invoke("loadNext", 1.5f);
            }
        }

    }
    public void onDoubleCoinClick()
    {
        if (!claimed)
        {
            // Needs a ready Double rewarded video; without one it only shows the try-later tip.
            if (SDK.IsReady_RewardedVideo("Double"))
            {
                UserDataMgr.getInstance().playRewardAD("Double");
            }
            else
            {
                PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
            }
        }
    }

    public void onDoubleCallBack()
    {
        // Works like onCoinCallBack, but pays twice subCoin from the double button, so subCoin 30
        // pays 60.
        claimed = true;
        int sum = LayerPlay.getInstance().subCoin * 2;
        PanelCoin.getInstance().showTip("金币x" + sum);
        PanelCoin.getInstance().play(1, sum, btn_double.position);

         //===========一箭双雕3.0.4需求===========
        if ((UserDataMgr.getInstance().curLevel - 1) % 4 == 0 && UserDataMgr.getInstance().curLevel != 1 && resulttype == 3)
        {
            for (int i = 0; i < 4; i++)
            {
                UserDataMgr.getInstance().elseJuiceList[i] = 0;
            }
            UserDataMgr.getInstance().saveelseJuiceData();
            //特色果汁显示
            onElseRewardClick();
        }
        else
        {
            if (resulttype == 1)
            {
                Invoke("backHome", 1.5f);
            }
            else if (resulttype == 3)
            {
                Invoke("loadNext", 1.5f);
            }
        }
    }
    /// <summary>
    /// Makes the same RePlay call as onReplayClick. It is reached only from the win payouts, after
    /// init(3) has already called getNextLevelData.
    /// </summary>
    public void loadNext()
    {
        gameObject.SetActive(false);
        PanelCoin.getInstance().refreshColorBlack();
        LayerPlay.getInstance().RePlay();
    }
}
