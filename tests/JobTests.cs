/*
 * Plays the game job by job, the way a user does. Each test begins with Game.Start, which ends the
 * previous game, clears saved preferences unless told otherwise, and builds and activates a new
 * scene. Input goes through Player.Click by button name, and time passes through Player.Run and
 * Player.Wait. Results are read from Scene's static fields, from Text objects by name, and from
 * the captured error log. The tests share static state, so they rely on parallel test runs being
 * turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played as a user plays it.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartShowsTheLobbyWithMoneyBannerLampsAndMusic()
    {
        Game.Start();

        Assert.Same(Scene.game.screenLobby, Scene.switcher.currentScreen);
        Assert.False(Scene.game.screenRoulete.activeSelf);
        Assert.Equal("10.000", Game.Text("Money"));
        Assert.Contains("banner \"banner\"", Game.log.ToString());
        Assert.Equal("Main_Music", SoundManager.inst.asMusic.clip.name);
        Assert.True(SoundManager.inst.asMusic.isPlaying);
        Assert.IsType<MLighting_PLightOn>(Game.Program("LMovingLight"));
        // The moving lamp's Image child is the Light object that Scene built and placed on the
        // path.
        Transform light = Scene.game.screenLobby.GetComponentInChildren<MLighting_Flashlight_Moving>().GetComponentsInChildren<Image>()[0].transform;
        Vector3 before = light.localPosition;
        Player.Wait(0.5f);
        Assert.NotEqual(before, light.localPosition);
    }

    [Fact]
    public void TimeBonusCountsDownAndPaysMoreEachTime()
    {
        Game.Start();
        Assert.True(Scene.game.goBonus[1].activeSelf);

        // Bonus adds 5.000 to the starting 10.000, giving 15.000, then hides itself while the
        // timer counts down from just under two hours with the bar near empty.
        Game.Click("Bonus");

        Assert.Equal("15.000", Game.Text("Money"));
        Assert.Contains("+5.000", Game.Texts("FlowingText(Clone)"));
        Assert.False(Scene.game.goBonus[1].activeSelf);
        Assert.Equal("01:59:59", Game.Text("BonusTime"));
        Assert.InRange(Scene.game.imgBonusBar.fillAmount, -0.01f, 0.01f);
        // A flowing text lives for 1.5 s by default, so after 2 s its clone has destroyed itself.
        Player.Wait(2);
        Assert.Empty(Game.Texts("FlowingText(Clone)"));

        // Preferences are kept, and the last withdrawal is moved back two hours so the bonus is
        // available again. The second payout is 10.000, so 15.000 + 10.000 = 25.000.
        Game.Start(false, () => PlayerPrefs.SetString("dtLastWithdrawing", DateTime.Now.AddHours(-2).ToString()));
        Assert.True(Scene.game.goBonus[1].activeSelf);
        Game.Click("Bonus");
        Assert.Equal("25.000", Game.Text("Money"));
        Assert.Contains("+10.000", Game.Texts("FlowingText(Clone)"));
    }

    [Fact]
    public void PlayLoadsTheRouletteWithReelsLinesBetAndIdleLamps()
    {
        Game.Start();
        // Clicking without Run and then playing one frame catches the Load screen before the
        // roulette replaces it.
        Player.Click("Play");
        Application.RunFrame(Player.FrameTime);
        Assert.Same(Scene.game.screenLoad, Scene.switcher.currentScreen);

        Player.Run();

        Assert.Same(Scene.game.screenRoulete, Scene.switcher.currentScreen);
        Assert.Contains("show \"video\"", Game.log.ToString());
        Sprite[] sprites = Resources.LoadAll<Sprite>("MGame_Slots/badge sprites");
        // Every badge on every wheel must show one of the sprites in the badge folder.
        Assert.All(Scene.roulette.wheels, w => Assert.All(w.lstBadges, b => Assert.Contains(b.img.sprite, sprites)));
        Assert.Equal("10", Game.Text("LineCount"));
        Assert.Equal("500", Game.Text("Bet"));
        Assert.IsType<MLighting_PRandom>(Game.Program("LRouletteLight"));
    }

    [Fact]
    public void BetButtonsStepTheBetButNotDuringASpin()
    {
        Game.Play();

        // The bet steps up from 500 to 1.000, then down twice through 500 to 200.
        Game.Click("Bet+");
        Assert.Equal("1.000", Game.Text("Bet"));
        Game.Click("Bet-");
        Game.Click("Bet-");
        Assert.Equal("200", Game.Text("Bet"));

        // Spin is not followed by Run, so the spin is still going when Bet+ is pressed, and the
        // click must leave 200.
        Player.Click("Spin");
        Player.Click("Bet+");
        Assert.Equal("200", Game.Text("Bet"));
    }

    [Fact]
    public void LinesStepAndWrapAndTheTotalBetFollowsTheBetType()
    {
        Game.Play();

        // Lines wraps from 10 to 1. With BetForAll the total equals the bet of 500; with
        // BetPerLine, 2 lines × 500 = 1.000.
        Game.Click("Lines");
        Assert.Equal("1", Game.Text("LineCount"));
        Assert.Equal("500", Game.Text("TotalBet"));

        Scene.roulette.betType = MGame_Slots.Roulette.BetType.BetPerLine;
        Game.Click("Lines");
        Assert.Equal("2", Game.Text("LineCount"));
        Assert.Equal("1.000", Game.Text("TotalBet"));
    }

    [Fact]
    public void SpinTakesTheBetStopsTheReelsAndPaysTheWins()
    {
        Game.Play();
        int won = 0;
        Action<int> win = Scene.roulette.onWinAction;
        // The win callback is wrapped so payouts are added up while the original still pays them.
        Scene.roulette.onWinAction = w => { won += w; win(w); };

        Player.Click("Spin");

        // The bet is taken at once: 10.000 − 500 = 9.500.
        Assert.Equal("9.500", Game.Text("Money"));
        Assert.True(Scene.roulette.isSpin);
        Assert.IsType<MLighting_P2Col_DownUp>(Game.Program("LRouletteLight"));
        Player.Run();
        Assert.All(Scene.roulette.wheels, w => Assert.Equal(MGame_Slots.Roulette.Wheel.WheelState.stop, w.state));
        Assert.Equal(MGame_Slots.GetMoneyFormat(9500 + won), Game.Text("Money"));
        Assert.Equal(0, Scene.roulette.freeSpins);
    }

    [Fact]
    public void SpinWithoutEnoughMoneyOpensTheShop()
    {
        // The game starts with only 40 money.
        Game.Play(() => PlayerPrefs.SetInt("money", 40));

        Game.Click("Spin");

        Assert.Single(UnityEngine.Object.FindObjectsOfType<Shop>());
        Assert.Equal("40", Game.Text("Money"));
        Assert.Equal("50", Game.Text("Bet"));
    }

    [Fact]
    public void ShopShowsItsPanelByReachabilityPaysTheAdAndCloses()
    {
        Game.Start();
        Game.Click("Shop");
        Shop shop = UnityEngine.Object.FindObjectsOfType<Shop>().Single();
        // The check follows the machine's real reachability: the offline notice shows only when
        // offline, and the ad offer only when online.
        bool online = Application.internetReachability != NetworkReachability.NotReachable;
        Assert.Equal(!online, shop.pnlShow[0].activeSelf);
        Assert.Equal(online, shop.pnlShow[1].activeSelf);

        // Offline, WatchAd is hidden, so its handler is called directly and the reward path is
        // still exercised.
        if (!Player.Click("WatchAd"))
        {
            shop.BtnShowAD_Click();
        }
        Player.Run();

        // Advertisement.Show reports Finished once it has a game id, so the reward of 10.000 is
        // paid: 10.000 + 10.000 = 20.000.
        Assert.Equal("20.000", Game.Text("Money"));
        Assert.Contains("+10.000", Game.Texts("FlowingText(Clone)"));
        // Unity's equality makes a destroyed object compare equal to null, so this shows the shop
        // has removed itself.
        Assert.True(shop == null);
        foreach (string close in new[] { "Ok", "Back" })
        {
            Game.Click("Shop");
            Game.Click(close);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Shop>());
        }
    }

    [Fact]
    public void BackStopsTheSpinAndReturnsToTheLobby()
    {
        Game.Play();
        Player.Click("Spin");
        Player.Wait(1);

        Game.Click("Back");

        Assert.Same(Scene.game.screenLobby, Scene.switcher.currentScreen);
        // Splitting on the placement name counts its occurrences: the show when the roulette
        // opened, plus exactly one more.
        Assert.Equal(2, Game.log.ToString().Split("show \"video\"").Length - 1);
        Assert.Equal("Main_Music", SoundManager.inst.asMusic.clip.name);
        // An unchanged badge position one second later shows that Back stopped the reels.
        Vector2 before = Scene.roulette.wheels[0].lstBadges[1].rectTransform.anchoredPosition;
        Player.Wait(1);
        Assert.Equal(before, Scene.roulette.wheels[0].lstBadges[1].rectTransform.anchoredPosition);
    }

    [Fact]
    public void QuitSavesMoneyAndBonusForTheNextStart()
    {
        Game.Start();
        Game.Click("Bonus");

        // Game.Start calls Application.Quit first, so the second game reads what the first one
        // saved on quitting.
        Game.Start(fresh: false);

        Assert.Equal("15.000", Game.Text("Money"));
        Assert.False(Scene.game.goBonus[1].activeSelf);
        Assert.Equal(10000, PlayerPrefs.GetInt("timeBonus"));
        Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
    }

    [Fact]
    public void ListingSetsTheScrollPosition()
    {
        Game.Start();

        Game.Click("Down");

        // The game object is the root's second child, so its sibling index is 1; with 4 list
        // entries, 1 − 1/4 = 0.75.
        float expected = 1 - (float)Scene.game.transform.GetSiblingIndex() / Scene.game.scroll.content.childCount;
        Assert.Equal(expected, Scene.game.scroll.verticalNormalizedPosition);
        Assert.NotEqual(1, expected);
    }

    [Fact]
    public void LampKindsAndTheEditorsContextMenus()
    {
        Game.Start();
        var image = Scene.lighting.lightingGroup[0].elements[0];
        Image img = image.GetComponent<Image>();
        // The roulette screen is switched on by hand so that the lamp's Image fades toward the
        // requested colour.
        Scene.game.screenRoulete.SetActive(true);
        image.SetLight(true);
        Player.Wait(1);
        Assert.Equal(Color.white.r, img.color.r, 2);
        image.SetLight(false);
        Player.Wait(1);
        Assert.Equal(Color.black.r, img.color.r, 2);

        var lamp = new GameObject("LParticles 0");
        ParticleSystem ps = Scene.Child<ParticleSystem>(lamp.transform, "Particles");
        var particles = lamp.AddComponent<MLighting_Flashlight_ParticleSystem>();
        // A light life of 0.5 s starts the particles, and 0.6 s later they have stopped.
        particles.SetLight(0.5f);
        Assert.True(ps.isPlaying);
        Player.Wait(0.6f);
        Assert.False(ps.isPlaying);
        ps.startColor = Color.black;
        Game.Call(particles, "SetStartColor");
        Assert.Equal(Color.white, ps.startColor);

        var moving = Scene.game.screenLobby.GetComponentInChildren<MLighting_Flashlight_Moving>();
        Transform light = moving.GetComponentsInChildren<Image>()[0].transform;
        moving.SetLight(false);
        Vector3 stopped = light.localPosition;
        Player.Wait(0.5f);
        Assert.Equal(stopped, light.localPosition);
        EdgeCollider2D path = moving.GetComponent<EdgeCollider2D>();
        // After the loop command the last point equals the first, and copying out and back in
        // restores all three points.
        path.points = new[] { new Vector2(0, 0), new Vector2(5, 5), new Vector2(9, 9) };
        Game.Call(moving, "DoLoopPath");
        Assert.Equal(path.points[0], path.points[2]);
        Game.Call(moving, "DoCopyToPoints");
        Assert.Equal(path.points, Game.Get<System.Collections.Generic.List<Vector2>>(moving, "point"));
        path.points = new Vector2[0];
        Game.Call(moving, "DoGetFromPoints");
        Assert.Equal(3, path.points.Length);

        // With the groups cleared, regrouping by name prefix finds the moving lamp, the 12
        // roulette lamps and the new particle lamp, in that order.
        Scene.lighting.lightingGroup = new MLighting.LightingGroup[0];
        Game.Call(Scene.lighting, "findElementsByName");
        Assert.Equal(new[] { "LMovingLight", "LRouletteLight", "LParticles" }, Scene.lighting.lightingGroup.Select(g => g.groupName).ToArray());
        Assert.Equal(12, Scene.lighting.lightingGroup[1].elements.Length);
        Assert.Same(particles, Scene.lighting.lightingGroup[2].elements[0]);

        var added = new GameObject("LImage 0").AddComponent<MLighting_Flashlight_Image>();
        // A newly added image lamp starts black and reaches white within one second of
        // SetLight(true).
        Assert.Equal(Color.black, added.GetComponent<Image>().color);
        added.SetLight(true);
        Player.Wait(1);
        Assert.Equal(Color.white.r, added.GetComponent<Image>().color.r, 2);
    }
}
