/*
 * Holds the player's saved state in one component that survives scene loads: coins, diamonds, the
 * current level's fruit groups, owned and trial weapons, task counters, sign-in progress and
 * idle-reward timing. Start calls initUser, which reads each value from PlayerPrefs in a fixed
 * order before it turns on the home UI. Methods such as addCoin, addDiamond, refreshTask and the
 * weapon setters write their value back to PlayerPrefs as soon as it changes, and most of them
 * raise an event that UI listeners handle. Interstitial and reward ads go through the SDK class,
 * and when a reward ad finishes, playRewardAD passes the result to the matching panel by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserDataMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the scene's component. getInstance returns this field, so other code sees
    /// the object that Awake registered.
    /// </summary>
    private static UserDataMgr _instance;
    public AudioListener audioListener;
    /// <summary>
    /// Loaded in initUser and saved by saveTimer8. Once it is above 100, getNextLevelData moves the
    /// random range of each group's second field up by 2.
    /// </summary>
    public int Timer8;

    public delegate void CoinEventHandler();

    public delegate void CurWeaponEventHandler();

    public delegate void CutFruitEventHandler();

    public delegate void DiamondEventHandler();

    public delegate void DiaWeaponEventHandler();

    public delegate void RewordEventHandler();

    public delegate void TaskEventHandler();

    public delegate void ThreeEventHandler();

    /// <summary>
    /// Layout of the current level: a "level" entry plus "group0" to "groupN-1". Each group is
    /// seven comma-separated integers, built by getNextLevelData and parsed by initData.
    /// </summary>
    private Dictionary<string, string> data = new Dictionary<string, string>();

    public string[] fruitList = {
        "watermelon",
        "apple",
        "orange",
        "Mango",
        "lemon",
        "pineapple",
        "kiwi"
    };

    public int bgid;

    public bool canBuyWeapon;

    public bool canClaimTask;
    public int canClaimCount;
    public int coin;

    public int count0;
    public int count1;
    public int count2;

    public int count3;
    public int curCutFruitCount;
    public int curDayTime;

    public int curLevel;
    public string curTryWeaponName;
    public string curWeaponName;
    public int diamond;

    /// <summary>
    /// Holds four integers, saved as one comma-separated string under "elseJuice".
    /// </summary>
    public int[] elseJuiceList;
    public bool hasHome;
    public int hourOutLine;

    public bool isReliveOrLose;

    /// <summary>
    /// One seven-integer array per group of the current level, filled by initData from the saved
    /// layout.
    /// </summary>
    public int[][] list;

    public int lastSaveRewardTime;
    public int lastSigninDayTime;
    public int music;
    public int ownedCount0;
    public int ownedCount1;
    public int ownedCount2;

    public int ownedCount3;
    public int ownedWeaponCount;
    public int playCount;
    public ArrayList page0List;
    public ArrayList page1List;
    public ArrayList page2List;
    public ArrayList page3List;
    public int shock;
    /// <summary>
    /// Stays -1 until initUser loads the stored value.
    /// </summary>
    public int showedCount = -1;
    public int signinDayCount;

    public int signinRoundCount;
    public int interADTargetTime;
    public bool canPlayInterAd;
    public int subFruitCount;
    public int[] subfruitList;
    /// <summary>
    /// Uses the same 13 slots as taskCountList2. It is persisted as JSON under "taskClaimList" by
    /// saveTaskClaimList.
    /// </summary>
    public int[] taskClaimIndexList2 = new int[13];

    /// <summary>
    /// Holds one counter per task type; refreshTask cases 0 to 12 index it directly. The whole
    /// array is saved as JSON on every refreshTask call.
    /// </summary>
    public int[] taskCountList2 = new int[13];
    public int threeCount;
    public int sumCoin;

    /// <summary>
    /// Counts down the seconds to the next idle-coin tick in Update, and resets to the interval
    /// each time it reaches zero.
    /// </summary>
    private float timer = GlobalConst.rewardTimeInterval;

    public float timer1 = 2f;
    public float timer2 = 2f;
    public float timer3 = 2f;
    public float timer4 = 2f;
    public float timer5 = 2f;
    public float timer6 = 2f;
    public float timer7 = 1f;
    public float scaleNum = 1.15f;
    public float timer9 = .025f;
    public GameObject home;

    /// <summary>
    /// Keys are "weapon{page}_{index}" for pages 0-3 and indexes 0-15, 64 in all; the value is 1
    /// when owned and 0 otherwise. The refreshList methods index it directly, so every key has to
    /// be present.
    /// </summary>
    public Dictionary<string, int> ownedWeaponDic = new Dictionary<string, int>();

    public GameObject panelCoin;

    public GameObject adsGo;
    AndroidJavaObject jo;
    public GameObject panelResult;

    public GameObject layerWeapon;

    public GameObject panelLucky;
    /// <summary>
    /// Uses the same 64 keys as ownedWeaponDic. Each value is a trial count, which
    /// getRandomTryWeaponByName adds to.
    /// </summary>
    public Dictionary<string, int> tryWeaponDic = new Dictionary<string, int>();

    public event TaskEventHandler TaskEvent;

    public static UserDataMgr getInstance()
    {
        // Only creates an instance when Awake has not yet run. After Awake, the registered scene
        // object is returned.
        if (_instance == null) _instance = new UserDataMgr();
        return _instance;
    }

    public event CoinEventHandler CoinEvent;


    public event DiamondEventHandler DiaEvent;

    public event ThreeEventHandler ThreeEvent;

    public event CurWeaponEventHandler CurWeaponEvent;

    public event CutFruitEventHandler CurFruitCountEvent;

    public event RewordEventHandler RewardEvent;

    public event DiaWeaponEventHandler DiaWeaponEvent;

    private void Awake()
    {
        //设置竖屏播放
        Screen.orientation = ScreenOrientation.Portrait;
        _instance = this;
        // Keeps the object, and with it all loaded data and event subscriptions, alive across
        // scene changes.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Only a debug build starts from empty storage; a release keeps the saved progress.
        if (GlobalConst.gameType == GameType.debug)
            PlayerPrefs.DeleteAll();
        initUser();
    }

    private void checkIpad()
    {

    }


    public PreLoad preLoad;

    /// <summary>
    /// The order matters. Currencies and Timer8 are read first. The level layout is then built or
    /// restored, and initData needs curLevel already set for its group count. initWeapon must come
    /// before gettaskCountList2, because that method copies ownedWeaponCount into task slot 0. The
    /// UI panels are turned on only after everything is loaded.
    /// </summary>
    public void initUser()
    {
        SDK.init();
        print("sdk初始化完成");    
        canPlayInterAd = true;
        curLevel = PlayerPrefs.GetInt("curLevel");
        diamond = PlayerPrefs.GetInt("diamond");
        coin = PlayerPrefs.GetInt("coin");
        music = PlayerPrefs.GetInt("music");

        shock = PlayerPrefs.GetInt("shock");

        // A missing key reads as 0, so a fresh install and any stored value below 1 both start
        // Timer8 at 0.
        if (PlayerPrefs.GetInt("Timer8") < 1)
        {
            Timer8 = 0;
        }
        else
        {
            Timer8 = PlayerPrefs.GetInt("Timer8");
        }

        curCutFruitCount = 0;
        threeCount = PlayerPrefs.GetInt("three");
        getelseJuiceData();
        // An empty "data" string means no level layout was ever saved, which marks a first launch.
        // That launch reports a first login with the IPv4 address, resets sign-in, and builds
        // level 1 by raising curLevel from 0.
        if (PlayerPrefs.GetString("data") == "")
        {
            string curIP=IPMgr.GetIP(ADDRESSFAM.IPv4);
            SDK.IOS_firstLogin(curIP);
            print(curIP);
            PlayerPrefs.SetInt("signinDayCount", 0);
            signinDayCount = 0;
            print("无存储数据");

            getNextLevelData();
        }
        else
        {
            print("有存储数据");
            var dataStr = PlayerPrefs.GetString("data");

            signinDayCount = PlayerPrefs.GetInt("signinDayCount");

            // Rebuilds list and the fruit totals from the saved layout without drawing new random
            // values, so a restart shows the same level.
            initData(dataStr); //初始化数据
        }

        showedCount = PlayerPrefs.GetInt("showedCount");
        initWeapon();

        initTryWeapon();

        getLastSigninDayTime();

        getLastClaimRewardTime();

        gettaskCountList2();

        // Sends a level event of type "0" for the loaded level to the SDK.
        game_level("0");
        panelCoin.SetActive(true);
        home.SetActive(true);
        adsGo.SetActive(true);

        preLoad.init();
    }

    /// <summary>
    /// Looks up the current Android activity through the UnityPlayer class and calls its getVersion
    /// method. The returned string is not used, but the activity stays in jo.
    /// </summary>
    public void getAndroid()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("getVersion");

    }

    /// <summary>
    /// On first run, all 64 weapon keys are created and only weapon0_0 is marked owned, so a new
    /// player starts with one weapon equipped. The four page refreshes then recount owned and
    /// unowned weapons, and their owned totals are summed into ownedWeaponCount.
    /// </summary>
    public void initWeapon()
    {
        if (PlayerPrefs.GetString("ownedWeapon") == "")
        {
            for (var i = 0; i < 4; i++)
            {
                var weaponName = "weapon";
                weaponName += i + "_";
                for (var j = 0; j < 16; j++)
                {
                    var tWeaponName = weaponName;

                    tWeaponName += j;
                    if (i == 0 && j == 0)
                        ownedWeaponDic.Add(tWeaponName, 1);
                    else
                        ownedWeaponDic.Add(tWeaponName, 0);
                }
            }

            saveOwnedWeaponeData();
        }
        else
        {
            getOwnedWeaponData();
        }

        if (PlayerPrefs.GetString("curWeaponName") == "")
        {
            curWeaponName = "weapon0_0";
            PlayerPrefs.SetString("curWeaponName", "weapon0_0");
        }
        else
        {
            curWeaponName = PlayerPrefs.GetString("curWeaponName");
        }


        refreshList1();
        refreshList2();
        refreshList3();
        refreshList4();
        ownedWeaponCount = ownedCount0 + ownedCount1 + ownedCount2 + ownedCount3;
    }


    //初始化试用 武器
    public void initTryWeapon()
    {
        // On first run, all 64 keys are created with a trial count of 0 and saved. Otherwise the
        // saved dictionary replaces tryWeaponDic.
        if (PlayerPrefs.GetString("tryWeapon") == "")
        {
            for (var i = 0; i < 4; i++)
            {
                var weaponName = "weapon";
                weaponName += i + "_";
                for (var j = 0; j < 16; j++)
                {
                    var tWeaponName = weaponName;

                    tWeaponName += j;
                    tryWeaponDic.Add(tWeaponName, 0);
                }
            }

            saveTryWeaponeData();
        }
        else
        {
            getTryWeaponData();
        }

        if (PlayerPrefs.GetString("curTryWeaponName") == "")
            curTryWeaponName = "";
        else
            curTryWeaponName = PlayerPrefs.GetString("curTryWeaponName");
    }

    /// <summary>
    /// Negative amounts spend coins, and the result is clamped at 0. For example, 30 coins plus -50
    /// leaves 0. The new value is saved before CoinEvent fires, so listeners read the stored
    /// amount.
    /// </summary>
    public void addCoin(int num)
    {
        coin += num;
        if (coin < 0) coin = 0;
        PlayerPrefs.SetInt("coin", coin);
        CoinEvent.Invoke();
    }

    /// <summary>
    /// Works like addCoin for diamonds and fires DiaEvent.
    /// </summary>
    public void addDiamond(int num)
    {
        diamond += num;
        if (diamond < 0) diamond = 0;
        PlayerPrefs.SetInt("diamond", diamond);
        DiaEvent.Invoke();
    }

    /// <summary>
    /// Clamps at 0 and saves under "three" like the other counters, but raises no event.
    /// </summary>
    public void addThree(int num)
    {
        threeCount += num;
        if (threeCount < 0) threeCount = 0;
        PlayerPrefs.SetInt("three", threeCount);
    }

    //初始化 任务列表
    void gettaskCountList2()
    {
        // A saved array shorter than 13 is padded with zeros, and any extra saved entries are
        // ignored. The same applies to the claim list below.
        var str = PlayerPrefs.GetString("taskCountList2");
        if (str != "")
        {
            var list = JsonConvert.DeserializeObject<int[]>(str);
            for (var i = 0; i < taskCountList2.Length; i++)
                if (i < list.Length)
                    taskCountList2[i] = list[i];
                else
                    taskCountList2[i] = 0;
        }

        // Slot 0 is always rebuilt from the live owned-weapon total rather than taken from the
        // saved value.
        taskCountList2[0] = ownedWeaponCount;
        if (GlobalConst.gameType == GameType.debug)
        {
            // Only in a debug build, the task-7 counter is forced high on every load.
            taskCountList2[7] = 10000;
        }
        var str2 = PlayerPrefs.GetString("taskClaimList");
        if (str2 != "")
        {
            var list = JsonConvert.DeserializeObject<int[]>(str2);
            for (var i = 0; i < taskClaimIndexList2.Length; i++)
                if (i < list.Length)
                    taskClaimIndexList2[i] = list[i];
                else
                    taskClaimIndexList2[i] = 0;
        }
    }

    public void saveShowCount()
    {
        PlayerPrefs.SetInt("showedCount", showedCount);
    }

    public void saveTaskClaimList()
    {
        PlayerPrefs.SetString("taskClaimList", JsonConvert.SerializeObject(taskClaimIndexList2));
    }

    /// <summary>
    /// Most cases add num. Cases 4 and 12 ignore num and set the slot to curLevel - 1, the number
    /// of levels already passed; at curLevel 6 both become 5. Case 0 also raises ownedWeaponCount.
    /// A type outside 0-12 changes nothing, but the array is still saved.
    /// </summary>
    public void refreshTask(int type, int num)
    {
        switch (type)
        {
            case 0:
                ownedWeaponCount += num;
                taskCountList2[0] = ownedWeaponCount;
                break;
            case 1:
                taskCountList2[1] += num;//游戏中get到金币
                break;
            case 2:
                taskCountList2[2] += num;
                break;
            case 3:
                taskCountList2[3] += num;//在线奖励次数
                break;
            case 4:
                taskCountList2[4] = curLevel - 1;//通过关卡次数
                break;
            case 5:
                taskCountList2[5] += num;//不死关卡成功
                break;
            case 6:
                taskCountList2[6] += num;//武器升级
                break;
            case 7:
                taskCountList2[7] += num;//符文切换
                break;
            case 8:
                taskCountList2[8] += num;//客户端破关
                break;
            case 9:
                taskCountList2[9] += num;//切水果
                break;
            case 10:
                taskCountList2[10] += num;//捞金
                break;
            case 11:
                taskCountList2[11] += num;//失败
                break;
            case 12:
                taskCountList2[12] = curLevel - 1;//闯关进度
                break;
        }

        PlayerPrefs.SetString("taskCountList2", JsonConvert.SerializeObject(taskCountList2));
        // Claim states are refreshed only once the home layer exists and is active, so task
        // progress recorded during initUser does not touch the home UI.
        if (hasHome)
        {
            
            if (LayerHome.getInstance().gameObject.activeSelf==true)
            {
                LayerHome.getInstance().refreshClaimState();
            }
        }
    }

    //获取下一关数据
    public void getNextLevelData()
    {
        // Starts a fresh layout, so groups from the previous level never carry over.
        data = new Dictionary<string, string>();
        curLevel++;
        refreshTask(4, 1);
        refreshTask(12, 1);
        
        
        data.Add("level", curLevel + "");
        PlayerPrefs.SetInt("curLevel", curLevel);

        var groupCount = 0;
        // Levels 1-4 get 3 groups, 5-8 get 4, and every later level gets 5. initData uses the same
        // thresholds, so the group count it reads back matches.
        if (curLevel <= 4)
            groupCount = 3;
        else if (curLevel > 4 && curLevel <= 8)
            groupCount = 4;
        else
            groupCount = 5;

        // Sets how many distinct values the last three fields of each group may draw from. Level 1
        // gives (0)/4 + 3 = 3, level 5 gives 4, and from level 17 on the value is capped at 7.
        var typeCount = (curLevel - 1) / 4 + 3;

        if (typeCount > 7) typeCount = 7;
        var lastId = 0;
        for (var i = 0; i < groupCount; i++)
        {
            var tmpDic = new Dictionary<string, int>();
            var tmpIdList = new int[7];

            tmpIdList[0] = i;
            var addiProb = 0;

            // With addiProb at 2, group 0 draws from Range(2, 4), so 2 or 3. Group 4's upper bound
            // stays at 10 either way, so it draws 8 or 9.
            if (Timer8 > 100) addiProb = 2;

            switch (i)
            {
                case 0:
                    tmpIdList[1] = UnityEngine.Random.Range(addiProb, 2 + addiProb);
                    break;
                case 1:
                    tmpIdList[1] = UnityEngine.Random.Range(addiProb, 4 + addiProb);
                    break;
                case 2:
                    tmpIdList[1] = UnityEngine.Random.Range(2 + addiProb, 6 + addiProb);
                    break;
                case 3:
                    tmpIdList[1] = UnityEngine.Random.Range(4 + addiProb, 8 + addiProb);
                    break;
                case 4:
                    tmpIdList[1] = UnityEngine.Random.Range(6 + addiProb, 10);
                    break;
                default:
                    tmpIdList[1] = UnityEngine.Random.Range(addiProb, 2 + addiProb);
                    break;
            }

            //测试用
            if (GlobalConst.gameType == GameType.debug)
                tmpIdList[1] = LayerHome.getInstance().lvcount;

            // Picks a block of four values that cycles every 16 levels. Level 5 gives (4 % 16) / 4
            // * 4 = 4, so the range is 4-7. Level 13 gives 12-15, and level 17 returns to 0-3.
            var r = (curLevel - 1) % 16 / 4 * 4;
            // Draws again until the value lies in the block and differs from the previous group's
            // value. Because lastId starts at 0 and the field starts at 0, the first group is
            // always drawn at least once.
            while (tmpIdList[2] == lastId || tmpIdList[2]<r)
            {
                tmpIdList[2] = UnityEngine.Random.Range(r, r+4);
            }

            lastId = tmpIdList[2];

            tmpIdList[3] = UnityEngine.Random.Range(0, 4);

            var id1 = 0;
            var id2 = 0;

            var id3 = 0;

            // Repeats until the three values are distinct. Since typeCount is at least 3, a match
            // always exists, and at levels 1-4 the result is a permutation of 0, 1 and 2.
            while (id1 == id2 ||
                id2 == id3 ||
                id1 == id3)
            {
                id1 = UnityEngine.Random.Range(0, typeCount);
                id2 = UnityEngine.Random.Range(0, typeCount);

                id3 = UnityEngine.Random.Range(0, typeCount);
            }

            tmpIdList[4] = id1;
            tmpIdList[5] = id2;
            tmpIdList[6] = id3;

            // Writes the seven fields as "a,b,c,d,e,f,g" with no trailing comma, the format
            // initData splits on.
            var str = "";
            for (var j = 0; j < tmpIdList.Length; j++)
                if (j < tmpIdList.Length - 1)
                    str += tmpIdList[j] + ",";
                else
                    str += tmpIdList[j];
            data.Add("group" + i, str);
        }

        // The layout is saved, read back and parsed through the same initData path a restart uses,
        // so in-memory and stored data match.
        PlayerPrefs.SetString("data", JsonConvert.SerializeObject(data));
        var dataStr = PlayerPrefs.GetString("data");

        initData(dataStr); //初始化数据
    }


    /// <summary>
    /// Each group's third field selects how many fruits that group adds to subFruitCount; any value
    /// outside 0-15 counts 7. For example, groups with fields 4, 5 and 6 give 6 + 7 + 7 = 20. A
    /// group key missing from the saved data throws, so the saved layout must have at least
    /// playCount groups.
    /// </summary>
    public void initData(string dataStr)
    {
        var currentData = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataStr);
        if (curLevel <= 4)
            playCount = 3;
        else if (curLevel > 4 && curLevel <= 8)
            playCount = 4;
        else
            playCount = 5;

        list = new int[playCount][];

        subfruitList = new int[playCount];
        subFruitCount = 0;
        for (var i = 0; i < playCount; i++)
        {
            var str = currentData["group" + i];
            var tmpIdList = new int[7];
            for (var j = 0; j < 7; j++) tmpIdList[j] = int.Parse(str.Split(',')[j]);

            subfruitList[i] = tmpIdList[2];
            var fruitCount = 0;
            switch (tmpIdList[2])
            {
                case 0:
                    fruitCount = 6;
                    break;
                case 1:
                    fruitCount = 6;
                    break;
                case 2:
                    fruitCount = 8;
                    break;
                case 3:
                    fruitCount = 9;
                    break;
                case 4:
                    fruitCount = 6;
                    break;
                case 5:
                    fruitCount = 7;
                    break;
                case 6:
                    fruitCount = 7;
                    break;
                case 7:
                    fruitCount = 8;
                    break;
                case 8:
                    fruitCount = 6;
                    break;
                case 9:
                    fruitCount = 7;
                    break;
                case 10:
                    fruitCount = 7;
                    break;
                case 11:
                    fruitCount = 8;
                    break;
                case 12:
                    fruitCount = 6;
                    break;
                case 13:
                    fruitCount = 7;
                    break;
                case 14:
                    fruitCount = 6;
                    break;
                case 15:
                    fruitCount = 8;
                    break;
                default:
                    fruitCount = 7;
                    break;
            }

            subFruitCount += fruitCount;
            list[i] = tmpIdList;
        }

        curCutFruitCount = 0;
        PlayerPrefs.SetInt("subFruitCount", subFruitCount);
        // Reloads curLevel from PlayerPrefs, which getNextLevelData and initUser both write or
        // read just before this call.
        curLevel = PlayerPrefs.GetInt("curLevel");
    }

    /// <summary>
    /// Passing 0 resets the cut count; any other value is added to it. In both cases
    /// CurFruitCountEvent then fires.
    /// </summary>
    public void refreshCurCount(int curcount)
    {
        if (curcount == 0)
            curCutFruitCount = 0;
        else
            curCutFruitCount += curcount;
        CurFruitCountEvent();
    }

    /// <summary>
    /// Equips the named weapon, clears the in-memory trial name, saves curWeaponName and fires
    /// CurWeaponEvent so listeners redraw.
    /// </summary>
    public void setCurWeapon(string name)
    {
        curWeaponName = name;
        curTryWeaponName = "";
        PlayerPrefs.SetString("curWeaponName", name);
        CurWeaponEvent();
    }

    /// <summary>
    /// Equips a trial weapon over the owned one and saves its name, so a restart restores the trial
    /// through initTryWeapon.
    /// </summary>
    public void setCurTryWeapon(string name)
    {
        curTryWeaponName = name;
        PlayerPrefs.SetString("curTryWeaponName", name);

        CurWeaponEvent();
    }

    public void setCurTryWeaponNull()
    {
        curTryWeaponName = "";
        PlayerPrefs.SetString("curTryWeaponName", "");

    }


    /// <summary>
    /// Joins the values with commas and no trailing comma. For example, [1,0,3,2] is saved as
    /// "1,0,3,2".
    /// </summary>
    public void saveelseJuiceData()
    {
        var str = "";
        for (var i = 0; i < elseJuiceList.Length; i++)
            if (i < elseJuiceList.Length - 1)
                str += elseJuiceList[i] + ",";
            else
                str += elseJuiceList[i];
        PlayerPrefs.SetString("elseJuice", str);
    }

    /// <summary>
    /// An empty save creates four zero entries and stores them. Otherwise the first four
    /// comma-separated fields are parsed, so the stored string needs at least four fields.
    /// </summary>
    public void getelseJuiceData()
    {
        var dataStr = PlayerPrefs.GetString("elseJuice");
        if (dataStr == "")
        {
            elseJuiceList = new int[4];
            saveelseJuiceData();
        }
        else
        {
            elseJuiceList = new int[4];
            for (var i = 0; i < 4; i++) elseJuiceList[i] = int.Parse(dataStr.Split(',')[i]);
        }
    }

    public void saveTimer8()
    {
        PlayerPrefs.SetInt("Timer8", Timer8);
    }

    public void saveOwnedWeaponeData()
    {
        PlayerPrefs.SetString("ownedWeapon", JsonConvert.SerializeObject(ownedWeaponDic));
    }

    public void getOwnedWeaponData()
    {
        var str = PlayerPrefs.GetString("ownedWeapon");
        ownedWeaponDic = JsonConvert.DeserializeObject<Dictionary<string, int>>(str);
    }

    public void saveTryWeaponeData()
    {
        PlayerPrefs.SetString("tryWeapon", JsonConvert.SerializeObject(tryWeaponDic));
    }

    /// <summary>
    /// Saves the same data as saveTryWeaponeData, and also fires CurWeaponEvent so weapon displays
    /// refresh.
    /// </summary>
    public void saveTryWeaponeData1()
    {
        PlayerPrefs.SetString("tryWeapon", JsonConvert.SerializeObject(tryWeaponDic));
        CurWeaponEvent();
    }

    public void getTryWeaponData()
    {
        var str = PlayerPrefs.GetString("tryWeapon");
        tryWeaponDic = JsonConvert.DeserializeObject<Dictionary<string, int>>(str);
    }


    /// <summary>
    /// Packs an index and a type into one number as index * 10 + type. For example, index 3 with
    /// type 2 gives 32. An intervalType outside 0-3 returns 0.
    /// </summary>
    public int getId(int index, int intervalType)
    {
        var id = 0;
        switch (intervalType)
        {
            case 0:
                id = index * 10;
                break;
            case 1:
                id = index * 10 + 1;
                break;
            case 2:
                id = index * 10 + 2;
                break;
            case 3:
                id = index * 10 + 3;
                break;
        }

        return id;
    }


    /// <summary>
    /// Each sign-in advances the day count. On reaching 7 it resets to 0 and the round advances.
    /// The round is saved before the modulo, while the field keeps only the round's parity; a
    /// stored round of 1 becomes 2 on disk and 0 in memory.
    /// </summary>
    public void saveLastSigninDayTime()
    {
        lastSigninDayTime = GlobalConst.GetCurDayTime();
        signinDayCount++;
        if (signinDayCount >= 7)
        {
            signinRoundCount++;
            PlayerPrefs.SetInt("signinRoundCount", signinRoundCount);
            signinRoundCount %= 2;
            signinDayCount = 0;
        }

        PlayerPrefs.SetInt("signinDayCount", signinDayCount);
        PlayerPrefs.SetInt("lastSigninDayTime", lastSigninDayTime);
    }

    public void getLastSigninDayTime()
    {
        lastSigninDayTime = PlayerPrefs.GetInt("lastSigninDayTime");
        signinDayCount = PlayerPrefs.GetInt("signinDayCount");
        signinRoundCount = PlayerPrefs.GetInt("signinRoundCount");
    }

    /// <summary>
    /// Marks the current time as the last reward collection, so the next getLastClaimRewardTime
    /// counts offline hours from here.
    /// </summary>
    public void saveLastClaimRewardTime()
    {
        lastSaveRewardTime = GlobalConst.GetCurTime();
        PlayerPrefs.SetInt("lastSaveRewardTime", lastSaveRewardTime);
        PlayerPrefs.SetInt("sumCoin", sumCoin);
    }


    public void saveRewardCoin()
    {
        PlayerPrefs.SetInt("sumCoin", sumCoin);
    }

    /// <summary>
    /// Whole offline hours are credited to sumCoin. For example, 7300 seconds away gives 7300 /
    /// 3600 = 2 hours, adding 2 * rewardBaseCountOutLine. A stored time of 0 means no collection
    /// has been saved yet, so nothing is credited.
    /// </summary>
    public void getLastClaimRewardTime()
    {
        lastSaveRewardTime = PlayerPrefs.GetInt("lastSaveRewardTime");
        var outLineHour = (GlobalConst.GetCurTime() - lastSaveRewardTime) / 3600;

        if (lastSaveRewardTime == 0) outLineHour = 0;

        sumCoin = PlayerPrefs.GetInt("sumCoin") + outLineHour * GlobalConst.rewardBaseCountOutLine;
        hourOutLine = outLineHour;
    }

    /// <summary>
    /// Pushes back the time before interstitials may play. An active target is extended by time_min
    /// minutes but never beyond 30 minutes from now: with 20 minutes left, adding 15 gives 30, not
    /// 35. An expired target restarts at now plus time_min minutes, and that branch applies no cap.
    /// </summary>
    public void refreshTargetTime(int time_min)
    {
        if (interADTargetTime > GlobalConst.GetCurTime())
        {
            if (interADTargetTime + (time_min * 60) > GlobalConst.GetCurTime() + (30 * 60))
            {
                //最多半小时
                interADTargetTime = GlobalConst.GetCurTime() + (30 * 60);
            }
            else
            {
                interADTargetTime = interADTargetTime + (time_min * 60);
            }
        }
        else
        {
            interADTargetTime = GlobalConst.GetCurTime() + time_min * 60;


        }
    }
       
    public bool getInterAdState()
    {
        return true;
    }
    // Update is called once per frame
    private void Update()
    {
        // Every rewardTimeInterval seconds the idle pool grows by rewardBaseCountOutLine coins.
        timer -= Time.deltaTime;
        // The leftover negative time is dropped, so each tick waits a full interval from the frame
        // it fired.
        if (timer <= 0)
        {
            timer = GlobalConst.rewardTimeInterval;
            sumCoin += GlobalConst.rewardBaseCountOutLine;
            RewardEvent();
        }
    }


    /// <summary>
    /// Rebuilds page 0's list of unowned names and both counts, so count0 + ownedCount0 is always
    /// 16. getRandomWeaponName relies on count0 matching the list length. refreshList2 to
    /// refreshList4 do the same for pages 1-3.
    /// </summary>
    public void refreshList1()
    {
        count0 = 0;
        ownedCount0 = 0;
        page0List = new ArrayList();
        for (var i = 0; i < 16; i++)
        {
            var name = "weapon0_" + i;
            if (UserDataMgr.getInstance().ownedWeaponDic[name] == 0)
            {
                page0List.Add(name);
                count0++;
            }
            else
            {
                ownedCount0++;
            }
        }
    }

    public void refreshList2()
    {
        count1 = 0;
        ownedCount1 = 0;
        page1List = new ArrayList();
        for (var i = 0; i < 16; i++)
        {
            var name = "weapon1_" + i;
            if (UserDataMgr.getInstance().ownedWeaponDic[name] == 0)
            {
                page1List.Add(name);
                count1++;
            }
            else
            {
                ownedCount1++;
            }
        }
    }

    public void refreshList3()
    {
        count2 = 0;
        ownedCount2 = 0;
        page2List = new ArrayList();
        for (var i = 0; i < 16; i++)
        {
            var name = "weapon2_" + i;
            if (UserDataMgr.getInstance().ownedWeaponDic[name] == 0)
            {
                page2List.Add(name);
                count2++;
            }
            else
            {
                ownedCount2++;
            }
        }
    }

    /// <summary>
    /// Recounts only the owned page-2 weapons, which getDiaCost3 prices from, then fires
    /// DiaWeaponEvent without rebuilding page2List.
    /// </summary>
    public void refreshList3_own()
    {
        ownedCount2 = 0;
        for (var i = 0; i < 16; i++)
        {
            var name = "weapon2_" + i;
            if (UserDataMgr.getInstance().ownedWeaponDic[name] != 0) ownedCount2++;
        }

        DiaWeaponEvent();
    }

    public void refreshList4()
    {
        count3 = 0;
        ownedCount3 = 0;
        page3List = new ArrayList();
        for (var i = 0; i < 16; i++)
        {
            var name = "weapon3_" + i;
            if (UserDataMgr.getInstance().ownedWeaponDic[name] == 0)
            {
                page3List.Add(name);
                count3++;
            }
            else
            {
                ownedCount3++;
            }
        }
    }


    /// <summary>
    /// Picks an unowned weapon on the given page, each with equal chance. It returns "" when the
    /// page is fully owned or the type is outside 0-3.
    /// </summary>
    public string getRandomWeaponName(int type)
    {
        var name = "";
        switch (type)
        {
            case 0:
                if (UserDataMgr.getInstance().count0 > 0)
                    name = (string)UserDataMgr.getInstance()
                        .page0List[UnityEngine.Random.Range(0, UserDataMgr.getInstance().count0)];
                break;
            case 1:
                if (UserDataMgr.getInstance().count1 > 0)
                    name = (string)UserDataMgr.getInstance()
                        .page1List[UnityEngine.Random.Range(0, UserDataMgr.getInstance().count1)];
                break;
            case 2:
                if (UserDataMgr.getInstance().count2 > 0)
                    name = (string)UserDataMgr.getInstance()
                        .page2List[UnityEngine.Random.Range(0, UserDataMgr.getInstance().count2)];
                break;
            case 3:
                if (UserDataMgr.getInstance().count3 > 0)
                    name = (string)UserDataMgr.getInstance()
                        .page3List[UnityEngine.Random.Range(0, UserDataMgr.getInstance().count3)];
                break;
        }

        return name;
    }

    /// <summary>
    /// Adds count to the named weapon's trial total, saves it, and equips it as the current trial
    /// weapon.
    /// </summary>
    public void getRandomTryWeaponByName(string name, int count)
    {
        tryWeaponDic[name] += count;
        saveTryWeaponeData();
        curTryWeaponName = name;
        PlayerPrefs.SetString("curTryWeaponName", name);
        CurWeaponEvent();
    }

    public void getRandomWeapon(int type, int cost)
    {
        // The name is drawn before the price is charged. When coins fall short, or the page has
        // no unowned weapon left, nothing changes and no event fires.
        var name = getRandomWeaponName(type);
        if (coin >= cost && name != "")
            addCoin(-cost);
        else
            return;

        // Marks the weapon owned, then counts it in task 0 and saves. Clearing the trial name
        // before equipping means the bought weapon is the one shown.
        ownedWeaponDic[name] = 1;
        refreshTask(0, 1);
        saveOwnedWeaponeData();
        setCurTryWeaponNull();
        curWeaponName = name;
        PlayerPrefs.SetString("curWeaponName", name);

        switch (type)
        {
            case 0:
                refreshList1();
                break;
            case 1:
                refreshList2();
                break;
            case 2:
                refreshList3();
                break;
            case 3:
                refreshList4();
                break;
        }

        CurWeaponEvent();
    }

    /// <summary>
    /// Page 0 costs coins, page 1 costs more coins, page 2 costs diamonds priced by getDiaCost3
    /// from the current owned count, and page 3 is granted free. Any other game type leaves the
    /// price at 0, so the purchase always succeeds.
    /// </summary>
    public void getWeaponByName(int type, string name)
    {
        var needCount = 0;
        var granted = false;
        switch (type)
        {
            case 0:
                //测试 扣钱少
                if (GlobalConst.gameType == GameType.debug)
                    needCount = 1;
                else if (GlobalConst.gameType == GameType.release)
                    needCount = 1500;
                if (coin >= needCount)
                {
                    addCoin(-needCount);
                    granted = true;
                }
                else
                {
                    // The tip is shown and nothing is granted, because granted stays false.
                    PanelCoin.getInstance().showTip("金币不足");
                }

                break;
            case 1:
                if (GlobalConst.gameType == GameType.debug)
                    needCount = 1;
                else if (GlobalConst.gameType == GameType.release)
                    needCount = 5000;
                if (coin >= needCount)
                {
                    addCoin(-needCount);
                    granted = true;
                }
                else
                {
                    PanelCoin.getInstance().showTip("金币不足");
                }

                break;
            case 2:
                if (GlobalConst.gameType == GameType.debug)
                    needCount = 1;
                else if (GlobalConst.gameType == GameType.release)
                    needCount = getDiaCost3();
                if (diamond >= needCount)
                {
                    addDiamond(-needCount);
                    granted = true;
                }
                else
                {
                    PanelCoin.getInstance().showTip("钻石不足--");
                }

                break;
            case 3:
                granted = true;
                break;
        }

        // The grant steps match getRandomWeapon. Page 2 also runs refreshList3_own, so the next
        // diamond price and its listeners update.
        if (granted)
        {
            ownedWeaponDic[name] = 1;
            UserDataMgr.getInstance().refreshTask(0, 1);
            saveOwnedWeaponeData();
            setCurTryWeaponNull();
            curWeaponName = name;
            PlayerPrefs.SetString("curWeaponName", name);
            switch (type)
            {
                case 0:
                    refreshList1();
                    break;
                case 1:
                    refreshList2();
                    break;
                case 2:
                    refreshList3();
                    refreshList3_own();
                    break;
                case 3:
                    refreshList4();
                    break;
            }

            CurWeaponEvent();
        }
    }

    public int getWeaponIdByName(string name)
    {
        // The page is the character after "weapon" and the index all that follows "_". For
        // example, "weapon2_5" gives 16 * 2 + 5 = 37 and "weapon0_12" gives 12.
        var page = int.Parse(name.Substring(6, 1));
        var index = int.Parse(name.Substring(8));
        return 16 * page + index;
    }


    /// <summary>
    /// Reports a level event to the SDK with the current IPv4 address, curLevel as the ranking, a
    /// fixed world id, an empty group id and the current time.
    /// </summary>
    public void game_level(string type)
    {
        string ip = IPMgr.GetIP(ADDRESSFAM.IPv4);
        string groupid = "";
        string ranking = curLevel+"";
        string worldid = "6014";
        string time = GlobalConst.GetCurTime().ToString();

        SDK.IOS_Level(type, ip, groupid, ranking, worldid, time);
    }

    //武器抽奖花费的钻石
    public int getDiaCost3()
    {
        if (ownedCount2 < 4)
            return 200;
        if (ownedCount2 >= 4 && ownedCount2 < 8)
            return 400;
        if (ownedCount2 >= 8 && ownedCount2 < 12)
            return 600;
        if (ownedCount2 >= 12)
            return 1000;

        return 200;
    }

    public void CloseMusic()
    {
        AudioSourceManager.getInstance().StopAudio(true);

    }

    public void OpenMusic()
    {
    }


    /// <summary>
    /// Runs when a reward ad ends. Audio stops and is then stopped again according to the music
    /// setting, the online-reward task counts one, and bgm1 restarts if it is not already playing.
    /// Only then is the result passed on by name. An unmatched name gets only the audio and task
    /// steps.
    /// </summary>
    public void playRewardAD(string adName)
    {
        CloseMusic();
        if (getInstance().music == 0)
            AudioSourceManager.getInstance().StopAudio(false);
        else
            AudioSourceManager.getInstance().StopAudio(true);

        getInstance().refreshTask(3, 1);
        if (AudioSourceManager.getInstance().AudioIsTrue("bgm1") != true)
        {
            print("音未播放");
            AudioSourceManager.getInstance().PlayAudio("bgm1", 0, false);
        }
        else
        {
            print("音乐已有  但未播放");
        }

        switch (adName)
        {
            case "Three":
                LayerPlay.getInstance().threeAdCallBack();
                break;
            case "Lucky":
                panelLucky.GetComponent<Lucky>().adCallBack();
                break;
            case "AddHp":
                LayerPlay.getInstance().hpAdCallBack();
                break;
            case "Double":
                panelResult.GetComponent<PanelResult>().onDoubleCallBack();
                break;
            case "Weapon":
                layerWeapon.GetComponent<LayerWeapon>().onAdGetCallBack();
                break;
            case "Relive":
                panelResult.GetComponent<PanelResult>().onRevivalClickCallBack(true);
                break;
            case "NoInterAD":
                print("禁播时长：");

            
               // The SDK supplies the ad-free time in minutes, which refreshTargetTime adds to the
               // interstitial target under its 30-minute cap.
               int t=SDK.getNoADTime();
               Debug.Log("禁播时长："+t);
               getInstance().refreshTargetTime(t);
                break;
                    

        }


    }


    public void playInterAD(string adName)
    {
        
        // The SDK decides from the ad name and curLevel whether an interstitial plays. Audio is
        // stopped only when it does.
        var showInter = SDK.getInterAdState(adName, getInstance().curLevel);
        if (showInter)
        {
            CloseMusic();
            SDK.Show_InterVideo(adName,getInstance().curLevel );
        }
        else
        {
            print("已免除插屏");
        }
    }

    /// <summary>
    /// Returns Roman numerals for 1-20; any other value comes back as its decimal text, so 0 gives
    /// "0" and 21 gives "21".
    /// </summary>
    public string getRomanNum(int num)
    {
        var str = num + "";
        switch (num)
        {
            case 1:
                str = "I";
                break;
            case 2:
                str = "II";
                break;
            case 3:
                str = "III";
                break;
            case 4:
                str = "IV";
                break;
            case 5:
                str = "V";
                break;
            case 6:
                str = "VI";
                break;
            case 7:
                str = "VII";
                break;
            case 8:
                str = "VIII";
                break;
            case 9:
                str = "IX";
                break;
            case 10:
                str = "X";
                break;
            case 11:
                str = "XI";
                break;
            case 12:
                str = "XII";
                break;
            case 13:
                str = "XIII";
                break;
            case 14:
                str = "XIV";
                break;
            case 15:
                str = "XV";
                break;
            case 16:
                str = "XVI";
                break;
            case 17:
                str = "XVII";
                break;
            case 18:
                str = "XVIII";
                break;
            case 19:
                str = "XIX";
                break;
            case 20:
                str = "XX";
                break;
            default:
                str = num + "";
                break;
        }

        return str;
    }
}
