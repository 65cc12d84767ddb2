// After a level: the result panel (win, loss, rank tip, special juices) and the lucky wheel.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests : GameTest
{
    const string Result = "Canvas/LayerPlay/PanelResult";
    const string Wheel = Result + "/lucky";
    /// <summary>
    /// Ordered by wheel slot 0 to 5, matching the index derived from the roll.
    /// </summary>
    static readonly string[] Prizes = { "金币x100", "钻石x20", "金币x200", "钻石x50", "金币x500", "飞刀x1" };

    static LayerPlay Play => LayerPlay.getInstance();
    /// <summary>
    /// Parses the coin label, so it throws if the label is not a plain integer.
    /// </summary>
    static int Coins => int.Parse(Text("Canvas/PanelCoin/text_coin"));

    /// <summary>Plays the level as a player: throws whenever a fruit is at the bottom of the circle.</summary>
    static void WinByTaps()
    {
        // Tries for at most 7200 frames (120 s at 60 per second). It taps whenever an active fruit
        // is below the rotator's centre and within 20 units of it horizontally.
        for (int frame = 0; frame < 60 * 120 && !Shown(Result); frame++)
        {
            GameObject group = GameObject.Find("Canvas/LayerPlay/playNode/fruitGroup");
            // Between groups there may be no fruitGroup, so the ?. leaves rotator null and that
            // frame taps nothing.
            Transform rotator = group?.transform.Find("rotator");
            if (rotator != null && rotator.Cast<Transform>().Any(slot => slot.childCount > 0 && slot.GetChild(0).gameObject.activeSelf
                && slot.GetChild(0).position.y < rotator.position.y && Math.Abs(slot.GetChild(0).position.x - rotator.position.x) < 20))
                Tap("Canvas/LayerPlay", "onScreenClick");
            Wait(1 / 60f);
        }
        // Result type 3 is the win layout.
        Assert.Equal(3, GameObject.Find(Result).GetComponent<PanelResult>().resulttype);
    }

    /// <summary>What CupDragon does after the level's last group.</summary>
    static void Win(int coins)
    {
        // Sets the coins to show and opens the panel as a win (type 3) without playing the level.
        Play.subCoin = coins;
        Play.panelResult.gameObject.SetActive(true);
        Play.panelResult.GetComponent<PanelResult>().init(3);
    }

    static void PassRankTip()
    {
        // Tapping showReward moves past the rank tip when it is up, so the caller can read the win
        // panel.
        if (Shown(Result + "/rankTip")) Tap(Result, "showReward");
    }

    [Theory]
    [InlineData("onCoinClick", 1)]
    [InlineData("onDoubleCoinClick", 2)]
    public void WinPaysTheShownCoinsOnceThenStartsTheNextLevel(string button, int times)
    {
        StartLevel();
        WinByTaps();
        int sub = Play.subCoin;
        Assert.True(sub > 0);
        Assert.Equal(2, Data.curLevel);
        Assert.Equal("" + sub, Text(Result + "/type3/text_coin2"));
        // The win panel shows the coins and twice the coins.
        Assert.Equal("" + sub * 2, Text(Result + "/type3/text_coin2x2"));

        // After the chosen button, both buttons are tapped again. The final total of sub × times
        // shows those extra taps pay nothing.
        Tap(Result, button);
        Tap(Result, "onCoinClick");
        Tap(Result, "onDoubleCoinClick");
        // The panel is still up at 1.4 s and gone by 1.6 s. The next level is running a second
        // later.
        Wait(1.4f);
        Assert.True(Shown(Result));
        Wait(0.2f);
        Assert.False(Shown(Result));
        Wait(1);
        Assert.Equal("第2关", Text("Canvas/LayerPlay/text_level"));
        Assert.True(Shown("Canvas/LayerPlay/playNode/fruitGroup"));
        Assert.Equal(sub * times, Coins);
        NoErrors();
    }

    [Fact]
    public void JuiceSlotsShowTheSetsJuicesAndMarkTheOneJustWon()
    {
        StartLevel();
        // After the nth win in a row, juice slots 1 to n show their cupSprList sprites. Only slot
        // n, the one just won, has its mask scaled above 1.05.
        for (int won = 1; won <= 4; won++)
        {
            WinByTaps();
            PassRankTip();
            Assert.True(AudioSourceManager.getInstance().AudioIsTrue("ev_new_coctail_tile"));
            Wait(0.15f);
            for (int i = 1; i <= 4; i++)
            {
                string slot = Result + "/type3/juiceNode/juice" + i;
                Assert.Equal(i <= won, Shown(slot + "/mask/juice"));
                if (i <= won) Assert.Contains("[cupSprList" + i + "]", Commands.Show(slot));
                if (i <= won) Assert.Equal(i == won, GameObject.Find(slot + "/mask").transform.localScale.x > 1.05f);
            }
            Tap(Result, "onCoinClick");
            Wait(2);
        }
        NoErrors();
    }

    [Fact]
    public void RankTipOpensAtTheFirstRankStepAndGoesOnToTheCoins()
    {
        StartLevel();
        for (int level = 1; level <= 4; level++)
        {
            // Wins at levels 1 to 4 with 50 coins each. The rank tip opens only on the fourth, so
            // that one is not collected.
            Win(50);
            Assert.Equal(level == 4, Shown(Result + "/rankTip"));
            if (level < 4) Tap(Result, "onCoinClick");
            Wait(2);
        }
        Assert.Equal("恭喜达成倔强青铜I", Text(Result + "/rankTip/desc"));
        // While the tip is up the coin panel stays hidden. showReward closes the tip and shows the
        // 50 coins.
        Assert.False(Shown(Result + "/type3"));
        Tap(Result, "showReward");
        Assert.False(Shown(Result + "/rankTip"));
        Assert.Equal("50", Text(Result + "/type3/text_coin2"));
        NoErrors();
    }

    /// <summary>Spins (tapping start) and returns the wheel's angle where it stopped.</summary>
    static float Spin()
    {
        Tap(Wheel, "onStartClick");
        float angle = 0;
        // Watches for at most 600 frames (10 s). It returns the last wheel angle read before the
        // reward card appeared.
        for (int frame = 0; frame < 60 * 10 && !Shown(Result + "/reward"); frame++)
        {
            angle = GameObject.Find(Wheel + "/wheel").transform.localEulerAngles.z;
            Wait(1 / 60f);
        }
        return angle;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EveryFourthLevelCollectingClearsTheJuicesAndOpensTheWheel(bool skip)
    {
        StartLevel();
        for (int won = 1; won <= 4; won++)
        {
            WinByTaps();
            PassRankTip();
            if (won < 4) Tap(Result, "onCoinClick");
            Wait(2);
        }
        // Four wins fill the juice slots with 1 to 4. Collecting the fourth clears them to zeros,
        // opens the wheel and still pays the level's coins.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Data.elseJuiceList);
        int coins = Coins;
        Tap(Result, "onCoinClick");
        Assert.Equal(new int[4], Data.elseJuiceList);
        Assert.True(Shown(Wheel));
        Wait(2);
        Assert.Equal(coins + Play.subCoin, Coins);

        for (int claim = 1; claim <= 3; claim++)
        {
            if (skip && claim == 3)
            {
                Tap(Wheel, "loadNext");
                break;
            }
            // The ad counter at index 3 stays the same for the first spin and rises by one for
            // each later spin.
            int ads = Data.taskCountList2[3];
            Spin();
            Assert.Equal(claim == 1 ? ads : ads + 1, Data.taskCountList2[3]);
            string card = Text(Result + "/reward/text_count");
            int coin = Data.coin, diamond = Data.diamond;
            Tap(Result + "/reward", "onClaimClick");
            Tap(Result + "/reward", "onClaimClick");
            Wait(2);
            // For a card like "金币x100", Substring(3) drops the two-character prize name and the
            // 'x', leaving 100.
            if (card.StartsWith("金币")) Assert.Equal(coin + int.Parse(card.Substring(3)), Data.coin);
            if (card.StartsWith("钻石")) Assert.Equal(diamond + int.Parse(card.Substring(3)), Data.diamond);
            Assert.False(Shown(Result + "/reward"));
            // The skip button is there after the first and second claims and gone after the third.
            // The level after 4 then starts.
            Assert.Equal(claim < 3, Shown(Wheel + "/btn_skip"));
        }
        Assert.False(Shown(Result));
        Assert.Equal("第5关", Text("Canvas/LayerPlay/text_level"));
        Assert.True(Shown("Canvas/LayerPlay/playNode/fruitGroup"));
        NoErrors();
    }

    [Theory]
    [InlineData("onCoinClick")]
    [InlineData("onReplayClick")]
    [InlineData("onCloseClick")]
    public void LossPaysOrReplaysOrGoesHome(string button)
    {
        StartLevel();
        // A loss with 77 coins: collect pays 77 and goes home, replay restarts the level with a
        // new fruitGroup, and close goes home with nothing. The level stays 1 in every case.
        Play.subCoin = 77;
        Play.panelResult.gameObject.SetActive(true);
        Play.panelResult.GetComponent<PanelResult>().init(1);
        Assert.Equal("77", Text(Result + "/type1/text_coin1"));
        Tap(Result, button);
        Wait(2);
        Assert.False(Shown(Result));
        Assert.Equal(button == "onCoinClick" ? 77 : 0, Coins);
        Assert.Equal(button == "onReplayClick", Play.playNode.Find("fruitGroup") != null);
        Assert.Equal(button == "onReplayClick", Shown("Canvas/LayerPlay"));
        Assert.Equal(button != "onReplayClick", Shown("Canvas/LayerHome"));
        Assert.Equal(1, Data.curLevel);
        NoErrors();
    }

    [Theory]
    [InlineData(3, 0, null, 0)]
    [InlineData(4, 0, "恭喜达成倔强青铜I", 1)]
    [InlineData(5, 1, null, 1)]
    [InlineData(8, 1, null, 1)]
    [InlineData(16, 1, "恭喜达成倔强青铜II", 4)]
    [InlineData(40, 7, "恭喜达成秩序白银I", 10)]
    public void RankTipShowsOnlyWhenProgressCrossesIntoANewGrade(int level, int showed, string tip, int showedAfter)
    {
        StartLevel();
        // The tip shows only when curLevel enters a new grade. The count then becomes curLevel /
        // 4: level 4 gives 1, 16 gives 4 and 40 gives 10. At levels 5 and 8 the count stays 1.
        Data.curLevel = level;
        Data.showedCount = showed;
        Win(10);
        Assert.Equal(tip != null, Shown(Result + "/rankTip"));
        Assert.Equal(tip == null, Shown(Result + "/type3"));
        if (tip != null) Assert.Equal(tip, Text(Result + "/rankTip/desc"));
        Assert.Equal(showedAfter, Data.showedCount);
        NoErrors();
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(29, false)]
    [InlineData(30, false)]
    [InlineData(54, false)]
    [InlineData(55, false)]
    [InlineData(74, false)]
    [InlineData(75, false)]
    [InlineData(84, false)]
    [InlineData(85, false)]
    [InlineData(94, false)]
    [InlineData(95, false)]
    [InlineData(99, false)]
    [InlineData(99, true)]
    public void WheelPrizeFollowsTheWeightsAndTheWheelStopsOnIt(int roll, bool allOwned)
    {
        StartLevel();
        // Owning all 16 tier-3 knives turns the knife prize into 100 diamonds.
        if (allOwned) for (int i = 0; i < 16; i++) Data.ownedWeaponDic["weapon3_" + i] = 1;
        // At level 8, collecting the win opens the wheel. The knife the sixth cell offers is read
        // before spinning.
        Data.curLevel = 8;
        Win(10);
        Tap(Result, "onCoinClick");
        Wait(0.5f);
        string knife = Commands.Show(Wheel + "/wheel/cell6/weapon");

        // The spin draws its time, then the weighted roll: find a seed whose roll is the case's.
        int seed = 0;
        // Repeats the spin's two draws, a time in [36, 49) and then a roll in [0, 100), until the
        // roll matches. Reseeding with that seed makes the real spin draw the same values.
        for (; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            UnityEngine.Random.Range(36, 49);
            if (UnityEngine.Random.Range(0, 100) == roll) break;
        }
        UnityEngine.Random.InitState(seed);
        float angle = Spin();

        // The bands are 0–29, 30–54, 55–74, 75–84, 85–94 and 95–99, which give weights of 30, 25,
        // 20, 10, 10 and 5 out of 100. The cases test each band's edges.
        int index = roll < 30 ? 0 : roll < 55 ? 1 : roll < 75 ? 2 : roll < 85 ? 3 : roll < 95 ? 4 : 5;
        // The wheel is on slot index when 60 × index + angle ≡ 0 mod 360. The double mod keeps
        // negative angles in range. For example, index 2 with angle 238 gives 358, which is 2°
        // off.
        float off = ((60 * index + angle) % 360 + 360) % 360;
        Assert.True(Math.Min(off, 360 - off) <= 25.01f, "stopped at " + angle + " for slot " + index);
        Assert.Equal(allOwned ? "钻石x100" : Prizes[index], Text(Result + "/reward/text_count"));
        if (index == 5 && !allOwned)
        {
            // Takes the bracketed path, such as "ui/weapon/weapon3_5", and drops its "ui/weapon/"
            // prefix.
            string name = knife.Split('[', ']')[1].Substring("ui/weapon/".Length);
            Assert.Contains("[ui/weapon/" + name + "]", Commands.Show(Result + "/reward/img_weapon"));
            Tap(Result + "/reward", "onClaimClick");
            Assert.Equal(1, Data.ownedWeaponDic[name]);
            Assert.Equal(name, PlayerPrefs.GetString("curWeaponName"));
        }
        NoErrors();
    }

    [Theory]
    [InlineData(3, true, "onCoinClick", false)]
    [InlineData(4, true, "onCoinClick", true)]
    [InlineData(8, true, "onDoubleCoinClick", true)]
    [InlineData(12, true, "onCloseClick", true)]
    [InlineData(5, false, "onCoinClick", false)]
    public void JuicesResetAndTheWheelOpensOnlyAfterWinningEveryFourthLevel(int level, bool win, string button, bool reset)
    {
        StartLevel();
        Data.curLevel = level;
        // Fills all four juice slots. Only a win at a level divisible by 4 (4, 8, 12) should clear
        // them. The wheel opens after that unless the panel was closed.
        for (int i = 0; i < 4; i++) Data.elseJuiceList[i] = i + 1;
        Play.subCoin = 10;
        Play.panelResult.gameObject.SetActive(true);
        Play.panelResult.GetComponent<PanelResult>().init(win ? 3 : 1);
        PassRankTip();
        Tap(Result, button);
        Wait(2);
        Assert.Equal(reset ? new int[4] : new[] { 1, 2, 3, 4 }, Data.elseJuiceList);
        Assert.Equal(reset && button != "onCloseClick", Shown(Wheel));
        NoErrors();
    }
}
