/*
 * Exercises the weapon shop layer opened from home: choosing the entry page, paging by toggle and
 * drag, paid spins with coins or diamonds, ad-granted tries, cell selection, and which weapon home
 * and play then show. Tests build state with Own, which tops up the currency and grants weapons
 * directly, then open the shop with Open. Pages 0 and 1 are paid in coin, page 2 in diamonds, and
 * page 3 shows no buy buttons. The page number is the seventh character of a weapon name, and Cell
 * and Own's callers rely on that.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    const string W = "Canvas/LayerWeapon";
    const string Home = "Canvas/LayerHome";

    public WeaponTests()
    {
        // xUnit builds a new instance for every test, so each test here starts after CloseSignin.
        CloseSignin();
    }

    /// <summary>
    /// Read afresh on each use, so it follows the LayerWeapon of the current scene.
    /// </summary>
    static LayerWeapon Shop => Data.layerWeapon.GetComponent<LayerWeapon>();

    /// <summary>
    /// Works for single-digit pages only. For example, "weapon1_10" has '1' at index 6, giving
    /// W/ScrollRect1/content/group2/weapon1_10.
    /// </summary>
    static string Cell(string name) => W + "/ScrollRect1/content/group" + (name[6] - '0' + 1) + "/" + name;

    /// <summary>
    /// Returns the one weapon of the page that is not owned but has tries left. Single throws on
    /// zero or several matches, so this also asserts that exactly one try was granted on that page.
    /// </summary>
    static string Tried(int page) => Enumerable.Range(0, 16).Select(i => "weapon" + page + "_" + i).Single(n => Data.ownedWeaponDic[n] == 0 && Data.tryWeaponDic[n] > 0);

    /// <summary>With the shop open, owns these weapons the way the game grants one by name, paying its price.</summary>
    static void Own(int page, params string[] names)
    {
        Open();
        foreach (string name in names)
        {
            // Page 2's diamond price rises with the page-2 weapons owned (see
            // PagePriceIsShownAndTakenOnce), so it is read each time. The coin pages use the fixed
            // 1500 and 5000.
            if (page == 2) Data.addDiamond(Data.getDiaCost3());
            else Data.addCoin(page == 0 ? 1500 : 5000);
            Data.getWeaponByName(page, name);
        }
        // Leaves the shop closed so callers start again from home.
        Tap(W, "onHomeClick");
    }

    /// <summary>
    /// The end is exclusive, so Names(0, 1, 16) is weapon0_1 to weapon0_15, and from == to gives an
    /// empty array.
    /// </summary>
    static string[] Names(int page, int from, int to) => Enumerable.Range(from, to - from).Select(i => "weapon" + page + "_" + i).ToArray();

    static void Open(string method = "onWeaponClick")
    {
        Tap(Home, method);
        Wait(0.2f);
    }

    [Theory]
    [InlineData("onWeaponClick", 0, 0, false, 0, "金币购买", "1500")]
    [InlineData("OnWeaponTipClick", 1500, 200, false, 0, "金币购买", "1500")]
    [InlineData("OnWeaponTipClick", 0, 200, false, 2, "钻石购买", "200")]
    [InlineData("onWeaponClick", 5000, 200, true, 1, "金币购买", "5000")]
    public void OpenShopShowsCellsAndTheChosenPage(string method, int coin, int diamond, bool ownPage0, int page, string tip, string count)
    {
        // Owning page 0 from weapon0_1 to weapon0_15 fills it, so with 5000 coins the shop opens
        // on page 1. Through the tip entry, page 0 is chosen when coins afford it and page 2 when
        // only diamonds do.
        if (ownPage0) Own(0, Names(0, 1, 16));
        Data.addCoin(coin);
        Data.addDiamond(diamond);
        // The tip panel only shows after this wait (compare
        // RedDotAndFirstTipWhenATierIsAffordable).
        Wait(1.1f);
        if (method == "OnWeaponTipClick") Assert.True(Shown(Home + "/panelWeaponTip"));
        Open(method);

        Assert.False(Shown(Home));
        // 4 pages of 16 cells each.
        Assert.Equal(64, GameObject.Find(W + "/ScrollRect1/content").GetComponentsInChildren<WeaponCell>().Length);
        Assert.True(GameObject.Find(Cell("weapon0_0")).GetComponent<WeaponCell>().owned);
        // Own grants weapons in order, so the last one, weapon0_15, ends up current.
        Assert.Equal(ownPage0 ? "weapon0_15" : "weapon0_0", Data.curWeaponName);
        Assert.True(Shown(Cell(Data.curWeaponName) + "/img_select"));
        Assert.Equal(page, Shop.pageIndex);
        Assert.Equal(tip, Text(W + "/tip"));
        Assert.Equal(count, Text(W + "/count"));
        Assert.True(Shown(W + "/btn1") && Shown(W + "/btn2"));
        NoErrors();
    }

    [Fact]
    public void TogglesAndSwipesChangePageButNotDuringAPurchase()
    {
        Open();
        // toggleN selects page N - 1.
        Commands.Run("toggle " + W + "/toggle2");
        Assert.Equal((1, "5000"), (Shop.pageIndex, Text(W + "/count")));
        Commands.Run("toggle " + W + "/toggle3");
        Assert.Equal((2, "钻石购买", "200"), (Shop.pageIndex, Text(W + "/tip"), Text(W + "/count")));
        Assert.True(Shown(W + "/img_dia") && !Shown(W + "/img_coin"));
        Commands.Run("toggle " + W + "/toggle4");
        Assert.Equal((3, "转盘获得"), (Shop.pageIndex, Text(W + "/tip")));
        Assert.False(Shown(W + "/btn1") || Shown(W + "/btn2"));

        // Each drag of -0.2 moves one page back (3 to 2, then 2 to 1 to 0), and +0.2 moves one
        // forward. The toggle follows the page.
        Commands.Run("drag " + W + "/ScrollRect1 -0.2");
        Assert.Equal((2, "钻石购买"), (Shop.pageIndex, Text(W + "/tip")));
        Commands.Run("drag " + W + "/ScrollRect1 -0.2");
        Commands.Run("drag " + W + "/ScrollRect1 -0.2");
        Assert.Equal((0, "1500"), (Shop.pageIndex, Text(W + "/count")));
        Commands.Run("drag " + W + "/ScrollRect1 0.2");
        Assert.Equal((1, "5000"), (Shop.pageIndex, Text(W + "/count")));
        Assert.True(GameObject.Find(W + "/toggle2").GetComponent<UnityEngine.UI.Toggle>().isOn);

        Data.addCoin(5000);
        Tap(W, "onGoldGetClick");
        Wait(0.5f);
        // Half a second into a paid spin the drag is ignored and page 1 stays shown, even after
        // the spin ends.
        Commands.Run("drag " + W + "/ScrollRect1 0.2");
        Assert.Equal((1, "5000"), (Shop.pageIndex, Text(W + "/count")));
        Wait(2.5f);
        Assert.Equal((15, 1), (Data.count1, Data.ownedCount1));
        Assert.Equal(1, Shop.pageIndex);
        NoErrors();
    }

    [Theory]
    [InlineData(0, 1500, 0, "金币不足")]
    [InlineData(1, 5000, 0, "金币不足")]
    [InlineData(2, 0, 200, "钻石不足")]
    public void BuySpinsThenOwnsOneLockedWeaponOfThePage(int page, int coin, int diamond, string shortTip)
    {
        Open();
        Commands.Run("toggle " + W + "/toggle" + (page + 1));
        // With no money this shows the shortage tip and changes nothing. taskCountList2[0] starts
        // at 1, matching ownedWeaponCount.
        Tap(W, "onGoldGetClick");
        Assert.Equal(shortTip, Text("Canvas/PanelCoin/text_tip"));
        Assert.Equal(("weapon0_0", 1, 1, 0), (Data.curWeaponName, Data.ownedWeaponCount, Data.taskCountList2[0], Data.coin + Data.diamond));
        Assert.True(Shop.canClick);

        // Adding the price plus one leaves exactly 1 coin and 1 diamond after the spin takes its
        // price.
        Data.addCoin(coin + 1);
        Data.addDiamond(diamond + 1);
        Tap(W, "onGoldGetClick");
        Wait(0.25f);
        // During the spin some cell is scaled up, but curWeaponName only changes once the spin
        // lands.
        Assert.Contains(GameObject.Find(W + "/ScrollRect1/content").GetComponentsInChildren<WeaponCell>(), c => c.transform.localScale.x > 1.01f);
        Assert.Equal("weapon0_0", Data.curWeaponName);
        Wait(3);
        string won = Data.curWeaponName;
        Assert.StartsWith("weapon" + page + "_", won);
        Assert.Equal(1, Data.ownedWeaponDic[won]);
        Assert.True(GameObject.Find(Cell(won)).GetComponent<WeaponCell>().owned);
        Assert.True(Shown(Cell(won) + "/img_select") && !Shown(Cell("weapon0_0") + "/img_select"));
        Assert.Equal((1, 1), (Data.coin, Data.diamond));
        // Winning raises both ownedWeaponCount and taskCountList2[0] from 1 to 2.
        Assert.Equal((2, 2), (Data.ownedWeaponCount, Data.taskCountList2[0]));
        Assert.True(Shop.canClick);
        NoErrors();
    }

    [Theory]
    [InlineData("onGoldGetClick")]
    [InlineData("onADGetClick")]
    public void ClosingAndReopeningMidSpinLetsTheSpinFinishOnce(string button)
    {
        // 3000 is two page-0 prices. Only one may be charged: 1500 should remain, with
        // ownedWeaponCount 2.
        Data.addCoin(3000);
        Open();
        Tap(W, button);
        Wait(0.5f);
        Tap(W, "onHomeClick");
        Open();
        Tap(W, button);     // ignored while the spin runs
        Wait(6);
        Assert.True(Shop.canClick);
        if (button == "onGoldGetClick") Assert.Equal((2, 1500), (Data.ownedWeaponCount, Data.coin));
        else Assert.Equal(10, Data.tryWeaponDic[Tried(0)]);
        NoErrors();
    }

    [Fact]
    public void ADestroyedCellNoLongerFollowsTheWeapon()
    {
        Open();
        // Selecting a weapon with one cell destroyed must log no errors.
        Object.Destroy(GameObject.Find(Cell("weapon0_3")));
        Data.setCurWeapon("weapon0_0");
        NoErrors();
    }

    [Fact]
    public void RandomWeaponOfAFullPageChargesNothing()
    {
        Own(0, Names(0, 1, 16));
        Data.addCoin(1500);
        // Page 0 is fully owned, so the coins stay at 1500, weapon0_15 stays current and no
        // empty-name key is added.
        Data.getRandomWeapon(0, 1500);
        Assert.Equal((1500, "weapon0_15", 16), (Data.coin, Data.curWeaponName, Data.ownedWeaponCount));
        Assert.False(Data.ownedWeaponDic.ContainsKey(""));
        NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TryGivesOneLockedWeaponTenTries(bool adReady)
    {
        // When no ad is ready the no-ad tip appears, yet after 3 seconds a try is granted in both
        // cases.
        SDK.rewardedVideoReady = adReady;
        Open();
        Commands.Run("toggle " + W + "/toggle2");
        Tap(W, "onADGetClick");
        Assert.Equal(!adReady, Shown("Canvas/PanelCoin/text_tip") && Text("Canvas/PanelCoin/text_tip") == "暂无广告，请稍后再试！");
        Wait(3);
        string tried = Tried(1);
        Assert.Equal(10, Data.tryWeaponDic[tried]);
        // A try sets only curTryWeaponName. curWeaponName and ownedWeaponCount are unchanged.
        Assert.Equal((tried, "weapon0_0", 1), (Data.curTryWeaponName, Data.curWeaponName, Data.ownedWeaponCount));
        Assert.Equal("试用剩余10次", Text(Cell(tried) + "/text_tryCount"));
        Assert.True(Shown(Cell(tried) + "/img_select") && !Shown(Cell("weapon0_0") + "/img_select"));
        Assert.Contains("[ui/weapon/" + tried + "]", Commands.Show(W + "/titleIcon"));
        Assert.True(Shop.canClick);
        NoErrors();
    }

    [Fact]
    public void SelectOwnedOrTriedCellThenHomeShowsIt()
    {
        Own(0, "weapon0_12");
        Data.getRandomTryWeaponByName("weapon0_1", 10);
        Open();
        Tap(Cell("weapon0_0"), "onClick");
        Assert.Equal(("weapon0_0", ""), (Data.curWeaponName, Data.curTryWeaponName));
        // weapon0_5 is neither owned nor tried, so tapping it changes nothing.
        Tap(Cell("weapon0_5"), "onClick");
        Assert.Equal(("weapon0_0", ""), (Data.curWeaponName, Data.curTryWeaponName));
        Tap(Cell("weapon0_12"), "onClick");
        Assert.True(Shown(Cell("weapon0_12") + "/img_select") && !Shown(Cell("weapon0_0") + "/img_select"));
        Tap(W, "onHomeClick");
        Assert.Contains("[ui/weapon/weapon0_12]", Commands.Show(Home + "/img_weapon1"));

        Open();
        Tap(Cell("weapon0_1"), "onClick");
        // Selecting a tried cell keeps the owned choice weapon0_12 in curWeaponName.
        Assert.Equal(("weapon0_12", "weapon0_1"), (Data.curWeaponName, Data.curTryWeaponName));
        Assert.True(Shown(Cell("weapon0_1") + "/img_select") && !Shown(Cell("weapon0_12") + "/img_select"));
        Tap(W, "onHomeClick");
        Assert.False(Shown(W));
        // An owned weapon shows on img_weapon1, and here the tried weapon0_1 shows on img_weapon2.
        Assert.Contains("[ui/weapon/weapon0_1]", Commands.Show(Home + "/img_weapon2"));
        NoErrors();
    }

    [Theory]
    [InlineData(1500, 0)]
    [InlineData(0, 200)]
    public void RedDotAndFirstTipWhenATierIsAffordable(int coin, int diamond)
    {
        // With no currency, neither the red dot nor the tip is shown after the wait.
        Wait(1.1f);
        Assert.False(Shown(Home + "/weaponRed") || Shown(Home + "/panelWeaponTip"));
        Data.addCoin(coin);
        Data.addDiamond(diamond);
        Wait(1.1f);
        Assert.True(Shown(Home + "/weaponRed") && Shown(Home + "/panelWeaponTip"));
        // Skipping stores "1" under firstWeaponTip. Afterwards the red dot stays, but the tip
        // panel does not come back.
        Tap(Home, "OnWeaponTipSkipClick");
        Assert.Equal("1", PlayerPrefs.GetString("firstWeaponTip"));
        Wait(1.1f);
        Assert.True(Shown(Home + "/weaponRed") && !Shown(Home + "/panelWeaponTip"));
        NoErrors();
    }

    [Theory]
    [InlineData("weapon0_12", "img_weapon1")]
    [InlineData("weapon0_1", "img_weapon2")]
    [InlineData("weapon1_10", "img_weapon1")]
    public void HomeShowsTheWeaponOnTheImageOfItsOwnType(string name, string image)
    {
        // The page digit picks which currency Own tops up, for example weapon1_10 gives page 1.
        Own(name[6] - '0', name);
        Assert.Equal(name, Data.curWeaponName);
        Assert.Contains("[ui/weapon/" + name + "]", Commands.Show(Home + "/" + image));
        Assert.False(Shown(Home + "/" + (image == "img_weapon1" ? "img_weapon2" : "img_weapon1")));
        NoErrors();
    }

    [Theory]
    [InlineData(1, 0, "1500")]
    [InlineData(2, 0, "5000")]
    [InlineData(3, 0, "200")]
    [InlineData(3, 4, "400")]
    [InlineData(3, 8, "600")]
    [InlineData(3, 12, "1000")]
    public void PagePriceIsShownAndTakenOnce(int toggle, int ownedPage2, string price)
    {
        // For ownedPage2 = 0 nothing is owned. The diamond price goes 200, 400, 600, 1000 as 0, 4,
        // 8, 12 page-2 weapons are owned.
        Own(2, Names(2, 0, ownedPage2));
        Data.addCoin(10000);
        Data.addDiamond(2000);
        Open();
        Commands.Run("toggle " + W + "/toggle" + toggle);
        Assert.Equal(price, Text(W + "/count"));
        Tap(W, "onGoldGetClick");
        Wait(3);
        // The shown price is taken once: the balance drops by exactly that amount.
        Assert.Equal(int.Parse(price), toggle == 3 ? 2000 - Data.diamond : 10000 - Data.coin);
        NoErrors();
    }

    [Theory]
    [InlineData(15, 15)]
    [InlineData(2, 10)]
    [InlineData(1, 5)]
    public void SpinIsShorterForTheLastItems(int lockedLeft, int steps)
    {
        Own(0, Names(0, 1, 16 - lockedLeft));
        Data.addCoin(1500);
        Open();
        Tap(W, "onGoldGetClick");
        // Timing assumes steps 0.16 s apart. With 15 locked that is 15 steps: at 14 × 0.16 − 0.1 =
        // 2.14 s count0 is still 15, and by 2.39 s it has dropped to 14.
        Wait((steps - 1) * 0.16f - 0.1f);
        Assert.Equal(lockedLeft, Data.count0);
        Wait(0.25f);
        Assert.Equal(lockedLeft - 1, Data.count0);
        NoErrors();
    }

    [Fact]
    public void ExpiredTryFallsBackToTheOwnedWeapon()
    {
        Own(0, "weapon0_12");
        Open();
        Tap(W, "onADGetClick");
        Wait(3);
        string tried = Data.curTryWeaponName;
        Tap(W, "onHomeClick");
        // Each play-and-return round uses one try and shows the tried weapon on home and as the
        // play knife.
        for (int i = 0; i < 10; i++)
        {
            Assert.Contains("[ui/weapon/" + tried + "]", Commands.Show(Home));
            Tap(Home, "onPlayClick");
            Assert.Contains("[ui/weapon/" + tried + "]", Commands.Show("Canvas/LayerPlay/knife"));
            Tap("Canvas/LayerPlay", "onHomeClick1");
        }
        // After 10 rounds the try is used up, and home, play and the shop fall back to the owned
        // weapon0_12 and clear the try marks.
        Assert.Equal(0, Data.tryWeaponDic[tried]);
        Assert.Contains("[ui/weapon/weapon0_12]", Commands.Show(Home + "/img_weapon1"));
        Assert.DoesNotContain("[ui/weapon/" + tried + "]", Commands.Show(Home));
        Tap(Home, "onPlayClick");
        Assert.Contains("[ui/weapon/weapon0_12]", Commands.Show("Canvas/LayerPlay/knife"));
        Tap("Canvas/LayerPlay", "onHomeClick1");
        Open();
        Assert.Contains("[ui/weapon/weapon0_12]", Commands.Show(W + "/titleIcon"));
        Assert.True(Shown(Cell("weapon0_12") + "/img_select") && !Shown(Cell(tried) + "/img_select"));
        Assert.False(Shown(Cell(tried) + "/text_tryCount"));
        Assert.False(GameObject.Find(Cell(tried)).GetComponent<WeaponCell>().istry);
        NoErrors();
    }
}
