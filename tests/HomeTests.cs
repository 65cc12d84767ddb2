// The home screen's jobs played through the host's scene: sign-in, tasks, settings, idle
// and offline rewards, the no-ad window, the rank badge and the debug tuning buttons.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Cell is looked up by its clone name, and the tests treat the match as the top task. After
    /// each claim its title is expected to change to the next claimable entry.
    /// </summary>
    const string Home = "Canvas/LayerHome";
    const string Signin = Home + "/PanelSignin";
    const string Card = Signin + "/panel/reward";
    const string Cell = Home + "/PanelTask/sc/content/taskCell(Clone)";

    /// <summary>
    /// Goes through Data.home on every read, so it always reaches the sign-in panel of the home
    /// layer that is currently built.
    /// </summary>
    static SigninCell[] Cells => Data.home.GetComponent<LayerHome>().PanelSignin.GetComponent<PanelSignin>().cellList;

    /// <summary>What a new start does to the sign-in cells: they read the stored day again.</summary>
    static void ReadDays()
    {
        // Passes day numbers 1 to 7 to cell indices 0 to 6, which assumes at least seven cells.
        // Tests call it after moving Data.lastSigninDayTime so that each cell's canClaim is worked
        // out again from the stored time.
        for (int i = 0; i < 7; i++) Cells[i].InitCell(i + 1);
    }

    /// <summary>
    /// Reads text_title from every child of the task content in sibling order, so index 0 is the
    /// top of the list. A child without text_title would throw.
    /// </summary>
    static string[] Titles() => GameObject.Find(Home + "/PanelTask/sc/content").transform.Cast<Transform>()
        .Select(t => t.Find("text_title").GetComponent<UnityEngine.UI.Text>().text).ToArray();

    /// <summary>Seconds left that the no-ad count-down "mm:ss" shows.</summary>
    static int CountDown()
    {
        // For example, "14:58" splits into 14 and 58 and gives 14 * 60 + 58 = 898 seconds. Empty
        // text or text with no colon throws, so call it only while the count-down is showing.
        string[] t = Text(Home + "/noAdTimeText").Split(':');
        return int.Parse(t[0]) * 60 + int.Parse(t[1]);
    }

    [Fact]
    public void SigninClaimPaysTheDayOnceAndCloses()
    {
        Wait(1);
        Tap(Signin, "onClaimClick");
        // After the claim, day 1's mask shows and day 2's does not, and the claim button is
        // swapped for btn_claim1.
        Assert.True(Shown(Signin + "/panel/cell1/mask"));
        Assert.False(Shown(Signin + "/panel/cell2/mask"));
        Assert.Equal("金币x100", Text(Card + "/text_count"));
        Assert.False(Shown(Signin + "/btn_claim"));
        Assert.True(Shown(Signin + "/btn_claim1"));

        // The card's claim is tapped twice, so a coin total of exactly 100 after the fly-in proves
        // that the second tap pays nothing.
        Tap(Card, "onClaimClick");
        Tap(Card, "onClaimClick");
        Wait(3);
        Assert.Equal(100, Data.coin);
        Assert.Equal("100", Text("Canvas/PanelCoin/text_coin"));
        Assert.False(Shown(Signin));
        Assert.True(Shown(Home));
        NoErrors();
    }

    [Fact]
    public void SigninDaysComeOneADayAndTheWeekRollsOver()
    {
        Wait(1);
        (int coin, int dia)[] pay = { (100, 0), (0, 20), (0, 0), (300, 0), (0, 50), (0, 0), (2000, 0), (100, 0) };
        // Each pay row is indexed by day 0 to 7. Day 7 lands on cell 0 again and repeats day 0's
        // 100 coins. Days 2 and 5 pay neither coins nor diamonds, because their reward is the
        // trial knife checked further down.
        for (int day = 0; day < 8; day++)
        {
            // Day 7 gives 7 % 7 = 0, so the eighth claim is on the first cell of the next round.
            int cell = day % 7;
            if (day > 0)
            {
                // On the same stored day the cell must still refuse a claim. Moving the last
                // sign-in time back 86400 seconds (one day) and reading the days again should make
                // it claimable. onSigninClick then reopens the panel.
                ReadDays();
                Assert.False(Cells[cell].canClaim);
                Data.lastSigninDayTime -= 86400;
                ReadDays();
                Tap(Home, "onSigninClick");
            }
            Assert.True(Cells[cell].canClaim);
            int coin = Data.coin, dia = Data.diamond;
            Tap(Signin, "onClaimClick");
            Tap(Card, "onClaimClick");
            if (day == 6)
            {
                // 2000 coins, then the permanent knife, claimed before the coins have landed
                Wait(1.25f);
                Assert.Equal("飞刀x1", Text(Card + "/text_count"));
                // For a shown value such as "[ui/weapon/weapon2_3]", splitting on '/' and ']'
                // gives "[ui", "weapon", "weapon2_3", "", and piece 2 is the knife name.
                string knife = Commands.Show(Card + "/img_weapon").Split('/', ']')[2];
                Tap(Card, "onClaimClick");
                Assert.Equal(1, Data.ownedWeaponDic[knife]);
                Assert.Equal(knife, Data.curWeaponName);
                Assert.Equal(14, Data.count0);
                Assert.Equal(0, Data.signinDayCount);
                Assert.Equal(1, Data.signinRoundCount);
            }
            Wait(3);
            Assert.False(Shown(Signin));
            // Coins and diamonds are compared with the totals taken just before the claim plus
            // that day's row of pay.
            Assert.Equal(coin + pay[day].coin, Data.coin);
            Assert.Equal(dia + pay[day].dia, Data.diamond);
            if (day == 2 || day == 5)
            {
                // a 10-try knife of the tier the day names (count1)
                Assert.StartsWith("weapon" + (day == 2 ? 1 : 2) + "_", Data.curTryWeaponName);
                Assert.Equal(10, Data.tryWeaponDic[Data.curTryWeaponName]);
            }
        }
        Assert.Equal(1, Data.signinDayCount);
        NoErrors();
    }

    [Theory]
    [InlineData(4, false)]      // a 10-try knife of tier 2, not the permanent one
    [InlineData(5, true)]       // the permanent knife with tiers 0 to 2 all owned: 200 diamonds
    public void SigninKnifeDaysOfTypeFourAndFive(int type, bool allOwned)
    {
        // The config comes from a shared instance, so the finally block puts type1 back to 1 and
        // the change does not carry into other tests.
        ConfigDataMgr.getInstance().signinRewardList[0].type1 = type;
        try
        {
            if (allOwned)
            {
                // n[6] is the tier digit of names shaped like "weaponN_…", so this marks tiers 0,
                // 1 and 2 as owned. ToList snapshots the keys before any value is written. The
                // refresh calls run after the writes and before the scene is read.
                foreach (string name in Data.ownedWeaponDic.Keys.Where(n => n[6] < '3').ToList()) Data.ownedWeaponDic[name] = 1;
                Data.refreshList1();
                Data.refreshList2();
                Data.refreshList3();
            }
            Wait(1);
            Tap(Signin, "onClaimClick");
            Assert.Equal(allOwned ? "钻石x200" : "飞刀(试用)x10", Text(Card + "/text_count"));
            Tap(Card, "onClaimClick");
            Wait(3);
            Assert.False(Shown(Signin));
            // When all three tiers are owned, the knife day turns into 200 diamonds. Otherwise
            // nothing lands in coins or diamonds, only a trial knife.
            Assert.Equal((0, allOwned ? 200 : 0), (Data.coin, Data.diamond));
            if (!allOwned)
            {
                Assert.StartsWith("weapon2_", Data.curTryWeaponName);
                Assert.Equal(10, Data.tryWeaponDic[Data.curTryWeaponName]);
                // The 10-try knife does not raise the owned count above the single starting
                // weapon.
                Assert.Equal(1, Data.ownedWeaponCount);
            }
            NoErrors();
        }
        finally { ConfigDataMgr.getInstance().signinRewardList[0].type1 = 1; }
    }

    [Fact]
    public void TasksListClaimableFirstAndClaimPaysTheStep()
    {
        CloseSignin();
        // Task 9 gets a count of 10, and four levels are passed. This makes three entries
        // claimable: the first lemon step, the first rank title and the two-knife task.
        Data.refreshTask(9, 10);
        for (int i = 0; i < 4; i++) Data.getNextLevelData();
        Wait(1);
        Assert.True(Shown(Home + "/taskRed"));

        Tap(Home, "onTaskClick");
        Wait(0.1f);
        string[] titles = Titles();
        // All 13 task rows are listed, and the three claimable ones come first in this order.
        Assert.Equal(13, titles.Length);
        Assert.Equal(new[] { "切柠檬 10 个", "倔强青铜I", "拥有飞刀 2 把" }, titles.Take(3).ToArray());

        // Claiming the top row pays 150 coins and moves the rank row to the top. That row then
        // pays 20 diamonds, and task 9's next step (30 lemons) appears somewhere in the list.
        Tap(Cell, "onClaimClick");
        Wait(2);
        Assert.Equal(150, Data.coin);
        Assert.Equal("倔强青铜I", Text(Cell + "/text_title"));
        Tap(Cell, "onClaimClick");
        Wait(2);
        Assert.Equal(20, Data.diamond);
        Assert.Equal("拥有飞刀 2 把", Text(Cell + "/text_title"));
        Assert.Contains("切柠檬 30 个", Titles());

        Tap(Home + "/PanelTask", "onHomeClick");
        Assert.False(Shown(Home + "/taskRed"));
        NoErrors();
    }

    [Fact]
    public void TaskStepsAreClaimedInOrderThenTheGroupGoesLast()
    {
        CloseSignin();
        // A count of 1000 reaches every step of task 9 at once, so the seven steps from 10 to 1000
        // should be claimed one at a time from the top.
        Data.refreshTask(9, 1000);
        Tap(Home, "onTaskClick");
        Wait(0.1f);
        int paid = 0;
        foreach (int count in new[] { 10, 30, 60, 100, 200, 500, 1000 })
        {
            Assert.Equal("切柠檬 " + count + " 个", Text(Cell + "/text_title"));
            int reward = int.Parse(Text(Cell + "/text_reward"));
            // Each step must pay strictly more than the one before. The seven rewards add up to
            // the 1365 coins checked after the loop.
            Assert.True(reward > paid);
            paid = reward;
            int coin = Data.coin;
            Tap(Cell, "onClaimClick");
            Wait(2);
            Assert.Equal(coin + reward, Data.coin);
        }
        Assert.Equal(1365, Data.coin);
        // Once finished, the group drops to the last row (index 12 of 13) and its button is
        // disabled.
        Assert.Equal("切柠檬 1000 个", Titles()[12]);
        Transform last = GameObject.Find(Home + "/PanelTask/sc/content").transform.GetChild(12);
        Assert.False(last.Find("img_btn").GetComponent<UnityEngine.UI.Button>().enabled);
        Tap(Home + "/PanelTask", "onHomeClick");
        Assert.False(Shown(Home + "/taskRed"));
        NoErrors();
    }

    [Fact]
    public void SettingsTurnMusicAndVibrationOffAndOn()
    {
        CloseSignin();
        AudioListener listener = GameObject.Find("Canvas").GetComponent<AudioListener>();
        // The local function reads the AudioSource components again on every call, so sources
        // added by a tap are included.
        AudioSource[] sources() => AudioSourceManager.getInstance().GetComponents<AudioSource>();
        Tap(Home, "onSettingClick");
        Assert.True(Shown("Canvas/PanelSetting/music_show"));

        // The first music tap disables the listener, mutes every source and stores 1 under
        // "music". The second tap undoes all of that and stores 0, and bgm1 is expected to be
        // playing again.
        Tap("Canvas/PanelSetting", "onMusicClick");
        Assert.False(listener.enabled);
        Assert.All(sources(), s => Assert.True(s.mute));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.True(Shown("Canvas/PanelSetting/music_hide"));
        Tap("Canvas/PanelSetting", "onMusicClick");
        Assert.True(listener.enabled);
        Assert.All(sources(), s => Assert.False(s.mute));
        Assert.True(AudioSourceManager.getInstance().AudioIsTrue("bgm1"));
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.True(Shown("Canvas/PanelSetting/music_show"));

        // Vibration works the same way: 1 in both Data.shock and the "shock" pref means off, and
        // the second tap stores 0.
        Tap("Canvas/PanelSetting", "onShockClick");
        Assert.Equal(1, Data.shock);
        Assert.Equal(1, PlayerPrefs.GetInt("shock"));
        Assert.True(Shown("Canvas/PanelSetting/shock_hide"));
        Tap("Canvas/PanelSetting", "onShockClick");
        Assert.Equal(0, PlayerPrefs.GetInt("shock"));
        Assert.True(Shown("Canvas/PanelSetting/shock_show"));

        Tap("Canvas/PanelSetting", "onConfirmClick");
        Assert.False(Shown("Canvas/PanelSetting"));
        NoErrors();
    }

    [Fact]
    public void IdleCoinsGrowOnTheButtonUpTo480AndFlyIn()
    {
        CloseSignin();
        Assert.False(Shown(Home + "/text_rewardCoin"));
        // After 59.1 s the button shows 20 idle coins. Setting the sum to 470 and waiting another
        // minute would give 490, but the label stops at 480.
        Wait(59.1f);
        Assert.Equal("20", Text(Home + "/text_rewardCoin"));
        Data.sumCoin = 470;
        Wait(60);
        Assert.Equal("480", Text(Home + "/text_rewardCoin"));

        // Claiming hides the label. After the 2 s fly-in the whole 480 is in Data.coin and on the
        // coin label.
        Tap(Home, "onRewardClick");
        Assert.False(Shown(Home + "/text_rewardCoin"));
        Wait(2);
        Assert.Equal(480, Data.coin);
        Assert.Equal("480", Text("Canvas/PanelCoin/text_coin"));
        NoErrors();
    }

    [Fact]
    public void DebugBuildOpensOfflinePanelAfterSigninAndClaimThreeGivesThree()
    {
        // The static game type has to be debug before Scene.Build so the rebuilt scene uses it.
        // The finally block restores release because the field outlives the test.
        GlobalConst.gameType = GameType.debug;
        try
        {
            Scene.Build();
            CloseSignin();
            Wait(0.5f);
            // In a debug build, PanelThree shows within 0.5 s of the sign-in panel closing.
            // claimThree gives exactly 3 and closes the panel.
            Assert.True(Shown(Home + "/PanelThree"));
            Tap(Home, "claimThree");
            Assert.Equal(3, Data.threeCount);
            Assert.False(Shown(Home + "/PanelThree"));
            NoErrors();
        }
        finally { GlobalConst.gameType = GameType.release; }
    }

    [Fact]
    public void NoAdTipThenVideoOpensACountDownUntilItEnds()
    {
        CloseSignin();
        Tap(Home, "OnNoADClick");
        Assert.True(Shown(Home + "/adTip"));
        // Closing the tip starts the window. The gray button replaces noAdBtn, and the count-down
        // reads 900 s, allowing 2 s for the waits already taken.
        Tap(Home, "closeADTip");
        Wait(1.5f);
        Assert.False(Shown(Home + "/adTip"));
        Assert.True(Shown(Home + "/noAdGrayBtn"));
        Assert.False(Shown(Home + "/noAdBtn"));
        Assert.InRange(CountDown(), 15 * 60 - 2, 15 * 60);

        // Moving the target time back 900 s ends the window. Within a second the normal button is
        // back and the count-down text is empty.
        Data.interADTargetTime -= 15 * 60;
        Wait(1);
        Assert.True(Shown(Home + "/noAdBtn"));
        Assert.False(Shown(Home + "/noAdGrayBtn"));
        Assert.Equal("", Text(Home + "/noAdTimeText"));
        NoErrors();
    }

    [Theory]
    [InlineData(20, 1, 20)]
    [InlineData(10, 2, 20)]
    [InlineData(20, 2, 30)]
    public void NoAdWindowAddsUpToThirtyMinutes(int minutes, int ads, int expected)
    {
        // The window length is a static value, so the finally block sets it back to 15. Worked
        // cases: 20 min once gives 20, 10 min twice gives 20, and 20 min twice would be 40 but is
        // capped at 30.
        SDK.noADTimeMinutes = minutes;
        try
        {
            CloseSignin();
            Tap(Home, "OnNoADClick");
            Tap(Home, "closeADTip");
            Wait(1);
            // The first ad goes through the tip, so the loop starting at 1 adds ads − 1 more taps.
            // The range allows 3 s because the two waits add up to 2 s.
            for (int i = 1; i < ads; i++) Tap(Home, "OnNoADClick");
            Wait(1);
            Assert.InRange(CountDown(), expected * 60 - 3, expected * 60);
            NoErrors();
        }
        finally { SDK.noADTimeMinutes = 15; }
    }

    [Fact]
    public void HomeShowsTheRankOfTheLevelsPassed()
    {
        CloseSignin();
        Assert.Equal("初学乍练", Text(Home + "/rankDesc"));
        for (int i = 0; i < 4; i++) Data.getNextLevelData();
        Wait(1);
        Assert.Equal("倔强青铜I", Text(Home + "/rankDesc"));
        Assert.True(Shown(Home + "/item/starGroup1/star1"));
        Assert.False(Shown(Home + "/item/starGroup1/star2"));
        Assert.Equal("I", Text(Home + "/item/starGroup1/grade"));
        NoErrors();
    }

    [Theory]
    [InlineData(0, "初学乍练", 0, 0)]
    [InlineData(12, "倔强青铜I", 1, 3)]
    [InlineData(36, "倔强青铜III", 1, 3)]
    [InlineData(40, "秩序白银I", 2, 1)]
    [InlineData(84, "秩序白银III", 2, 4)]
    [InlineData(88, "荣耀黄金I", 2, 1)]
    [InlineData(152, "尊贵铂金I", 3, 1)]
    [InlineData(252, "永恒钻石I", 4, 1)]
    [InlineData(352, "至尊星耀I", 4, 1)]
    [InlineData(356, "至尊星耀I", 4, 2)]
    [InlineData(452, "水果王者", 5, 0)]
    public void RankTiers(int passed, string name, int group, int stars)
    {
        CloseSignin();
        // curLevel is the level being played, so passing n levels means curLevel = n + 1.
        Data.curLevel = passed + 1;
        Data.refreshTask(12, 0);
        Wait(1);
        Assert.Equal(name, Text(Home + "/rankDesc"));
        // Exactly one star group should show, the one for the tier, and none at all when group is
        // 0. Inside that group, stars run in steps of four levels: 352 shows 1 star and 356 shows
        // 2.
        for (int g = 1; g <= 5; g++)
            Assert.Equal(g == group, Shown(Home + "/item/starGroup" + g));
        // The group > 0 test skips the star check for the first tier, which has no group.
        for (int s = 1; group > 0 && s <= 5; s++)
            Assert.Equal(s <= stars, Shown(Home + "/item/starGroup" + group + "/star" + s));
        NoErrors();
    }

    [Fact]
    public void DebugTuningButtonsStepTheirTimingsAndTheLevelCounterWraps()
    {
        GlobalConst.gameType = GameType.debug;
        try
        {
            Scene.Build();
            CloseSignin();
            // d holds the current Data so that each lambda reads the live field after a tap.
            UserDataMgr d = Data;
            // Each row gives the add/reduce method suffix, the label that shows the value, the
            // step one tap applies, and a getter for the field.
            var buttons = new (string name, string text, float step, Func<float> value)[]
            {
                ("t1", "text_t1", 0.1f, () => d.timer1), ("t2", "text_t2", 0.1f, () => d.timer2),
                ("t3", "text_t3", 0.1f, () => d.timer3), ("t4", "text_t4", 0.1f, () => d.timer4),
                ("t5", "text_t5", 0.1f, () => d.timer5), ("t6", "text_t6", 0.1f, () => d.timer6),
                ("DOD", "text_DOD", 0.01f, () => d.timer9), ("Scale", "text_Scale", 0.1f, () => d.scaleNum),
                ("ScaleTime", "text_ScaleTime", 0.1f, () => d.timer7),
            };
            foreach (var b in buttons)
            {
                float before = b.value();
                Tap(Home, "add" + b.name);
                // One add and then two reduces should go from x to x + step and then to x − step,
                // checked to 4 decimals. The label must match the value's default ToString.
                Assert.Equal(before + b.step, b.value(), 4);
                Assert.Equal(b.value() + "", Text(Home + "/" + b.text));
                Tap(Home, "reduce" + b.name);
                Tap(Home, "reduce" + b.name);
                Assert.Equal(before - b.step, b.value(), 4);
                Assert.Equal(b.value() + "", Text(Home + "/" + b.text));
            }

            // The level counter starts at "0". onLvclick sets it to 9, writes 9 into element 1 of
            // every row of d.list and advances curLevel by one.
            Assert.Equal("0", Text(Home + "/text_lvC"));
            int level = d.curLevel;
            Tap(Home, "onLvclick");
            Assert.Equal("9", Text(Home + "/text_lvC"));
            Assert.All(d.list, row => Assert.Equal(9, row[1]));
            Assert.Equal(level + 1, d.curLevel);
            // onLvAdd goes from 9 to 0. Eight more taps then reach 8, and one more wraps to 0, so
            // adding never shows 9.
            Tap(Home, "onLvAdd");
            Assert.Equal("0", Text(Home + "/text_lvC"));
            Assert.All(d.list, row => Assert.Equal(0, row[1]));
            for (int i = 0; i < 8; i++) Tap(Home, "onLvAdd");
            Assert.Equal("8", Text(Home + "/text_lvC"));
            Tap(Home, "onLvAdd");
            Assert.Equal("0", Text(Home + "/text_lvC"));
            NoErrors();
        }
        finally { GlobalConst.gameType = GameType.release; }
    }
}
