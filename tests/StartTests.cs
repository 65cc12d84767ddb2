/*
 * Checks a fresh start and a restart. A new game is expected at level 1, owning only weapon0_0,
 * with zero coins and diamonds, and the sign-in panel opens after a delay and can be closed. In
 * the second test the progress made before Scene.Build must read back the same afterwards.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsHomeThenSigninAndClosesIt()
    {
        Assert.Equal(1, Data.curLevel);
        Assert.Equal(1, Data.ownedWeaponDic["weapon0_0"]);
        Assert.Equal("weapon0_0", Data.curWeaponName);
        Assert.Equal("0", Text("Canvas/PanelCoin/text_coin"));
        Assert.Equal("0", Text("Canvas/PanelCoin/text_dia"));
        Assert.Equal("第1关", Text("Canvas/LayerHome/text_level"));
        Assert.Equal("0/4", Text("Canvas/LayerHome/text_juice"));
        Assert.Equal("初学乍练", Text("Canvas/LayerHome/rankDesc"));
        Assert.Contains("[ui/weapon/weapon0_0]", Commands.Show("Canvas/LayerHome/img_weapon1"));
        Assert.False(Shown("Canvas/LayerHome/PanelSignin"));

        // Right after start the sign-in panel is hidden, and half a second later it is shown, so
        // it opens on a delay rather than together with the home layer.
        Wait(0.5f);
        Assert.True(Shown("Canvas/LayerHome/PanelSignin"));
        Assert.True(Data.home.GetComponent<LayerHome>().PanelSignin.GetComponent<PanelSignin>().cellList[0].canClaim);

        Tap("Canvas/LayerHome/PanelSignin", "onCloseClick");
        Assert.False(Shown("Canvas/LayerHome/PanelSignin"));
        Assert.True(Shown("Canvas/LayerHome"));
        NoErrors();
    }

    [Fact]
    public void ARestartKeepsTheSavedProgress()
    {
        Wait(1);
        // Two claim taps, one on the sign-in panel and one on its reward popup. After them the
        // test expects 100 coins and a sign-in day count of 1.
        Tap("Canvas/LayerHome/PanelSignin", "onClaimClick");
        Tap("Canvas/LayerHome/PanelSignin/panel/reward", "onClaimClick");
        Wait(3);
        Data.getNextLevelData();
        Data.getRandomTryWeaponByName("weapon1_3", 10);

        // Scene.Build stands for the restart. The asserts below expect the level, coins and
        // sign-in day to survive it, and the sign-in panel for the day already claimed to stay
        // hidden.
        Scene.Build();
        Wait(1);
        Assert.Equal((100, 2, 1), (Data.coin, Data.curLevel, Data.signinDayCount));
        Assert.Equal("100", Text("Canvas/PanelCoin/text_coin"));
        Assert.Equal("第2关", Text("Canvas/LayerHome/text_level"));
        Assert.False(Shown("Canvas/LayerHome/PanelSignin"));
        // weapon1_3 keeps the 10 tries granted above, and the owned weapon0_0 has 0.
        // ownedWeaponCount stays 1 because a try does not own the weapon.
        Assert.Equal((10, 0), (Data.tryWeaponDic["weapon1_3"], Data.tryWeaponDic["weapon0_0"]));
        Assert.Equal(("weapon1_3", 1), (Data.curTryWeaponName, Data.ownedWeaponCount));
        NoErrors();
    }
}
