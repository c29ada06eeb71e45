/*
 * Builds the game's whole object tree in code and returns its inactive root, so that activating
 * the root starts every module at once. Each object comes from Child, which adds a RectTransform
 * and the wanted component. Private serialized fields are filled through Set, and buttons get
 * their click handlers through Button. Templates such as popups, flowing texts, the badge and the
 * shop go under a Prefabs object that stays inactive. The static fields keep the last built game,
 * switcher, roulette and lighting so that callers can reach them after Build returns.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene that the game's Unity scene file would hold: modules, sound, popups, the screens
/// Lobby, Load and Roulette, the lamps, the prefabs and the buttons with their clicks.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each Build call overwrites these references, so they always point into the most recently
    /// built scene.
    /// </summary>
    public static MGame_Slots game;
    public static MScreensSwitcher switcher;
    public static MGame_Slots.Roulette roulette;
    public static MLighting lighting;

    /// <summary>
    /// Builds the scene under an inactive root, as Unity's loader does, and returns the root:
    /// activating it starts the game.
    /// </summary>
    public static GameObject Build(string adGameId = "1486550")
    {
        var root = new GameObject("Scene");
        // The root stays inactive until every field is set, because module Awake methods read
        // those fields; MAdController.Awake, for one, passes gameId and testMode to
        // Advertisement.Initialize.
        root.SetActive(false);
        Transform prefabs = Child<Transform>(root.transform, "Prefabs");
        // This parent stays inactive even after the root is activated, so the templates under it
        // never run themselves.
        prefabs.gameObject.SetActive(false);

        game = Child<MGame_Slots>(root.transform, "MGame_Slots");
        MMenu menu = Child<MMenu>(root.transform, "MMenu");
        switcher = Child<MScreensSwitcher>(root.transform, "MScreensSwitcher");
        MAdController ads = Child<MAdController>(root.transform, "MAdController");
        // gameId and testMode are private, so they can only be written by reflection.
        Set(ads, "gameId", adGameId);
        Set(ads, "testMode", true);
        lighting = Child<MLighting>(root.transform, "MLighting");

        SoundManager sound = Child<SoundManager>(root.transform, "SoundManager");
        sound.asMusic = sound.gameObject.AddComponent<AudioSource>();
        // GetFields() returns only public fields, so only public AudioClip fields get a clip.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                // The clip is named after the field minus its first three characters, and the
                // music check expects the name Main_Music. A field name shorter than three
                // characters would make Substring throw.
                f.SetValue(sound, new AudioClip { name = f.Name.Substring(3) });
            }
        }

        PopupSystem popups = Child<PopupSystem>(root.transform, "PopupSystem");
        popups.psCashFlow = Child<ParticleSystem>(popups.transform, "CashFlow");
        popups.prefFlowingText = FlowingTextPrefab(prefabs, "FlowingText");
        popups.prefFlowingTextSpins = FlowingTextPrefab(prefabs, "FlowingTextSpins");
        popups.pref5OfKind = Popup(prefabs, "FiveOfKindPopup", "FIVE OF A KIND!");
        popups.prefBigWin = Popup(prefabs, "BigWinPopup", "BIG WIN!");
        popups.prefScater = Popup(prefabs, "ScatterPopup", "FREE SPINS");
        popups.prefBonus = Popup(prefabs, "BonusPopup", "BONUS");

        Transform canvas = Child<Transform>(root.transform, "Canvas");
        Transform lobby = Child<Transform>(canvas, "Lobby");
        Transform load = Child<Transform>(canvas, "Load");
        Transform screen = Child<Transform>(canvas, "Roulette");
        // The order of this array decides where the menu's Start and Back (offset +1 and -1) move:
        // Start goes from Lobby to Load, and Back from Lobby does nothing because index -1 is out
        // of range.
        switcher.screens = new[] { lobby, load, screen }.Select(t => new MScreensSwitcher.ScreenSet { gameObject = t.gameObject }).ToArray();
        // Back hangs on the canvas rather than inside a screen, so it stays clickable on every
        // screen.
        Button(canvas, "Back", menu.BtnBack_Click);

        // Lobby
        game.screenLobby = lobby.gameObject;
        Transform timer = Child<Transform>(lobby, "BonusTimer");
        // Index 0 is the countdown and index 1 is the Bonus button, whose activeSelf shows whether
        // the bonus can be taken.
        game.goBonus = new[] { timer.gameObject, Button(lobby, "Bonus", game.PickUpBonus).gameObject };
        game.txtBonusLastTime = Text(timer, "BonusTime");
        game.imgBonusBar = Child<Image>(timer, "BonusBar");
        game.tsmBonusInfo = Child<Transform>(lobby, "BonusInfo");
        game.tsmShopMoney = Child<Transform>(lobby, "ShopMoney");
        Button(lobby, "Play", menu.BtnStart_Click);
        Button(lobby, "Shop", game.BtnShop_Click);
        game.scroll = Child<ScrollRect>(lobby, "GameList");
        game.scroll.content = Child<RectTransform>(game.scroll.transform, "Content");
        // These four entries give the list content a childCount of 4, which the listing check
        // divides by.
        for (int i = 0; i < 4; i++)
        {
            Child<Image>(game.scroll.content, "Game " + i);
        }
        Button(lobby, "Up", () => game.Listing(-1));
        Button(lobby, "Down", () => game.Listing(1));
        MLighting_Flashlight_Moving moving = Child<MLighting_Flashlight_Moving>(lobby, "LMovingLight 0");
        EdgeCollider2D path = moving.gameObject.AddComponent<EdgeCollider2D>();
        // The path is a closed 300 by 100 rectangle: its fifth point repeats the first, so the
        // light comes back to where it started.
        path.points = new[] { new Vector2(0, 0), new Vector2(300, 0), new Vector2(300, 100), new Vector2(0, 100), new Vector2(0, 0) };
        Set(moving, "movingPath", path);
        Set(moving, "movingObj", Child<Image>(moving.transform, "Light").transform);
        Set(moving, "moveSpeed", 200f);
        Set(moving, "timeBreak", 0.5f);

        // Load
        game.screenLoad = load.gameObject;
        Text(load, "Loading").text = "Loading...";

        // Roulette
        game.screenRoulete = screen.gameObject;
        // Money exists on both the lobby and the roulette, so both texts get the same value. A
        // lookup by name returns whichever one it finds first.
        game.txtMoneyOut = new[] { Text(lobby, "Money"), Text(screen, "Money") };
        game.txtBetOut = Text(screen, "Bet");
        game.txtTotalBetOut = Text(screen, "TotalBet");
        game.txtLines = Text(screen, "LineCount");
        game.tsmMoneyPlus = Child<Transform>(screen, "MoneyPlus");
        Button(screen, "Bet-", () => game.btnNextBet_Click(-1));
        Button(screen, "Bet+", () => game.btnNextBet_Click(1));
        Button(screen, "Lines", game.IncreaseLines);
        roulette = new MGame_Slots.Roulette
        {
            btnSpin = Button(screen, "Spin", game.StartSpinRoulette),
            wheels = new MGame_Slots.Roulette.Wheel[5],
            spaceBetween = 10,
            firstActiveIndex = 1,
            countActiveCells = 3,
            countCellsInRow = 6,
            speedIncrese = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
            speedDecrese = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
            prefBadge = Child<RectTransform>(prefabs, "Badge"),
            betType = MGame_Slots.Roulette.BetType.BetForAll,
            tz = Child<RectTransform>(screen, "tz"),
            tsmRouletteFX = Child<Transform>(screen, "RouletteFX"),
            tsmFreeSpinsFX = Child<Transform>(screen, "FreeSpinsFX"),
        };
        // The badge template needs an Image so that each badge made from it can show a sprite.
        roulette.prefBadge.gameObject.AddComponent<Image>();
        roulette.tz.sizeDelta = new Vector2(100, 100);
        for (int w = 0; w < roulette.wheels.Length; w++)
        {
            roulette.wheels[w] = new MGame_Slots.Roulette.Wheel { startPosition = Child<RectTransform>(screen, "Wheel " + w) };
            // The wheels are laid out 110 units apart from left to right, for example wheel 0 at x
            // 0 and wheel 4 at x 440.
            roulette.wheels[w].startPosition.anchoredPosition = new Vector2(w * 110, 0);
        }
        Set(game, "roulette", roulette);
        var lamps = new MLighting_Flashlight[12];
        for (int i = 0; i < lamps.Length; i++)
        {
            // The name prefix before the space is the group name that findElementsByName uses to
            // regroup lamps.
            lamps[i] = Child<MLighting_Flashlight_Image>(screen, "LRouletteLight " + i);
        }
        // The group names come from the game, and Program looks groups up by these same names.
        lighting.lightingGroup = new[]
        {
            new MLighting.LightingGroup(game.rouletteLampsGroupName) { elements = lamps },
            new MLighting.LightingGroup(game.LobbyMovingLampsGroupName) { elements = new MLighting_Flashlight[] { moving } },
        };

        // Shop
        Shop shop = Child<Shop>(prefabs, "Shop");
        Transform noInternet = Child<Transform>(shop.transform, "NoInternet");
        Text(noInternet, "NoInternetText").text = "No internet connection";
        Transform offer = Child<Transform>(shop.transform, "AdOffer");
        Text(offer, "AdOfferText").text = "Watch an ad and get 10.000";
        Button(offer, "WatchAd", shop.BtnShowAD_Click);
        Button(shop.transform, "Ok", shop.BtnOk_Click);
        // Index 0 is the offline notice and index 1 is the ad offer, in the order the shop check
        // reads them.
        shop.pnlShow = new[] { noInternet.gameObject, offer.gameObject };
        game.prefShop = shop;
        return root;
    }

    /// <summary>
    /// A new object with a component of type T under the parent (its transform for a Transform).
    /// </summary>
    public static T Child<T>(Transform parent, string name) where T : Component
    {
        // Every object is created with a RectTransform. Calling GetComponent first means that
        // Child<Transform> or Child<RectTransform> returns that transform instead of adding a
        // second one.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Sets a serialized field, private ones too, as Unity's loader does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // GetField on the runtime type does not see private fields declared in a base class. A
        // wrong or missing name makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static Text Text(Transform parent, string name)
    {
        return Child<Text>(parent, name);
    }

    private static Button Button(Transform parent, string name, UnityAction click)
    {
        Button b = Child<Button>(parent, name);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(click);
        return b;
    }

    private static FlowingText FlowingTextPrefab(Transform prefabs, string name)
    {
        FlowingText t = Child<FlowingText>(prefabs, name);
        // FlowingText.Update reads txt every frame, so the template must have its Text set.
        t.txt = t.gameObject.AddComponent<Text>();
        return t;
    }

    private static PulsShow Popup(Transform prefabs, string name, string title)
    {
        PulsShow p = Child<PulsShow>(prefabs, name);
        p.curveUp = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        p.timeShow = 0.5f;
        p.timeStay = 2;
        p.timeHide = 0.5f;
        // The title text is fixed here, while the two value texts are left empty for whoever shows
        // the popup.
        Text(p.transform, name + "Title").text = title;
        p.txtValue = Text(p.transform, name + "Value");
        p.txtValue_2 = Text(p.transform, name + "Value2");
        return p;
    }
}
