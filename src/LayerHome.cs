/*
 * Runs the home screen: it shows the level, rank, weapon preview, reward coins, task and weapon
 * red dots and the no-ad countdown, all read from the shared UserDataMgr singleton. Start sets up
 * looping tweens, subscribes refresh methods to UserDataMgr events and starts a delayed chain:
 * checkSignin after half a second, which either opens the sign-in panel or schedules checkOutLine.
 * OnEnable and a once-per-second Update re-read that shared state so the screen follows changes
 * made elsewhere. Button handlers play a click sound and either open panels or hide this layer and
 * activate a sibling found by name under the same parent. In the debug game type, extra texts and
 * add/reduce handlers edit UserDataMgr tuning values, and the weapon preview stays hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LayerHome : MonoBehaviour
{
    /// <summary>
    /// Start overwrites this with the scene instance, so callers reach the placed component once
    /// Start has run.
    /// </summary>
    static LayerHome _instance = null;
    public static LayerHome getInstance()
    {
        if(_instance == null)
        {
            _instance = new LayerHome();
        }
        return _instance; 
    }    

    /// <summary>
    /// Seconds gathered toward the next once-per-second refresh in Update; it starts at 1 so the
    /// first frame refreshes at once.
    /// </summary>
    public GameObject[] glist;

    public GameObject rankTip;
    public GameObject adTip;
    public RankItem item;
    public Text rankDesc;

    public Text text_lvC;
    public Text text_t1;
    public Text text_t2;
    public Text text_t3;
    public Text text_t4;
    public Text text_t5;
    public Text text_t6;
    public Text text_DOD;
    public Text text_Scale;
    public Text text_ScaleTime;
    public Text text_level;
    public Text text_juice;
    public GameObject noAdGrayBtn;
    public GameObject noAdBtn;
    public Text noAdTimeText;

    public GameObject PanelSignin;
    public GameObject PanelTask;
    public GameObject panelWeaponTip;

    public Image img_weapon1;
    public Image img_weapon2;
    [HideInInspector]
    public int targetPage = 1; 

    public Image rewardBar;

    public Text text_rewardCoin;
    public Text text_rewardTip;
    public Transform rewardBtn;
    public Transform rewardBtn1;
    public Transform rewardBtn2;
    public Transform PanelThree;
    public Transform btn_claim1;
    public Transform btn_claim2;
    public Transform bg_three1;
    public Transform bg_three2;

    public Transform taskRed;
    public Transform weaponRed;

    private float maxtime = 6;
    private float timerX = 1;

    private Tweener weaponTweener1;
    private Tweener weaponTweener2;
    private Tweener btnTweener;

    /// <summary>
    /// Set to true when checkSignin runs, half a second after Start.
    /// </summary>
    public bool IsLoginCheck = false;

    /// <summary>
    /// Debug level selector value shown in text_lvC and changed by onLvAdd and onLvclick.
    /// </summary>
    public int lvcount = 0;
    private float timer = 0;
    void Start()
    {
        _instance = this;
        UserDataMgr.getInstance().hasHome = true;

        // Three endless tweens: img_weapon1 bobs between its start and y = -153, img_weapon2 turns
        // another 180 degrees every 0.3 s, and rewardBtn1 pulses down to 0.9 scale and back.
        weaponTweener1 = img_weapon1.transform.DOLocalMoveY(-153, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        weaponTweener2 = img_weapon2.transform.DOLocalRotate(new Vector3(0,0,180),0.3f,RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
        btnTweener = rewardBtn1.transform.DOScale(new Vector3(0.9f,0.9f,0.9f),0.3f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutSine);

        // These subscriptions let UserDataMgr redraw the weapon, reward button and task dot
        // directly when its data changes, without waiting for the Update tick.
        UserDataMgr.getInstance().CurWeaponEvent += initWeapon;
        UserDataMgr.getInstance().RewardEvent += refreshRewardBtn;
        UserDataMgr.getInstance().TaskEvent += refreshClaimState;
        AudioSourceManager.getInstance().PlayAudio("bgm1", 0, false);

        // checkSignin runs half a second later; when no sign-in is due it chains checkOutLine
        // another half second after that, so the two popups are never opened in the same call.
        Invoke("checkSignin", 0.5f);
        initWeapon();

        // Debug builds show the tuning labels and hide both weapon images; initWeapon returns
        // early in debug, so the images stay hidden.
        if (GlobalConst.gameType == GameType.debug)
        {
            text_lvC.text = lvcount + "";
            text_t1.text = "2";
            text_t2.text = "2";
            text_t3.text = "2";
            text_t4.text = "2";
            text_t5.text = "2";
            text_t6.text = "2";

            text_lvC.gameObject.SetActive(true);
            text_t1.gameObject.SetActive(true);
            text_t2.gameObject.SetActive(true);
            text_t3.gameObject.SetActive(true);
            text_t4.gameObject.SetActive(true);
            text_t5.gameObject.SetActive(true);
            text_t6.gameObject.SetActive(true);

            img_weapon1.gameObject.SetActive(false);
            img_weapon2.gameObject.SetActive(false);
        }
        else
        {
            text_lvC.gameObject.SetActive(false);
            text_t1.gameObject.SetActive(false);
            text_t2.gameObject.SetActive(false);
            text_t3.gameObject.SetActive(false);
            text_t4.gameObject.SetActive(false);
            text_t5.gameObject.SetActive(false);
            text_t6.gameObject.SetActive(false);
            text_Scale.text = UserDataMgr.getInstance().scaleNum + "";
            text_DOD.text = UserDataMgr.getInstance().timer9 + "";
            text_ScaleTime.text = UserDataMgr.getInstance().timer7 + "";
        }
        // Starts polling until the rewarded video with this placement reports ready.
        loadNoInterAD();
    }

    void loadNoInterAD()
    {
        // Once the ad is ready the method stops rescheduling itself; until then it checks again
        // every 2 seconds.
        if (!SDK.IsReady_RewardedVideo("NoInterAD"))
        {
            Invoke("loadNoInterAD", 2);
        }
    }

    public void LoadInterAD () 
    {

    }

    public void PlayInterAD () 
    {

    }

    /// <summary>
    /// Steps the debug level counter forward and wraps at 9 back to 0, so stepping forward cycles
    /// through 0 to 8; from 8, 8 + 1 = 9 meets the limit and shows 0.
    /// </summary>
    public void onLvAdd()
    {
        lvcount++;
        if(lvcount >= 9)
        {
            lvcount = 0;
        }
        text_lvC.text = lvcount + "";
        UserDataMgr.getInstance().getNextLevelData();
    }

    /// <summary>
    /// Steps the debug level counter back; going below 0 wraps to 9, e.g. from 0 it shows 9, and a
    /// later onLvAdd from 9 gives 10 and wraps to 0.
    /// </summary>
    public void onLvclick()
    {
        lvcount--;
        if(lvcount <0 )
        {
            lvcount = 9;
        }
        text_lvC.text = lvcount + "";
        UserDataMgr.getInstance().getNextLevelData();
    }

    /// <summary>
    /// Runs each time the layer is reactivated, e.g. after returning from LayerPlay or LayerWeapon,
    /// so every label is rebuilt from UserDataMgr.
    /// </summary>
    void OnEnable()
    {
        text_level.text = "第" + UserDataMgr.getInstance().curLevel + "关";
        // Progress within a block of four levels: curLevel 1 shows "0/4", curLevel 6 gives (6 - 1)
        // % 4 = 1 and shows "1/4", curLevel 5 shows "0/4" again.
        text_juice.text = (UserDataMgr.getInstance().curLevel - 1) % 4 + "/4";
        refreshRewardBtn();

        item.refresh();
        rankDesc.text = item.getRankName();

        initWeapon();

        refreshClaimState();
        checkWeaponRed();
    }

    /// <summary>
    /// Decides which startup popup appears: sign-in when at least one day has passed, otherwise the
    /// offline reward check half a second later.
    /// </summary>
    void checkSignin()
    {
        IsLoginCheck = true;
        int t = GlobalConst.GetCurTime();
        // Converts the seconds since the last sign-in into days; e.g. a gap of 90000 s gives 90000
        // / 3600 / 24 ≈ 1.04, which opens the sign-in panel, while 80000 s gives about 0.93 and
        // does not.
        float day = (t - UserDataMgr.getInstance().lastSigninDayTime )/3600.0f/24.0f;
        if(day >= 1)
        {
            PanelSignin.SetActive(true);
            PanelCoin.getInstance().refreshColorWhite();
        }
        else
        {
            Invoke("checkOutLine",0.5f);
        }
    }

    void refreshLv()
    {
        text_level.text = "第" + UserDataMgr.getInstance().curLevel + "关";
    }

    /// <summary>
    /// Opens the offline reward panel once when UserDataMgr.hourOutLine has reached the threshold
    /// for the current game type.
    /// </summary>
    public void checkOutLine()
    {
        // Debug needs 0 hours and release needs 1; any other game type keeps the threshold at 0.
        int outLineTime = 0;
        if(GlobalConst.gameType == GameType.debug){
            outLineTime = 0;
        }
        else if (GlobalConst.gameType == GameType.release){
            outLineTime = 1;
        }
        // PlayerPrefs returns 0 when the key is missing; storing 10 below marks the panel as
        // shown, so it does not open again on later calls.
        int outline = PlayerPrefs.GetInt("outLine");
        if(UserDataMgr.getInstance().hourOutLine >= outLineTime && outline != 10){
            PanelCoin.getInstance().refreshColorWhite();
            // The panel grows from zero to full scale over 0.2 s; the claim button and background
            // pairs are switched to their pre-claim state, which claimThree reverses.
            PanelThree.transform.localScale = Vector3.zero;
            PanelThree.transform.DOScale(Vector3.one,0.2f);
            PanelThree.gameObject.SetActive(true);
            btn_claim1.gameObject.SetActive(false);
            btn_claim2.gameObject.SetActive(true);
            bg_three1.gameObject.SetActive(true);
            bg_three2.gameObject.SetActive(false);
            PlayerPrefs.SetInt("outLine",10);
        }
    }

    /// <summary>
    /// Grants the reward through addThree(3), closes the panel and swaps each button and background
    /// pair back to the state checkOutLine had turned off.
    /// </summary>
    public void claimThree()
    {
        PanelCoin.getInstance().refreshColorBlack();
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        UserDataMgr.getInstance().addThree(3);
        PanelThree.gameObject.SetActive(false);
        btn_claim1.gameObject.SetActive(true);
        btn_claim2.gameObject.SetActive(false);
        bg_three1.gameObject.SetActive(false);
        bg_three2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows one weapon image at a time: config type 0 uses the bobbing img_weapon1 and type 1 the
    /// spinning img_weapon2; any other type leaves both images as they were.
    /// </summary>
    void initWeapon()
    {
        if(GlobalConst.gameType == GameType.debug)
        {
            return;
        }

        string curTryWeaponName = UserDataMgr.getInstance().curTryWeaponName;
        // An empty try-weapon name, or a trial with no uses left, shows the equipped weapon.
        // Otherwise the trial weapon is shown.
        if(curTryWeaponName == "" || UserDataMgr.getInstance().tryWeaponDic[curTryWeaponName] <= 0)
        {
            // The equipped weapon's id picks its config entry; the sprite is loaded by the same
            // name from Resources/ui/weapon.
            int weaponId = UserDataMgr.getInstance().getWeaponIdByName(UserDataMgr.getInstance().curWeaponName);

            int type = ConfigDataMgr.getInstance().weaponDataList[weaponId].type;
            if(type == 0)
            {
                img_weapon1.gameObject.SetActive(true);
                img_weapon2.gameObject.SetActive(false);
                img_weapon1.overrideSprite = Resources.Load("ui/weapon/" + UserDataMgr.getInstance().curWeaponName,typeof(Sprite)) as Sprite;
                // SetNativeSize resets the image to the sprite's pixel size, and the 0.7 scale
                // then shrinks it for the home layout.
                img_weapon1.SetNativeSize();
                img_weapon1.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
            }
            else if(type == 1)
            {
                img_weapon2.gameObject.SetActive(true);
                img_weapon1.gameObject.SetActive(false);
                img_weapon2.overrideSprite = Resources.Load("ui/weapon/" + UserDataMgr.getInstance().curWeaponName,typeof(Sprite)) as Sprite;  
                img_weapon2.SetNativeSize();
                img_weapon2.transform.localScale = new Vector3(0.7f,0.7f,0.7f); 
            }
        }
        else
        {
            // Trial branch: the same type lookup and image setup, using the trial weapon's name
            // for both the config id and the sprite path.
            int weaponId = UserDataMgr.getInstance().getWeaponIdByName(UserDataMgr.getInstance().curTryWeaponName);
            int type = ConfigDataMgr.getInstance().weaponDataList[weaponId].type;
            if(type == 0)
            {
                img_weapon1.gameObject.SetActive(true);
                img_weapon2.gameObject.SetActive(false);
                img_weapon1.overrideSprite = Resources.Load("ui/weapon/" + curTryWeaponName,typeof(Sprite)) as Sprite;
                img_weapon1.SetNativeSize();
                img_weapon1.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
            }
            else if(type == 1)
            {
                img_weapon2.gameObject.SetActive(true);
                img_weapon1.gameObject.SetActive(false);
                img_weapon2.overrideSprite = Resources.Load("ui/weapon/" + curTryWeaponName,typeof(Sprite)) as Sprite;
                img_weapon2.SetNativeSize();
                img_weapon2.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
            }
        }
    }
  
    /// <summary>
    /// Hides this layer and activates the sibling named LayerPlay under the same parent; OnEnable
    /// refreshes this layer when it is shown again.
    /// </summary>
    public void onPlayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        gameObject.SetActive(false);
        transform.parent.Find("LayerPlay").gameObject.SetActive(true);
    }


    public void onSettingClick()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.zaltabex.fruitmaster.MainActivity");
        jc.GetStatic<AndroidJavaObject>("m_instance");

        print("点击设置");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        transform.parent.Find("PanelSetting").gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens LayerWeapon on targetPage, the page checkWeaponRed last picked from what the player
    /// can currently afford.
    /// </summary>
    public void onWeaponClick()
    {
        print("点击武器");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        gameObject.SetActive(false);
        transform.parent.Find("LayerWeapon").gameObject.SetActive(true);

        transform.parent.Find("LayerWeapon").GetComponent<LayerWeapon>().moveToPage(targetPage);
    }

    public void onWeaponClick1()
    {
        print("点击武器");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        gameObject.SetActive(false);
        transform.parent.Find("LayerWeapon").gameObject.SetActive(true);
        
        transform.parent.Find("LayerWeapon").GetComponent<LayerWeapon>().moveToPage(targetPage);
    }

    public void onSigninClick()
    {
        print("点击签到");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        PanelSignin.SetActive(true);
    }

    /// <summary>
    /// The zero-length delay lets the method return before the panel is shown; the panel is
    /// activated when the awaited task completes.
    /// </summary>
    public async void onTaskClick()
    {
        print("点击成就");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(0));
        PanelTask.SetActive(true);
    }

    /// <summary>
    /// Pays out the stored reward coins: nothing happens at zero, amounts over 480 are lowered to
    /// 480, and the coins fly from the reward button before the total is reset.
    /// </summary>
    public void onRewardClick()
    {
        print("点击奖励");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);

        if (UserDataMgr.getInstance().sumCoin <= 0)
            return;
        if(UserDataMgr.getInstance().sumCoin > 480)
        {
            UserDataMgr.getInstance().sumCoin = 480;
        }
        PanelCoin.getInstance().showTip("金币x" + UserDataMgr.getInstance().sumCoin);
        PanelCoin.getInstance().play(1, UserDataMgr.getInstance().sumCoin, rewardBtn.position);
        // The total is zeroed before saveRewardCoin, so the saved value is 0 and the same coins
        // are not paid out twice.
        UserDataMgr.getInstance().sumCoin = 0;
        refreshRewardBtn();
        UserDataMgr.getInstance().saveRewardCoin();
    }

    /// <summary>
    /// Hides the coin count and tip when no reward is stored; otherwise it lowers the stored total
    /// to at most 480 before showing it, so the label never shows more than onRewardClick pays.
    /// </summary>
    void refreshRewardBtn()
    {
        if (UserDataMgr.getInstance().sumCoin <= 0)
        {
            text_rewardCoin.gameObject.SetActive(false);
            text_rewardTip.gameObject.SetActive(false);
        }
        else
        {
            if (UserDataMgr.getInstance().sumCoin > 480)
            {
                UserDataMgr.getInstance().sumCoin = 480;
            }
            text_rewardCoin.text = UserDataMgr.getInstance().sumCoin + "";
            text_rewardCoin.gameObject.SetActive(true);
            text_rewardTip.gameObject.SetActive(true);
        }
        timer = 0;
    }

    /// <summary>
    /// Refreshes the level label, task and weapon dots, rank and ad countdown about once per
    /// second; timerX is set to 0 rather than reduced, so the leftover fraction of each second is
    /// dropped.
    /// </summary>
    void Update()
    {
        timerX += Time.deltaTime;
        if(timerX >= 1)
        {
            refreshLv();
            timerX = 0;
            refreshClaimState();
            checkWeaponRed();
            item.refresh();
            rankDesc.text = item.getRankName();
            refreshTimeStr();
        }
    }

    /// <summary>
    /// Shows the remaining seconds until interADTargetTime as minutes:seconds on the grey button
    /// while waiting, and swaps back to the active button once the time has passed.
    /// </summary>
    void refreshTimeStr()
    {
        int t = UserDataMgr.getInstance().interADTargetTime - GlobalConst.GetCurTime();
        string str = "";
        if(t > 0)
        {
            if(noAdBtn.activeSelf){
                noAdBtn.SetActive(false);
            }
            if(!noAdGrayBtn.activeSelf){
                noAdGrayBtn.SetActive(true);
            }

            // From 10 minutes up, the minutes need no leading zero: t = 754 gives 12 and 34, shown
            // as "12:34".
            if (t >= 600)
            {   
                
                str =  (t / 60) + ":" + (((t % 60) >= 10) ? "" + (t % 60) : ("0" + (t % 60)));
            }
            else
            {
                // Under 10 minutes one zero is added to the minutes: t = 125 gives "0" + 2 + ":" +
                // "0" + 5 = "02:05".
                str = "0" + (t / 60) + ":" + (((t % 60) >= 10) ? "" + (t % 60) : ("0" + (t % 60)));
            }
            noAdTimeText.text = str;
        }
        else
        {
            noAdTimeText.text = "";
            if(!noAdBtn.activeSelf){
                noAdBtn.SetActive(true);
            }
            if(noAdGrayBtn.activeSelf){
                noAdGrayBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts task rows whose next unclaimed tier is already reached and stores the flag and count
    /// on UserDataMgr for other screens; taskCountList2 and taskClaimIndexList2 are indexed in step
    /// with the config taskList.
    /// </summary>
    public void refreshClaimState()
    {
        UserDataMgr.getInstance().canClaimTask = false;
        UserDataMgr.getInstance().canClaimCount = 0;
        for (int i = 0; i < ConfigDataMgr.getInstance().taskList.Length; i++)
        {
            int count = UserDataMgr.getInstance().taskCountList2[i];
            int claimIndex = UserDataMgr.getInstance().taskClaimIndexList2[i];
            
            // A claim index equal to or past the tier count means every tier of that task is
            // claimed, so the row is skipped.
            if (claimIndex < ConfigDataMgr.getInstance().taskList[i].group.Count)
            {
                if (count >= ConfigDataMgr.getInstance().taskList[i].group[claimIndex].count)
                {
                    UserDataMgr.getInstance().canClaimTask = true;
                    UserDataMgr.getInstance().canClaimCount++;
                }
            }
        }

        if (UserDataMgr.getInstance().canClaimTask)
        {
            taskRed.gameObject.SetActive(true);

        }
        else
        {
            taskRed.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the shared canBuyWeapon flag when any of the three weapon groups still has stock and
    /// the player holds enough coins or diamonds for it, and chooses the page LayerWeapon should
    /// open on.
    /// </summary>
    public void checkWeaponRed()
    {
        UserDataMgr.getInstance().canBuyWeapon = false;
        if((UserDataMgr.getInstance().count0 > 0 && UserDataMgr.getInstance().coin >= 1500 ) || 
            (UserDataMgr.getInstance().count1 > 0 && UserDataMgr.getInstance().coin >= 5000 ) ||
            (UserDataMgr.getInstance().count2 > 0 && UserDataMgr.getInstance().diamond >= UserDataMgr.getInstance().getDiaCost3()) )
        {
            UserDataMgr.getInstance().canBuyWeapon = true;
        }

        // The later checks overwrite the earlier ones, so page 1 wins over 2 and 2 over 3; e.g.
        // 6000 coins with stock in groups 0 and 1 gives page 1, and stock only in group 1 gives
        // page 2.
        targetPage = 1;
        if(UserDataMgr.getInstance().count2 > 0 && UserDataMgr.getInstance().diamond >= UserDataMgr.getInstance().getDiaCost3())
        {
            targetPage = 3;
        }
        if(UserDataMgr.getInstance().count1 > 0 && UserDataMgr.getInstance().coin >= 5000)
        {
            targetPage = 2;
        }
        if(UserDataMgr.getInstance().count0 > 0 && UserDataMgr.getInstance().coin >= 1500)
        {
            targetPage = 1;
        }

        if (UserDataMgr.getInstance().canBuyWeapon)
        {
            weaponRed.gameObject.SetActive(true);
            // The weapon tip panel only appears while the player has not yet pressed either tip
            // button, which store "1" under this key.
            string firstWeaponTip = PlayerPrefs.GetString("firstWeaponTip");
            if(firstWeaponTip != "1")
            {
               panelWeaponTip.SetActive(true);
            }
            else
            {
                panelWeaponTip.SetActive(false);
            }
        }
        else
        {
            weaponRed.gameObject.SetActive(false);
            panelWeaponTip.SetActive(false);
        }
       
    }

    /// <summary>
    /// The add and reduce handlers below change a UserDataMgr tuning value by 0.1 per press (timer9
    /// by 0.01) with no bounds, so values can go below zero, and echo the new value to its label.
    /// </summary>
    public void addt1()
    {
        UserDataMgr.getInstance().timer1 += 0.1f;
        text_t1.text = UserDataMgr.getInstance().timer1 + "";
    }

    public void reducet1()
    {
        UserDataMgr.getInstance().timer1 -= 0.1f;
        text_t1.text = UserDataMgr.getInstance().timer1 + "";
    }

    public void addt2()
    {
        UserDataMgr.getInstance().timer2 += 0.1f;
        text_t2.text = UserDataMgr.getInstance().timer2 + "";
    }

    public void reducet2()
    {
        UserDataMgr.getInstance().timer2 -= 0.1f;
        text_t2.text = UserDataMgr.getInstance().timer2 + "";
    }

    public void addt3()
    {
        UserDataMgr.getInstance().timer3 += 0.1f;
        text_t3.text = UserDataMgr.getInstance().timer3 + "";
    }

    public void reducet3()
    {
        UserDataMgr.getInstance().timer3 -= 0.1f;
        text_t3.text = UserDataMgr.getInstance().timer3 + "";
    }

    public void addt4()
    {
        UserDataMgr.getInstance().timer4 += 0.1f;
        text_t4.text = UserDataMgr.getInstance().timer4 + "";
    }

    public void reducet4()
    {
        UserDataMgr.getInstance().timer4 -= 0.1f;
        text_t4.text = UserDataMgr.getInstance().timer4 + "";
    }

    public void addt5()
    {
        UserDataMgr.getInstance().timer5 += 0.1f;
        text_t5.text = UserDataMgr.getInstance().timer5 + "";
    }
    
    public void reducet5()
    {
        UserDataMgr.getInstance().timer5 -= 0.1f;
        text_t5.text = UserDataMgr.getInstance().timer5 + "";
    }

    public void addt6()
    {
        UserDataMgr.getInstance().timer6 += 0.1f;
        text_t6.text = UserDataMgr.getInstance().timer6 + "";
    }
    
    public void reducet6()
    {
        UserDataMgr.getInstance().timer6 -= 0.1f;
        text_t6.text = UserDataMgr.getInstance().timer6 + "";
    }
    
    public void addDOD()
    {
        UserDataMgr.getInstance().timer9 += 0.01f;
        text_DOD.text = UserDataMgr.getInstance().timer9 + "";
    }
    
    public void reduceDOD()
    {
        UserDataMgr.getInstance().timer9 -= 0.01f;
        text_DOD.text = UserDataMgr.getInstance().timer9 + "";
    }
    
    public void addScale()
    {
        UserDataMgr.getInstance().scaleNum += 0.1f;
        text_Scale.text = UserDataMgr.getInstance().scaleNum + "";
    }
    
    public void reduceScale()
    {
        UserDataMgr.getInstance().scaleNum -= 0.1f;
        text_Scale.text = UserDataMgr.getInstance().scaleNum + "";
    }
    
    public void addScaleTime()
    {
        UserDataMgr.getInstance().timer7 += 0.1f;
        text_ScaleTime.text = UserDataMgr.getInstance().timer7 + "";
    }
    
    public void reduceScaleTime()
    {
        UserDataMgr.getInstance().timer7 -= 0.1f;
        text_ScaleTime.text = UserDataMgr.getInstance().timer7 + "";
    }

    /// <summary>
    /// Stores the tip flag before navigating, so checkWeaponRed keeps the tip hidden afterwards.
    /// </summary>
    public void OnWeaponTipClick()
    {
        PlayerPrefs.SetString("firstWeaponTip","1");
        onWeaponClick1();
    }
    public void OnWeaponTipSkipClick()
    {
        PlayerPrefs.SetString("firstWeaponTip","1");
        panelWeaponTip.SetActive(false);
    }
    /// <summary>
    /// Fades the rank tip in over 0.5 s; its CanvasGroup alpha is expected to start low, as
    /// closeRankTip leaves it at 0.
    /// </summary>
    public void showRankTip()
    {
        print("  打开提示");
        rankTip.SetActive(true);
        rankTip.GetComponent<CanvasGroup>().DOFade(1,0.5f);
    }
    /// <summary>
    /// The deactivation is delayed by the same 0.5 s as the fade, so the tip fades out fully before
    /// it is switched off.
    /// </summary>
    public void closeRankTip()
    {
        Invoke("hideRankTip",0.5f);
        rankTip.GetComponent<CanvasGroup>().DOFade(0,0.5f);
    }

    public void closeADTip()
    {
        Invoke("hideADTip",0.5f);
        adTip.GetComponent<CanvasGroup>().DOFade(0,0.5f);
    }

    public void hideRankTip()
    {
        rankTip.SetActive(false);
    }

    /// <summary>
    /// Runs after the ad tip has faded out and then starts the no-ad rewarded video, or shows a
    /// message when none is ready.
    /// </summary>
    public void hideADTip()
    {
        adTip.SetActive(false);
        if (SDK.IsReady_RewardedVideo("NoInterAD"))
        {
            UserDataMgr.getInstance().playRewardAD("NoInterAD");
        }
        else
        {
            PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
        }
    }

    /// <summary>
    /// The first press shows the explanation tip and records 2 under "adTip", and the video then
    /// plays when that tip is closed; later presses play the video directly or show the same
    /// message.
    /// </summary>
    public void OnNoADClick()
    {
        int num = PlayerPrefs.GetInt("adTip");
        if(num != 2)
        {
            print("  打开提示");
            PlayerPrefs.SetInt("adTip",2);
            adTip.SetActive(true);
            adTip.GetComponent<CanvasGroup>().DOFade(1,0.5f);
        }
        else
        {
            if (SDK.IsReady_RewardedVideo("NoInterAD"))
            {
                UserDataMgr.getInstance().playRewardAD("NoInterAD");
            }
            else
            {
                PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
            }
        }
        
        
    }
}
