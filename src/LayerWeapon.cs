/*
 * Runs a weapon shop panel with four pages of 16 cells each, built from cellPrefab in Start. Pages
 * 0–2 keep their cells in name-keyed dictionaries. The buy button checks coins or diamonds, then
 * getRandomWeapon draws a target name from UserDataMgr and starts playRandom. playRandom
 * re-invokes itself every 0.16 s to flash random cells, then lands on the target, grants it and
 * removes its cell from the page dictionary. The ad button does the same through playTryRandom,
 * which grants a trial instead. canClick and the step and target fields are shared across these
 * chained Invoke calls, so only one spin should run at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LayerWeapon : MonoBehaviour
{
    /// <summary>
    /// 道具集合
    /// </summary>
    public Dictionary<string, GameObject> weaponNodeDic1 = new Dictionary<string, GameObject>();
    /// <summary>
    /// Page two's cells, keyed "weapon1_0" to "weapon1_15", with the same removal rule as
    /// weaponNodeDic1.
    /// </summary>
    public Dictionary<string, GameObject> weaponNodeDic2 = new Dictionary<string, GameObject>();
    /// <summary>
    /// Page three's cells, keyed "weapon2_0" to "weapon2_15", with the same removal rule as
    /// weaponNodeDic1.
    /// </summary>
    public Dictionary<string, GameObject> weaponNodeDic3 = new Dictionary<string, GameObject>();
    /// <summary>
    /// 滑动区域
    /// </summary>
    public GameObject ScrollRect1;
    /// <summary>
    /// 当前道具图标显示
    /// </summary>
    public Image titleIcon;
    /// <summary>
    /// Parent of the children "group1" to "group4" that the refreshGroup methods look up by name.
    /// </summary>
    public Transform content;
    public Transform img_coin;
    public Transform img_dia;
    public Transform btn1;
    public Transform btn2;
    public GameObject cellPrefab;
    /// <summary>
    /// 购买方式提示
    /// </summary>
    public Text tip;
    /// <summary>
    /// 价格
    /// </summary>
    public Text count;
    /// <summary>
    /// 页码
    /// </summary>
    public int pageIndex;
    /// <summary>
    /// 是否可以点击
    /// </summary>
    public bool canClick = true;
    /// <summary>
    /// Ticks done in the current purchase spin. Reset to 0 when the spin lands or the balance is
    /// too low.
    /// </summary>
    private int spinStep;
    /// <summary>
    /// Tick counter for the trial spin, kept apart from spinStep so the two animations count
    /// separately.
    /// </summary>
    private int trySpinStep;
    /// <summary>
    /// 目标值为空
    /// </summary>
    private string targetName = "";
    /// <summary>
    /// Trial weapon drawn before the trial spin. Empty means no trial spin is pending.
    /// </summary>
    private string tryTargetName = "";
    /// <summary>
    /// 初始化加载
    /// </summary>
    void Start()
    {
        // Cells are built before anything else. The two event hooks below re-run curWeapon and
        // refreshBuyInfo whenever UserDataMgr raises them.
        initGroup();
        curWeapon();

        loadWeaponAD();
        //当当前皮肤更改时会触发该方法
        UserDataMgr.getInstance().CurWeaponEvent += curWeapon;
        //购买皮肤事件
        UserDataMgr.getInstance().DiaWeaponEvent += refreshBuyInfo;
    }
    /// <summary>
    /// 加载道具广告
    /// </summary>
    void loadWeaponAD()
    {
        if (SDK.IsReady_RewardedVideo("Weapon") == false)
        {
            // Only polls readiness: it re-checks every 2 seconds until the "Weapon" rewarded video
            // reports ready, then stops scheduling itself.
            Invoke("loadWeaponAD", 2f);
        }
    }
    /// <summary>
    /// 页面打开执行
    /// </summary>
    private void OnEnable()
    {
        // Reopening the panel drops any stuck purchase state. A spin still running (its target
        // already drawn) keeps its state, and it sets canClick back itself when it ends.
        if (targetName == "" && tryTargetName == "")
        {
            spinStep = 0;
            targetName = "";
            canClick = true;
        }
        // Runs on every open, even during a spin, so the price, currency icon and buttons match
        // the current pageIndex.
        refreshBuyInfo();
    }
    /// <summary>
    /// 刷新刷新道具页面第一页
    /// </summary>
    void refreshGroup1()
    {
        Transform group = content.Find("group1").transform;
        // Dictionary.Add throws on a duplicate key, so each refreshGroup method may run only once
        // per instance.
        for (int i = 0; i < 16; i++)
        {
            GameObject go = GameObject.Instantiate(cellPrefab);
            go.transform.SetParent(group);
            go.name = "weapon0_" + i;
            //添加至字典
            weaponNodeDic1.Add(go.name, go);
        }
    }

    /// <summary>
    /// 刷新道具页面第二页
    /// </summary>
    void refreshGroup2()
    {
        Transform group = content.Find("group2").transform;
        for (int i = 0; i < 16; i++)
        {
            GameObject go = GameObject.Instantiate(cellPrefab);
            go.transform.SetParent(group);
            go.name = "weapon1_" + i;
            weaponNodeDic2.Add(go.name, go);
        }
    }

    /// <summary>
    /// 刷新道具页面第三页
    /// </summary>
    void refreshGroup3()
    {
        Transform group = content.Find("group3").transform;
        for (int i = 0; i < 16; i++)
        {
            GameObject go = GameObject.Instantiate(cellPrefab);
            go.transform.SetParent(group);
            go.name = "weapon2_" + i;
            weaponNodeDic3.Add(go.name, go);
        }
    }

    /// <summary>
    /// 刷新道具页面第四页
    /// </summary>
    void refreshGroup4()
    {
        // Page four's cells are created but stored in no dictionary, since page index 3 has no
        // purchase or spin.
        Transform group = content.Find("group4").transform;
        for (int i = 0; i < 16; i++)
        {
            GameObject go = GameObject.Instantiate(cellPrefab);
            go.transform.SetParent(group);
            go.name = "weapon3_" + i;
        }
    }
    /// <summary>
    /// 初始化皮肤节点页面
    /// </summary>
    void initGroup()
    {
        refreshGroup1();
        refreshGroup2();
        refreshGroup3();
        refreshGroup4();
        //判断第一页是否已全部解锁
        if (UserDataMgr.getInstance().count0 <= 0)
        {
            btn1.gameObject.SetActive(false);
            btn2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 切换到一个页面时刷新购买栏
    /// </summary>
    public void refreshBuyInfo()
    {
        // Both buttons are shown first, then each case hides them again if its page has nothing
        // left. Case 3 always hides them.
        btn1.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);
        switch (pageIndex)
        {
            case 0:
                if (UserDataMgr.getInstance().count0 <= 0)
                {
                    btn1.gameObject.SetActive(false);
                    btn2.gameObject.SetActive(false);
                }
                img_coin.gameObject.SetActive(true);
                img_dia.gameObject.SetActive(false);
                tip.text = "金币购买";
                // The shown price must match the cost in getRandomWeapon. Test builds show 1;
                // release builds show 1500 on page 0. If gameType is neither value, the old text
                // stays.
                if (GlobalConst.gameType == GameType.test)
                {
                    count.text = "1";
                }
                else if (GlobalConst.gameType == GameType.release)
                {
                    count.text = "1500";
                }
                break;
            case 1:
                if (UserDataMgr.getInstance().count1 <= 0)
                {
                    btn1.gameObject.SetActive(false);
                    btn2.gameObject.SetActive(false);
                }
                img_coin.gameObject.SetActive(true);
                img_dia.gameObject.SetActive(false);
                tip.text = "金币购买";
                if (GlobalConst.gameType == GameType.test)
                {
                    count.text = "1";
                }
                else if (GlobalConst.gameType == GameType.release)
                {
                    count.text = "5000";
                }
                break;
            case 2:
                if (UserDataMgr.getInstance().count2 <= 0)
                {
                    btn1.gameObject.SetActive(false);
                    btn2.gameObject.SetActive(false);
                }
                img_coin.gameObject.SetActive(false);
                img_dia.gameObject.SetActive(true);
                tip.text = "钻石购买";
                if (GlobalConst.gameType == GameType.test)
                {
                    count.text = "1";
                }
                else if (GlobalConst.gameType == GameType.release)
                {
                    // Debug output only. Integer division means ownedCount2 = 9 prints "9/2".
                    print(UserDataMgr.getInstance().ownedCount2 + "/" + (UserDataMgr.getInstance().ownedCount2 - 1) / 4);
                    // Same diamond cost source that getRandomWeapon checks for page 2.
                    int cost = UserDataMgr.getInstance().getDiaCost3();
                    count.text = "" + cost;
                }
                break;
            case 3:
                btn1.gameObject.SetActive(false);
                btn2.gameObject.SetActive(false);
                // Page index 3 cannot be bought. The currency icons keep whatever the previous
                // page set.
                tip.text = "转盘获得";
                break;
        }
    }
    /// <summary>
    /// 目前使用的皮肤头像
    /// </summary>
    void curWeapon()
    {
        // Picks the icon name: the trial weapon if one is set and its tryWeaponDic value is above
        // 0, otherwise the regular curWeaponName. Example: trial "x" with tryWeaponDic["x"] = 0
        // falls back to curWeaponName.
        string curWeaponName = UserDataMgr.getInstance().curTryWeaponName;
        //防止没有试用皮肤情况  没有试用用正常的
        if (UserDataMgr.getInstance().curTryWeaponName == "")
        {
            curWeaponName = UserDataMgr.getInstance().curWeaponName;
        }
        else
        {
            //防止试用皮肤到期
            if (UserDataMgr.getInstance().tryWeaponDic[curWeaponName] <= 0)
            {
                curWeaponName = UserDataMgr.getInstance().curWeaponName;
            }
            else
            {
                curWeaponName = UserDataMgr.getInstance().curTryWeaponName;
            }
        }
        // The sprite comes from Resources at "ui/weapon/<name>". SetNativeSize then resizes the
        // Image to that sprite.
        titleIcon.overrideSprite = Resources.Load("ui/weapon/" + curWeaponName, typeof(Sprite)) as Sprite;
        titleIcon.SetNativeSize();
    }
    /// <summary>
    /// 回到首页
    /// </summary>
    public void onHomeClick()
    {
        this.gameObject.SetActive(false);
        // Returns to the sibling "LayerHome" under the same parent transform.
        this.transform.parent.Find("LayerHome").gameObject.SetActive(true);
    }

    /// <summary>
    /// 金币获取节点
    /// </summary>
    public void onGoldGetClick()
    {
        if (canClick)
        {
            // Cleared before anything else so repeated taps are ignored. The landing step of
            // playRandom and the short-of-funds branches set it back.
            canClick = false;
            AudioSourceManager.getInstance().PlayAudio("click", 1, false);
            getRandomWeapon();
        }
    }
    /// <summary>
    /// 广告获取节点
    /// </summary>
    public void onADGetClick()
    {
        if (canClick)
        {
            // canClick stays true here until onAdGetCallBack runs.
            AudioSourceManager.getInstance().PlayAudio("click", 1, false);
            //是否加载出广告
            if (SDK.IsReady_RewardedVideo("Weapon"))
            {
                UserDataMgr.getInstance().playRewardAD("Weapon");
            }
            else
            {
                // With no ad ready, the trial draw still runs right away through onAdGetCallBack.
                PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
                onAdGetCallBack();
            }
        }
    }
    /// <summary>
    /// 观看皮肤视频回调
    /// </summary>
    public void onAdGetCallBack()
    {
        canClick = false;
        getRandomTryWeapon();
    }
    /// <summary>
    /// 随机一个皮肤节点
    /// </summary>
    void getRandomWeapon()
    {
        print("当前页面" + pageIndex);
        // This method only compares the balance with cost and deducts nothing itself.
        int cost = 0;
        switch (pageIndex)
        {
            case 0:
                print("购买0页道具/" + UserDataMgr.getInstance().count0);
                if (UserDataMgr.getInstance().count0 > 0)
                {
                    if (GlobalConst.gameType == GameType.test)
                    {
                        cost = 1;
                    }
                    else if (GlobalConst.gameType == GameType.release)
                    {
                        cost = 1500;
                    }

                    if (UserDataMgr.getInstance().coin >= cost)
                    {
                        AudioSourceManager.getInstance().PlayAudio("ev_shop_spend_coins", 1, false);
                        print("金钱足够/");
                        // The target is drawn before the animation. The first playRandom tick runs
                        // synchronously, then refreshBuyInfo updates the bar.
                        targetName = UserDataMgr.getInstance().getRandomWeaponName(0);
                        playRandom();
                        refreshBuyInfo();
                    }
                    else
                    {
                        PanelCoin.getInstance().showTip("金币不足");
                        print("钱不够");
                        // Clears spin state and re-enables clicks so the player can try again.
                        targetName = "";
                        spinStep = 0;
                        canClick = true;
                    }
                }
                else
                {
                    print("已全部拥有");
                }

                break;
            case 1:
                print("购买1页道具/" + UserDataMgr.getInstance().count1);
                if (UserDataMgr.getInstance().count1 > 0)
                {
                    if (GlobalConst.gameType == GameType.test)
                    {
                        cost = 1;
                    }
                    else if (GlobalConst.gameType == GameType.release)
                    {
                        cost = 5000;
                    }

                    if (UserDataMgr.getInstance().coin >= cost)
                    {
                        AudioSourceManager.getInstance().PlayAudio("ev_shop_spend_coins", 1, false);
                        print("金钱足够/");
                        targetName = UserDataMgr.getInstance().getRandomWeaponName(1);
                        playRandom();
                        refreshBuyInfo();
                    }
                    else
                    {
                        PanelCoin.getInstance().showTip("金币不足");
                        print("钱不够");
                        targetName = "";
                        spinStep = 0;
                        canClick = true;
                    }
                }
                else
                {
                    print("已全部拥有");
                }

                break;
            case 2:
                print("购买2页道具/" + UserDataMgr.getInstance().count2);
                if (UserDataMgr.getInstance().count2 > 0)
                {
                    if (GlobalConst.gameType == GameType.test)
                    {
                        cost = 1;
                    }
                    else if (GlobalConst.gameType == GameType.release)
                    {
                        // Page 2 is checked against diamonds, not coins, and plays no spend sound.
                        cost = UserDataMgr.getInstance().getDiaCost3();
                    }

                    if (UserDataMgr.getInstance().diamond >= cost)
                    {
                        targetName = UserDataMgr.getInstance().getRandomWeaponName(2);
                        print(targetName);
                        playRandom();
                        refreshBuyInfo();
                    }
                    else
                    {
                        PanelCoin.getInstance().showTip("钻石不足");
                        targetName = "";
                        spinStep = 0;
                        canClick = true;
                        print("钱不够");
                    }

                }
                else
                {
                    print("已全部拥有");
                }
                break;
            case 3:
                print("无法购买0页道具/" + UserDataMgr.getInstance().count3);
                break;
        }
    }


    /// <summary>
    /// 随机一个试用皮肤
    /// </summary>
    void getRandomTryWeapon()
    {
        print("当前页面" + pageIndex);
        // Same per-page pattern as getRandomWeapon, with no cost check. A trial draw happens on
        // pages 0–2 only while that page still has items left.
        switch (pageIndex)
        {
            case 0:
                print("试用0页道具/" + UserDataMgr.getInstance().count0);
                if (UserDataMgr.getInstance().count0 > 0)
                {
                    print("试用");
                    AudioSourceManager.getInstance().PlayAudio("ev_shop_spend_coins", 1, false);
                    tryTargetName = UserDataMgr.getInstance().getRandomWeaponName(0);
                    playTryRandom();
                    refreshBuyInfo();
                }
                else
                {
                    print("已全部拥有");
                }
                break;
            case 1:
                print("试用0页道具/" + UserDataMgr.getInstance().count1);
                if (UserDataMgr.getInstance().count1 > 0)
                {
                    print("试用");
                    AudioSourceManager.getInstance().PlayAudio("ev_shop_spend_coins", 1, false);
                    tryTargetName = UserDataMgr.getInstance().getRandomWeaponName(1);
                    playTryRandom();
                    refreshBuyInfo();
                }
                else
                {
                    print("已全部拥有");
                }
                break;
            case 2:
                print("试用0页道具/" + UserDataMgr.getInstance().count2);
                if (UserDataMgr.getInstance().count2 > 0)
                {
                    print("试用");
                    AudioSourceManager.getInstance().PlayAudio("ev_shop_spend_coins", 1, false);
                    tryTargetName = UserDataMgr.getInstance().getRandomWeaponName(2);
                    playTryRandom();
                    refreshBuyInfo();
                }
                else
                {
                    print("已全部拥有");
                }
                break;
            case 3:
                print("无法购买0页道具/" + UserDataMgr.getInstance().count3);
                break;
        }
    }
    /// <summary>
    /// 皮肤播放随机动画
    /// </summary>
    void playRandom()
    {
        // Each call is one tick. pageIndex is re-read on every tick, so it must not change
        // mid-spin. The number of ticks depends on how many weapons remain: 2 gives 10 ticks, 1
        // gives 5, any other count gives 15. Example with 1 left: calls 1–4 flash a cell and
        // schedule the next, call 5 lands, about 0.64 s after the first.
        spinStep++;
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        int count = 0;
        int target = 16 - 1;
        switch (pageIndex)
        {
            case 0:
                // dic refers to the page's field dictionary itself, not a copy.
                dic = weaponNodeDic1;
                count = UserDataMgr.getInstance().count0;
                break;
            case 1:
                dic = weaponNodeDic2;
                count = UserDataMgr.getInstance().count1;
                break;
            case 2:
                dic = weaponNodeDic3;
                count = UserDataMgr.getInstance().count2;
                break;
        }
        //判断剩余可随机的数量
        if (count == 2)
        {
            target = 10;
        }
        else if (count == 1)
        {
            target = 5;
        }
        else
        {
            target = 16 - 1;
        }
        if (spinStep < target)
        {
            string resultName = UserDataMgr.getInstance().getRandomWeaponName(pageIndex);
            // Flashes a random cell that may differ from the target. The name returned must still
            // be a key in dic, or the indexer throws KeyNotFoundException.
            dic[resultName].GetComponent<WeaponCell>().playRandomAnim();
            Invoke("playRandom", 0.16f);
        }
        else
        {
            // Landing: play the get animation, grant the weapon through UserDataMgr, drop its cell
            // from the page dictionary, then reset state so clicks work again.
            dic[targetName].GetComponent<WeaponCell>().playRandomGetAnim();
            //获取该皮肤
            UserDataMgr.getInstance().getWeaponByName(pageIndex, targetName);
            switch (pageIndex)
            {
                case 0:
                    weaponNodeDic1.Remove(targetName);
                    break;
                case 1:
                    weaponNodeDic2.Remove(targetName);
                    break;
                case 2:
                    weaponNodeDic3.Remove(targetName);
                    break;
            }
            targetName = "";
            spinStep = 0;
            canClick = true;
            print("完成");
        }
    }
    /// <summary>
    /// 皮肤播放试用动画
    /// </summary>
    void playTryRandom()
    {
        // Same tick timing as playRandom, counted by trySpinStep.
        trySpinStep++;
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        int count = 0;
        int target = 16 - 1;
        switch (pageIndex)
        {
            case 0:
                dic = weaponNodeDic1;
                count = UserDataMgr.getInstance().count0;
                break;
            case 1:
                dic = weaponNodeDic2;
                count = UserDataMgr.getInstance().count1;
                break;
            case 2:
                dic = weaponNodeDic3;
                count = UserDataMgr.getInstance().count2;
                break;
        }
        //判断剩余可随机的数量
        if (count == 2)
        {
            target = 10;
        }
        else if (count == 1)
        {
            target = 5;
        }
        else
        {
            target = 16 - 1;
        }
        if (trySpinStep < target)
        {
            string resultName = UserDataMgr.getInstance().getRandomWeaponName(pageIndex);
            dic[resultName].GetComponent<WeaponCell>().playRandomAnim();
            Invoke("playTryRandom", 0.16f);
        }
        else
        {
            print(tryTargetName);
            dic[tryTargetName].GetComponent<WeaponCell>().playRandomTryAnim();
            //获取该皮肤
            UserDataMgr.getInstance().getRandomTryWeaponByName(tryTargetName, 10);
            tryTargetName = "";
            trySpinStep = 0;
            canClick = true;
            print("完成2");
        }
    }
    /// <summary>
    /// 跳转到某个页面
    /// </summary>
    /// <param name="target"></param>
    public void moveToPage(int target)
    {
        // Targets 1–4 are 1-based page numbers mapped to the ScrollRectCtrl methods. Other values
        // only refresh. This method does not set pageIndex, so refreshBuyInfo uses whatever
        // pageIndex already holds.
        switch (target)
        {
            case 1:
                ScrollRect1.GetComponent<ScrollRectCtrl>().moveToPage1(true);
                break;
            case 2:
                ScrollRect1.GetComponent<ScrollRectCtrl>().moveToPage2(true);
                break;
            case 3:
                ScrollRect1.GetComponent<ScrollRectCtrl>().moveToPage3(true);
                break;
            case 4:
                ScrollRect1.GetComponent<ScrollRectCtrl>().moveToPage4(true);
                break;
        }
        refreshBuyInfo();
    }
}
