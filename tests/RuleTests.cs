/*
 * Tests the slot game's rules by driving its scene through the Game, Scene and Player helpers. Win
 * sets the three visible rows of the five wheels to chosen badges and filler badges, then bets and
 * calls CalculateWin, summing every payout reported through onWinAction. Steps builds four Lamp
 * lamps in a lighting group, runs one program on them and groups each recorded LightOn by its time
 * into the lamps lit per step. Most tests start with Game.Play or Game.Start and then check
 * visible texts, log lines or scene state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Roulette = MGame_Slots.Roulette;

/// <summary>
/// The rules the jobs rest on: wins, odds, bets, money, lighting, popups, ads and modules.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Filler badges picked by (2 * wheel + 3 * row) % 7; for the middle row, wheels 0 to 4 give
    /// indices 3, 5, 0, 2, 4, so simple_4, good_2, simple_1, simple_3, good_1.
    /// </summary>
    private static readonly string[] plain = { "simple_1", "simple_2", "simple_3", "simple_4", "good_1", "good_2", "good_3" };

    /// <summary>
    /// Puts the badges on the visible cells, [wheel, row] with row 0 the lowest, and calculates the win
    /// of a 500 bet on 10 lines (50 a line); cells not given differ from their neighbours on every line.
    /// </summary>
    private static int Win(params (int wheel, int row, string sprite)[] cells)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("MGame_Slots/badge sprites");
        for (int w = 0; w < 5; w++)
        {
            for (int r = 0; r < 3; r++)
            {
                // FirstOrDefault yields null when no cell is given for this place, so the filler
                // is used; if a place is given twice, the first entry wins.
                string name = cells.Where(c => c.wheel == w && c.row == r).Select(c => c.sprite).FirstOrDefault() ?? plain[(2 * w + 3 * r) % 7];
                // Row r maps to list entry r + 1.
                Roulette.Badge badge = Scene.roulette.wheels[w].lstBadges[1 + r];
                // Single throws if no sprite, or more than one sprite, has this name.
                badge.img.sprite = sprites.Single(s => s.name == name);
                // The badge type is the part of the name before the underscore, so "good_3" gives
                // good; a prefix that names no BadgeType makes Parse throw.
                badge.badgeType = Enum.Parse<Roulette.BadgeType>(name.Split('_')[0]);
            }
        }
        int won = 0;
        // Replaces the current handler, so only this sum sees the wins of this calculation.
        Scene.roulette.onWinAction = w => won += w;
        Scene.roulette.SetBet(500);
        Scene.roulette.CalculateWin();
        return won;
    }

    private static (int, int, string)[] Row(params string[] sprites)
    {
        // Places the sprites on the middle row from wheel 0 onward; with fewer than five, the
        // remaining wheels keep their filler.
        return sprites.Select((s, w) => (w, 1, s)).ToArray();
    }

    [Fact]
    public void WinsOnAFixedReelMatrix()
    {
        Game.Play();

        Assert.Equal(0, Win());
        // Five simple_1 on one line pay 1000, twenty times the 50 line bet.
        Assert.Equal(1000, Win(Row("simple_1", "simple_1", "simple_1", "simple_1", "simple_1")));
        // A five of a kind queues the 5OfKind popup and then BigWin.
        Assert.Equal(new[] { "5OfKind", "BigWin" }, Queued());
        Assert.Equal(250, Win((2, 1, "simple_1"), (3, 1, "simple_1"), (4, 1, "simple_1")));
        Assert.Equal(575, Win(Row("good_3", "good_3", "wild_1", "good_3")));
        // Bonus badges on wheels 2 to 4, in different rows, pay 250 but give no free spins.
        Assert.Equal(250, Win((2, 0, "bonus_1"), (3, 2, "bonus_1"), (4, 1, "bonus_1")));
        Assert.Equal(0, Scene.roulette.freeSpins);

        // Three scatters on wheels 0 to 2 pay nothing and give 7 free spins.
        Assert.Equal(0, Win((0, 0, "scatter_1"), (1, 2, "scatter_1"), (2, 0, "scatter_1")));
        Assert.Equal(7, Scene.roulette.freeSpins);
        // A second identical hit raises the count to 10, not to 14.
        Win((0, 0, "scatter_1"), (1, 2, "scatter_1"), (2, 0, "scatter_1"));
        Assert.Equal(10, Scene.roulette.freeSpins);
    }

    private static string[] Queued()
    {
        // Substring(15) drops the 15 characters of "ask ====> Show_", leaving the popup name; only
        // the last two are kept.
        return Game.log.ToString().Split('\n').Where(l => l.StartsWith("ask ====> Show_")).Select(l => l.Substring(15).Trim()).TakeLast(2).ToArray();
    }

    [Fact]
    public void FreeSpinsRunByThemselvesWithoutTakingMoney()
    {
        Game.Play();
        // Taken before Win replaces the handler, so the game's own handler can still be called
        // from the wrapper.
        Action<int> win = Scene.roulette.onWinAction;
        Win((0, 0, "scatter_1"), (1, 2, "scatter_1"), (2, 0, "scatter_1"));
        int spins = 0, won = 0;
        Scene.roulette.onWinAction = w => { spins++; won += w; win(w); };

        Player.Run();

        Assert.Equal(0, Scene.roulette.freeSpins);
        Assert.True(spins >= 7);
        // Money ends at the starting 10.000 plus all wins, so the free spins took no bet.
        Assert.Equal(MGame_Slots.GetMoneyFormat(10000 + won), Game.Text("Money"));
    }

    [Fact]
    public void EachWheelGivesOnlyItsBadgeTypes()
    {
        Game.Play();
        var all = Enum.GetValues<Roulette.BadgeType>();
        // 3000 draws per wheel, made distinct and sorted in enum order to compare with the
        // expected sets.
        var given = Enumerable.Range(0, 5).Select(w => Enumerable.Range(0, 3000).Select(i => Roulette.Rules.GenerateBadgeTypeForWheel(w)).Distinct().OrderBy(t => t)).ToArray();

        // Bonus comes only on wheel 2 and scatter only on wheels 0 to 2.
        Assert.Equal(all.Except(new[] { Roulette.BadgeType.bonus }), given[0]);
        Assert.Equal(all.Except(new[] { Roulette.BadgeType.bonus }), given[1]);
        Assert.Equal(all, given[2]);
        Assert.Equal(all.Except(new[] { Roulette.BadgeType.scatter }), given[3]);
        Assert.Equal(all.Except(new[] { Roulette.BadgeType.scatter }), given[4]);
    }

    [Fact]
    public void BetsWrapAndSkipWhatTheMoneyDoesNotCover()
    {
        Game.Play();
        // Bet+ steps up through the bet list and wraps from 10.000 back to 50.
        foreach (string bet in new[] { "1.000", "2.000", "5.000", "10.000", "50" })
        {
            Game.Click("Bet+");
            Assert.Equal(bet, Game.Text("Bet"));
        }
        // Bet- from 50 wraps round to the highest bet.
        Game.Click("Bet-");
        Assert.Equal("10.000", Game.Text("Bet"));

        // With 40, less than any bet, the bet stays at 50 and Bet- cannot move it.
        Game.Play(() => PlayerPrefs.SetInt("money", 40));
        Assert.Equal("50", Game.Text("Bet"));
        Game.Click("Bet-");
        Assert.Equal("50", Game.Text("Bet"));

        // With 1500, Bet+ reaches 1.000; after a spin, a Lines click shows one line and a bet of
        // 500.
        Game.Play(() => PlayerPrefs.SetInt("money", 1500));
        Game.Click("Bet+");
        Player.Click("Spin");
        Game.Click("Lines");
        Assert.Equal(("1", "500"), (Game.Text("LineCount"), Game.Text("Bet")));
    }

    [Fact]
    public void MoneyFormatGroupsThousandsWithDots()
    {
        // Values under 1000 get no separator.
        Assert.Equal("0", MGame_Slots.GetMoneyFormat(0));
        Assert.Equal("999", MGame_Slots.GetMoneyFormat(999));
        Assert.Equal("1.000", MGame_Slots.GetMoneyFormat(1000));
        Assert.Equal("1.234.567", MGame_Slots.GetMoneyFormat(1234567));
    }

    /// <summary>
    /// A lamp that notes when it is lit.
    /// </summary>
    private class Lamp : MLighting_Flashlight
    {
        /// <summary>
        /// Static, so it is shared by all lamps; Steps clears it before each run.
        /// </summary>
        public static List<(float time, int index)> lit = new List<(float, int)>();

        protected override void LightOn()
        {
            // Reads the lamp's index from its name, "L 2" giving 2.
            lit.Add((Time.time, int.Parse(name.Split(' ')[1])));
        }
    }

    /// <summary>
    /// Runs a program on four lamps and gives the lamps lit at each step.
    /// </summary>
    private static string[] Steps(Action<MLighting> create, float seconds)
    {
        Game.Start();
        MLighting lighting = Scene.lighting;
        var lamps = Enumerable.Range(0, 4).Select(i => Scene.Child<Lamp>(lighting.transform, "L " + i)).ToArray();
        // Group "Empty" has no lamps, so a program set on it lights nothing.
        lighting.lightingGroup = new[] { new MLighting.LightingGroup("L") { elements = lamps }, new MLighting.LightingGroup("Empty") };
        create(lighting);
        // The run on the empty group is cleared and stopped before group L starts, so only later
        // lamps are returned.
        Lamp.lit.Clear();
        lighting.Program_SetToGroup("Empty", "p");
        Player.Wait(0.5f);
        lighting.Program_Stop("p");
        lighting.Program_SetToGroup("L", "p");
        Player.Wait(seconds);
        // Lamps lit in the same frame share Time.time, so each group is one step, for example
        // "02".
        return Lamp.lit.GroupBy(l => l.time).Select(g => string.Concat(g.Select(l => l.index))).ToArray();
    }

    [Fact]
    public void EachLightingProgramLightsItsSequence()
    {
        Assert.Equal(new[] { "0123" }, Steps(l => l.CreateProgram_LightOn("p"), 1));
        Assert.Equal(new[] { "0", "1", "2", "3", "0", "1" }, Steps(l => l.CreateProgram_2Col_ToCycle("p", 0.1f, 0.2f), 0.55f));
        Assert.Equal(new[] { "0", "1", "2", "3", "0", "1" }, Steps(l => l.CreateProgram_2Col_DownUp("p", 0.1f, 0.2f, MLighting_P2Col_DownUp.Direction.Down), 0.55f));
        // DownUp goes 0 to 3 and back before starting down again.
        Assert.Equal(new[] { "0", "1", "2", "3", "2", "1", "0", "1" }, Steps(l => l.CreateProgram_2Col_DownUp("p", 0.1f, 0.2f, MLighting_P2Col_DownUp.Direction.DownUp), 0.75f));
        Assert.Equal(new[] { "02", "13", "02" }, Steps(l => l.CreateProgram_2Col_StepFlash("p", 0.1f, 0.2f), 0.25f));
        Assert.Equal(new[] { "0123", "0123" }, Steps(l => l.CreateProgram_Pulse_All("p", 0.1f, 0.2f), 0.15f));

        // Random lights one lamp at a time, 0.5 to 1 second apart, so 10 seconds gives 9 to 20
        // steps.
        string[] random = Steps(l => l.CreateProgram_Random("p", new DockStation.MinMax<float>(0.5f, 1), new DockStation.MinMax<float>(2, 4)), 10);
        Assert.InRange(random.Length, 9, 20);
        Assert.All(random, s => Assert.Matches("^[0-3]$", s));
        float[] times = Lamp.lit.Select(l => l.time).ToArray();
        // The gaps come from the Random run; the upper bound of 1.02 is just above the 1 second
        // maximum.
        Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 0.5f, 1.02f));
    }

    [Fact]
    public void UnknownGroupOrProgramIsLoggedAndChangesNothing()
    {
        Game.Play();
        MLighting_Program current = Game.Program("LRouletteLight");

        // An unknown group, an unknown program and a duplicate id must each log a message and
        // leave the running program in place.
        Scene.lighting.Program_SetToGroup("LNothing", "rlp_RND");
        Scene.lighting.Program_SetToGroup("LRouletteLight", "rlp_Nothing");
        Scene.lighting.CreateProgram_LightOn("rlp_RND");

        Assert.Same(current, Game.Program("LRouletteLight"));
        // The log text is matched exactly, spelling included.
        Assert.Contains("Lighting Group with name \"LNothing\" is not exist", Game.log.ToString());
        Assert.Contains("Program with id \"rlp_Nothing\" is not exist", Game.log.ToString());
        Assert.Contains("Program with id \"rlp_RND\" alredy exist", Game.log.ToString());
    }

    [Fact]
    public void PopupsShowOneAfterAnother()
    {
        Game.Start();
        var shown = new List<string>();
        bool done = false;
        PopupSystem.onDone = () => done = true;

        PopupSystem.Show_BigWin(Scene.game.transform, () => shown.Add("big win"));
        // The scatter popup waits behind the big win popup; after 1.1 seconds only the first
        // callback has run.
        PopupSystem.Show_Scater(Scene.game.transform, 7, () => shown.Add("scatter"));
        Player.Wait(1.1f);

        Assert.Equal(new[] { "big win" }, shown);
        Assert.True(PopupSystem.isShowing);
        Player.Wait(3);
        Assert.Equal(new[] { "big win", "scatter" }, shown);
        Assert.Equal("7", Game.Text("ScatterPopupValue"));
        // onDone has not run after both callbacks; it runs once the queue is empty.
        Assert.False(done);
        Player.Run();
        Assert.True(done);
        Assert.False(PopupSystem.isShowing);
    }

    [Fact]
    public void AnAdThatDoesNotFinishPaysNothing()
    {
        // With an empty ad game id the rewarded video fails, so no reward is paid and the shop
        // stays open.
        Game.Start(adGameId: "");
        Game.Click("Shop");

        UnityEngine.Object.FindObjectsOfType<Shop>().Single().BtnShowAD_Click();
        Player.Run();

        Assert.Equal("10.000", Game.Text("Money"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Shop>());
        Assert.Contains("\"rewardedVideo\": Failed", Game.log.ToString());
    }

    [Fact]
    public void AMissingModuleStopsTheGamesLaunch()
    {
        // Destroying the lighting object before launch makes the slots module stop: no screen is
        // shown and every money text stays empty.
        Game.Start(edit: () => UnityEngine.Object.Destroy(Scene.lighting.gameObject));

        Assert.Contains("Module MGame_Slots: Required module \"MLighting\" is not exist!", Game.log.ToString());
        Assert.Null(Scene.switcher.currentScreen);
        Assert.All(Game.Texts("Money"), t => Assert.Equal("", t));
    }
}
