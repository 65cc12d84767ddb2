// Play a level through the host's scene: start, throws, cups, lives, "three" and "AddHp", trial weapon.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    const string Result = "Canvas/LayerPlay/PanelResult";
    static LayerPlay Play => LayerPlay.getInstance();
    /// <summary>
    /// Found again on every read because a finished group is replaced by a new fruitGroup object.
    /// </summary>
    static Transform Rotator => GameObject.Find("fruitGroup").transform.Find("rotator");

    /// <summary>The uncut fruit in the bottom slot, or null; also null when that slot would change during the throw.</summary>
    static Fruit BottomFruit(out bool steady)
    {
        Transform r = Rotator;
        // The rotator's z angle decreases as it turns. Comparing the slot at the current angle
        // with the slot at 15° lower tells whether the bottom slot is about to change. If they
        // differ, steady is false.
        int k = LayerPlay.getBottomSlot(r.eulerAngles.z, r.childCount);
        steady = k == LayerPlay.getBottomSlot(r.eulerAngles.z - 15, r.childCount);
        Transform slot = r.GetChild(k);
        // A cut fruit is deactivated, so a slot whose first child is inactive counts as empty.
        return slot.childCount > 0 && slot.GetChild(0).gameObject.activeSelf ? slot.GetChild(0).GetComponent<Fruit>() : null;
    }

    /// <summary>Waits until the bottom slot holds an uncut fruit (hit) or is empty (miss), then taps to throw.</summary>
    static Fruit Throw(bool hit)
    {
        Fruit f = null;
        // Gives up after 600 frames (10 s at 1/60 s) and throws anyway with whatever f was last
        // read.
        for (int i = 0; i < 600; i++)
        {
            f = BottomFruit(out bool steady);
            if (steady && (f != null) == hit) break;
            Wait(1 / 60f);
        }
        Tap("Canvas/LayerPlay", "onScreenClick");
        // The 0.1 s after the tap gives the throw time to play out before the caller checks its
        // effects.
        Wait(0.1f);
        return f;
    }

    /// <summary>
    /// Takes the last tip in hierarchy order, which is the newest one instantiated.
    /// </summary>
    static string LastTip() => GameObject.Find("Canvas/PanelCoin").GetComponentsInChildren<Text>().Last(t => t.name == "text_tip1(Clone)").text;

    static int Hearts() => Play.hearts.Count(h => h.activeSelf);

    [Fact]
    public void StartShowsTheFirstGroupTurning()
    {
        CloseSignin();
        Data.timer1 = 4f;       // the first group's band is 0 or 1: one turn in timer1 s
        Tap("Canvas/LayerHome", "onPlayClick");
        int[] row = Data.list[0];
        // Entries from index 4 on are fruit indices into fruitList. Every icon's sprite must be
        // one of those kinds.
        string[] kinds = row.Skip(4).Select(i => "fruit/" + Data.fruitList[i]).ToArray();
        Image[] icons = Rotator.GetComponentsInChildren<Image>();
        Assert.Equal(Play.fruitCount, icons.Length);
        Assert.All(icons, i => Assert.Contains(i.sprite.name, kinds));
        Assert.Equal(3, Hearts());
        Assert.Equal("第1关", Text("Canvas/LayerPlay/text_level"));
        Assert.False(Shown("Canvas/LayerPlay/hitTip"));
        Wait(1);
        // With one turn every 4 s, one second turns the rotator 90°, so it goes from 0 to 360 − 90
        // = 270.
        Assert.Equal(270f, Rotator.eulerAngles.z, 1);
        NoErrors();
    }

    [Fact]
    public void ThrowCutsFruitIntoJuicerAndTheLossPaysTheTips()
    {
        StartLevel();
        int n = Play.fruitCount;
        Fruit f = Throw(true);
        Assert.False(f.gameObject.activeSelf);
        Assert.Equal("+1", LastTip());
        Assert.Equal(n - 1, Play.fruitCount);
        // taskCountList2 at 5 + indexF counts the cuts of this fruit kind for the tasks.
        Assert.Equal(1, Data.taskCountList2[5 + f.indexF]);
        Assert.Equal(1f / Data.subFruitCount, GameObject.Find("Canvas/LayerPlay/slider_progress").GetComponent<Slider>().value, 4);
        Assert.NotNull(Play.playNode.GetComponentInChildren<CutFruit>());
        Wait(0.6f);
        // After 0.6 s the cut has reached the juicer, so the count is 1 and the juice fill is 1/n.
        Assert.Equal(1, Play.count);
        Assert.Equal(1f / n, Play.img_juice.fillAmount, 4);
        Throw(true);
        // Each hit in a row shows a tip one higher. The 6 coins the loss pays are 1 + 2 + 3.
        Assert.Equal("+2", LastTip());
        Throw(true);
        Assert.Equal("+3", LastTip());

        for (int i = 0; i < 3; i++) Throw(false);
        Tap(Result, "onSkipClick");
        Assert.Equal("6", Text(Result + "/type1/text_coin1"));
        Tap(Result, "onCoinClick");
        Wait(2);
        Assert.Equal(6, Data.coin);
        NoErrors();
    }

    [Fact]
    public void CutGroupsPourCupsAndTheLastOneWins()
    {
        StartLevel();
        for (int g = 1; g <= Data.playCount; g++)
        {
            GameObject group = GameObject.Find("fruitGroup");
            // Throws at most 20 times per group, stopping once the group is empty. A cup should
            // then be out.
            for (int i = 0; i < 20 && Play.fruitCount > 0; i++) Throw(true);
            Wait(0.6f);
            Assert.True(Play.haveCup);
            CupDragon cup = Play.playNode.GetComponentsInChildren<CupDragon>(true).Last();
            bool last = g == Data.playCount;
            // Only the level's last group gives display index 1 and sets the first special-juice
            // slot. That is also the only group that pays 20 diamonds and opens the win panel.
            Assert.Equal(last ? 1 : 0, cup.dragon.armature.GetSlot("defalut").displayIndex);
            Assert.Equal(last ? 1 : 0, Data.elseJuiceList[0]);
            Wait(3.5f);     // the cup pours in 1.6 s, the diamonds fly 1.5 s
            Assert.Equal(last ? 20 : 0, Data.diamond);
            Assert.Equal(last, Shown(Result + "/type3"));
            // A group that is not the last must be replaced by a new fruitGroup object.
            if (!last) Assert.NotSame(group, GameObject.Find("fruitGroup"));
        }
        Assert.Equal(2, Data.curLevel);
        Assert.Equal("" + Play.subCoin, Text(Result + "/type3/text_coin2"));
        NoErrors();
    }

    [Fact]
    public void NoLivesOffersReviveThenLossReplaysOrGoesHome()
    {
        StartLevel();
        Throw(true);
        // Each miss removes one heart: 3 to 2 to 1 to 0.
        for (int i = 2; i >= 0; i--)
        {
            Throw(false);
            Assert.Equal(i, Hearts());
        }
        Assert.True(Shown(Result + "/type2"));
        // Reviving resumes play with 2 hearts, not 3, and the next hit still cuts.
        Tap(Result, "onRevivalClick");
        Assert.False(Shown(Result));
        Assert.Equal(2, Hearts());
        int left = Play.fruitCount;
        Throw(true);
        Assert.Equal(left - 1, Play.fruitCount);

        // Running out of lives a second time skips straight to the loss screen. Replaying puts
        // back level 1, 3 hearts and 0 coins.
        Throw(false);
        Throw(false);
        Tap(Result, "onSkipClick");
        Assert.True(Shown(Result + "/type1"));
        Tap(Result, "onReplayClick");
        Assert.False(Shown(Result));
        Assert.Equal(1, Data.curLevel);
        Assert.Equal(3, Hearts());
        Assert.Equal(0, Play.subCoin);

        // A single hit earns 1 coin, so collecting after the loss pays 1 and goes home.
        Throw(true);
        for (int i = 0; i < 3; i++) Throw(false);
        Tap(Result, "onSkipClick");
        Tap(Result, "onCoinClick");
        Wait(2);
        Assert.True(Shown("Canvas/LayerHome"));
        Assert.False(Shown("Canvas/LayerPlay"));
        Assert.Equal(1, Data.coin);
        NoErrors();
    }

    [Fact]
    public void ThreeCutsThreeFruitAndAddHpGivesALife()
    {
        StartLevel();
        int n = Play.fruitCount;
        Tap("Canvas/LayerPlay", "onThreeClick");      // none owned: the "Three" ad
        Assert.Equal("x1", Text("Canvas/LayerPlay/text_three"));
        // The single "three" cuts three fruit in one throw and pays 6, which is 1 + 2 + 3.
        Throw(true);
        Assert.Equal(n - 3, Play.fruitCount);
        Assert.Equal(6, Play.subCoin);
        Assert.Equal("x0", Text("Canvas/LayerPlay/text_three"));

        Throw(false);
        Assert.Equal(2, Hearts());
        // AddHp restores the life just lost: 3 hearts and a life count of 3.
        Tap("Canvas/LayerPlay", "onAddHpClick");
        Assert.Equal(3, Hearts());
        Assert.Equal(3, Play.lifeCount);

        // With one "three" owned, the tap spends it instead of showing the ad, and the next hit
        // cuts three more (n − 6).
        Data.addThree(1);
        Tap("Canvas/LayerPlay", "onThreeClick");     // one owned: used up
        Assert.Equal(0, Data.threeCount);
        Throw(true);
        Assert.Equal(n - 6, Play.fruitCount);
        NoErrors();
    }

    [Fact]
    public void PlayingWithATrialWeaponUsesOneTry()
    {
        CloseSignin();
        // With one try of weapon1_3, starting a level uses it up and shows that knife. The next
        // start falls back to weapon0_0.
        Data.getRandomTryWeaponByName("weapon1_3", 1);
        Tap("Canvas/LayerHome", "onPlayClick");
        Assert.Equal(0, Data.tryWeaponDic["weapon1_3"]);
        Assert.Contains("[ui/weapon/weapon1_3]", Commands.Show("Canvas/LayerPlay/knife"));
        Tap("Canvas/LayerPlay", "onHomeClick1");
        Tap("Canvas/LayerHome", "onPlayClick");
        Assert.Equal(0, Data.tryWeaponDic["weapon1_3"]);
        Assert.Contains("[ui/weapon/weapon0_0]", Commands.Show("Canvas/LayerPlay/knife"));
        NoErrors();
    }

    [Theory]
    [InlineData(0f, 6, 0)]
    [InlineData(300f, 6, 1)]        // turned 60 degrees clockwise: slot 2 is at the bottom
    [InlineData(-60f, 6, 1)]
    [InlineData(331f, 6, 0)]        // 29 degrees past slot 1, 31 short of slot 2
    [InlineData(329f, 6, 1)]
    [InlineData(40f, 9, 8)]
    public void TheSlotNearestTheBottomIsHit(float angle, int slots, int hit)
    {
        // Slot k is at the bottom when the angle is −360k/slots mod 360. For 6 slots: 300 and −60
        // give slot 1. 331 is 29° from slot 0 and 31° from slot 1, so it gives 0. For 9 slots, 40
        // ≡ −320 gives slot 8.
        Assert.Equal(hit, LayerPlay.getBottomSlot(angle, slots));
    }

    [Theory]
    [InlineData(0, "type2")]        // the first time out of lives: the revive offer
    [InlineData(1, "type1")]        // after an offer: the loss screen
    public void OutOfLivesOpensReviveOfferOrLoss(int offers, string panel)
    {
        StartLevel();
        // The result must stay closed until the third miss. It then opens, blocks clicks, and
        // counts one more life-out in reLiveCount.
        Play.reLiveCount = offers;
        Throw(true);
        Throw(false);
        Throw(false);
        Assert.False(Shown(Result));
        Throw(false);
        Assert.True(Shown(Result + "/" + panel));
        Assert.False(Play.canClick);
        Assert.Equal(offers + 1, Play.reLiveCount);
        NoErrors();
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(4, 3)]
    [InlineData(6, 1)]
    [InlineData(9, 0)]
    public void TheLastCupFillsTheLevelsSpecialJuiceSlot(int level, int slot)
    {
        CloseSignin();
        while (Data.curLevel < level) Data.getNextLevelData();
        Tap("Canvas/LayerHome", "onPlayClick");
        // Stops when every group is played and emptied, or after 300 steps. While a cup is out it
        // waits instead of throwing.
        for (int i = 0; i < 300 && (Play.playCount < Data.playCount || Play.fruitCount > 0); i++)
            if (Play.haveCup) Wait(0.1f); else Throw(true);
        Wait(0.6f);
        int[] expected = new int[4];
        // Only the level's slot holds its own number. For example, level 4 gives { 0, 0, 0, 4 }
        // and level 6 gives { 0, 2, 0, 0 }. The last cup shows display index slot + 1.
        expected[slot] = slot + 1;
        Assert.Equal(expected, Data.elseJuiceList);
        Assert.Equal(slot + 1, Play.playNode.GetComponentsInChildren<CupDragon>(true).Last().dragon.armature.GetSlot("defalut").displayIndex);
        NoErrors();
    }
}
