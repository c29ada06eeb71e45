/*
 * Runs a five-reel slot machine: it switches between lobby, loading and reel screens, keeps the
 * balance and bet, pays a growing timed bonus and a rewarded-ad reward, and drives lamp programs
 * for game events. A spin starts in StartSpinRoulette or FreeSpin. Each one starts a SpinWheel
 * coroutine per wheel, with staggered delays. RiseSpeed moves each wheel through its speed states
 * until braking, and SpinWheel then snaps the wheel and calls Roulette.CalculateWin. That call
 * scores only once every wheel has stopped and reports the total through onWinAction to Win.
 * Balance, bonus time and bonus amount are read from PlayerPrefs in OnLoading and written back in
 * OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class MGame_Slots: DockStation.Module {

  /// <summary>
  /// Each state is mapped to a lamp program name in SetLightingState; bigWin and fiveOfKind share
  /// the same program.
  /// </summary>
  private enum RouletteLightingState {
    idle,
    roulette,
    bigWin,
    scater,
    bonus,
    fiveOfKind,
    simpleWin
  }

  //lamps programms paterns
  private const string lblp_MovingLights = "lblp_MovingLights";

  /// <summary>
  /// These names are registered as lamp programs in OnLoading and later selected by name, so each
  /// string must match between the CreateProgram calls and SetLightingState.
  /// </summary>
  private const string rlp_RND = "rlp_RND";
  private const string rlp_2ColToCycle = "rlp_2ColToCycle";
  private const string rlp_2ColDownUp = "rlp_2ColDownUp";
  private const string rlp_2ColDown = "rlp_2ColDown";
  private const string rlp_StepFlash = "rlp_StepFlash";
  private const string rlp_AllBright = "rlp_AllBright";

  public GameObject screenLobby;
  public GameObject screenLoad;
  public GameObject screenRoulete;
  [SerializeField] private Roulette roulette;
  public string rouletteLampsGroupName = "LRouletteLight";
  public string LobbyMovingLampsGroupName = "LMovingLight";
  /// <summary>
  /// Holds the program last applied to the reel lamp group, so BtnBack_Click can stop it; it stays
  /// empty until the first SetLightingState call.
  /// </summary>
  private string rlp_current = string.Empty;

  public Transform tsmMoneyPlus;

  //Scrool Shop
  public ScrollRect scroll;
  public Shop prefShop;
  public Transform tsmShopMoney;
  private Shop shop;

  //money
  private const int REWARD_AD = 10000;
  /// <summary>
  /// Starting balance used when PlayerPrefs has no stored "money" key; REWARD_AD is added once per
  /// completed rewarded ad.
  /// </summary>
  private const int moneyStart = 10000;

  [Header("Все текстовые поля, которые отображают деньги")]
  public Text[] txtMoneyOut;

  [Header("Текстовые поля, которые отображают ставку")]
  public Text txtBetOut;

  [Header("Текстовые поля, которые отображают общую ставку")]
  public Text txtTotalBetOut;

  [Header("Текстовые поля, которые отображают используемые линии")]
  public Text txtLines;

  /// <summary>
  /// Backing field that OnDestroy writes directly to PlayerPrefs; every other write goes through
  /// the money property, so the labels refresh.
  /// </summary>
  private int money_;

  /// <summary>
  /// Ascending bet ladder indexed by curBetIndex; CheckBet relies on index 0 being the smallest
  /// step when it falls back for a balance too low for any bet.
  /// </summary>
  private List<int> lstBets = new List<int>() {
    50,
    100,
    200,
    500,
    1000,
    2000,
    5000,
    10000,
    20000,
    50000,
    100000,
    200000,
    500000,
    1000000,
  };

  /// <summary>
  /// OnLoading sets this to 3, the 500 step, and CheckBet then moves it until the bet fits the
  /// balance.
  /// </summary>
  private int curBetIndex;
  /// <summary>
  /// Amount a paid spin debits: the bet itself for BetForAll, or bet times lines for BetPerLine.
  /// </summary>
  private int totalBet;
  private int bet;
  private int lines;

  [Header("обработка бонусного таймера")]
  private DateTime dtLastWithdrawing;

  /// <summary>
  /// Two hours must pass after dtLastWithdrawing before the time bonus can be collected.
  /// </summary>
  private TimeSpan dtBonusInterval = new TimeSpan(0, 2, 0, 0);

  /// <summary>
  /// timeBonus starts at this step and grows by it after each pickup, so pickups pay 5000, 10000,
  /// 15000 and so on.
  /// </summary>
  private const int timeBonusStep = 5000;
  private int timeBonus;
  public Text txtBonusLastTime;
  public Image imgBonusBar;
  public GameObject[] goBonus;
  public Transform tsmBonusInfo;

  /// <summary>
  /// Static count of completed rewarded ads, sent with the OnRewardSucces analytics event.
  /// </summary>
  private static int AD_BONUS_REQUEST = 0;

  /// <summary>
  /// Update invokes this every frame; BonusTick is subscribed while the bonus countdown runs and
  /// removed once the bonus is ready.
  /// </summary>
  private event Action onUpdate;

  /// <summary>
  /// Declares the modules that requiredModule&lt;T&gt;() must be able to return; Initialization,
  /// LaunchModule and the game code call into all four.
  /// </summary>
  protected override void Awake() {
    base.Awake();

    lstRequiredModuls.Add(typeof(MMenu));
    lstRequiredModuls.Add(typeof(MScreensSwitcher));
    lstRequiredModuls.Add(typeof(MAdController));
    lstRequiredModuls.Add(typeof(MLighting));
  }

  /// <summary>
  /// Hooks the screen-change and menu button events only when base initialization succeeds; rez is
  /// always true, so the result equals the base result.
  /// </summary>
  protected override bool Initialization() {
    bool rez = true;
    bool isBaseInit = base.Initialization();
    if (isBaseInit) {
      requiredModule<MScreensSwitcher>().onScreen_Change += ScreenSwiched;
      requiredModule<MMenu>().onBtnBack_Click += BtnBack_Click;
      requiredModule<MMenu>().onBtnStart_Click += StartRouletteGame;
    }

    isBaseInit &= rez;
    return isBaseInit;
  }

  #region lights
  /// <summary>
  /// Maps the state to a program name, cancels any pending timed return to idle so an older timer
  /// cannot override this state, then applies the program to the reel lamp group.
  /// </summary>
  private void SetLightingState(RouletteLightingState state) {
    switch(state) {
      case RouletteLightingState.idle:
        rlp_current = rlp_RND;
        break;
      case RouletteLightingState.roulette:
        rlp_current = rlp_2ColDown;
        break;
      case RouletteLightingState.bigWin:
        rlp_current = rlp_StepFlash;
        break;
      case RouletteLightingState.scater:
        rlp_current = rlp_2ColToCycle;
        break;
      case RouletteLightingState.bonus:
        rlp_current = rlp_2ColDownUp;
        break;
      case RouletteLightingState.fiveOfKind:
        rlp_current = rlp_StepFlash;
        break;
      case RouletteLightingState.simpleWin:
        rlp_current = rlp_AllBright;
        break;
      default:
        rlp_current = rlp_RND;
        break;
    }
    CancelInvoke("SetLightingState_Idle");
    requiredModule<MLighting>().Program_SetToGroup(rouletteLampsGroupName, rlp_current, true);
  }

  /// <summary>
  /// Timed variant. For example, Win passes simpleWin and 3, so AllBright runs for three seconds
  /// before SetLightingState_Idle restores the random program, unless another SetLightingState call
  /// cancels that timer first.
  /// </summary>
  private void SetLightingState(RouletteLightingState state, float time) {
    SetLightingState(state);
    Invoke("SetLightingState_Idle", time);
  }

  /// <summary>
  /// Target of the string-based Invoke and CancelInvoke calls, so renaming this method silently
  /// breaks them.
  /// </summary>
  private void SetLightingState_Idle() {
    SetLightingState(RouletteLightingState.idle);
  }
  #endregion

  /// <summary>
  /// Turns off the switcher's default start and back handling, so this module's StartRouletteGame
  /// and BtnBack_Click handle those buttons instead.
  /// </summary>
  public override void LaunchModule() {
    requiredModule<MScreensSwitcher>().isDefaultBehavior_OnStart = false;
    requiredModule<MScreensSwitcher>().isDefaultBehavior_OnBack = false;
    requiredModule<MScreensSwitcher>().SetScreen(screenLobby);
    requiredModule<MAdController>().ShowBanner();

    OnLoading();
  }

  /// <summary>
  /// Wires the win callback, starts the bonus countdown, restores saved state and creates every
  /// lamp program; it must run before any SetLightingState call, because the programs it selects by
  /// name are created here.
  /// </summary>
  private void OnLoading() {
    Analytics.CustomEvent("OnGameExit",
           new Dictionary<string, object> {
               { "money", money }
        });

    roulette.onWinAction = Win;

    HideBonusPrice();
    // If the bonus is already due, the first BonusTick calls PrepareBonusPrice, which removes this
    // subscription again.
    onUpdate += BonusTick;
    timeBonus = PlayerPrefs.GetInt("timeBonus", timeBonusStep);
    // A missing or unparsable stored date is treated as one day ago, which is longer than the
    // two-hour interval, so the bonus is ready at once.
    if(!DateTime.TryParse(PlayerPrefs.GetString("dtLastWithdrawing"), out dtLastWithdrawing)) {
      Debug.LogError("Module " + Name + ": Cannot load dtLastWithdrawing", gameObject);
      dtLastWithdrawing = DateTime.Now.AddDays(-1);
    } else {
      Debug.LogWarning("Module " + Name + ": dtLastWithdrawing = " + dtLastWithdrawing, gameObject);
    }

    // Assigning through the property also refreshes every money label.
    money = PlayerPrefs.GetInt("money", moneyStart);
    Analytics.CustomEvent("OnGameExit",
           new Dictionary<string, object> {
               { "money", money }
      });

    curBetIndex = 3;

    // The lobby lamp group gets a steady light-on program, while the reel lamps are set later by
    // SetLightingState.
    requiredModule<MLighting>().CreateProgram_LightOn(lblp_MovingLights);
    requiredModule<MLighting>().CreateProgram_Random(rlp_RND, new DockStation.MinMax<float>(0.5f, 1.0f), new DockStation.MinMax<float>(2.0f, 4.0f));
    requiredModule<MLighting>().CreateProgram_2Col_ToCycle(rlp_2ColToCycle, 0.015f, 0.15f);
    requiredModule<MLighting>().CreateProgram_2Col_DownUp(rlp_2ColDownUp, 0.035f, 0.1f, MLighting_P2Col_DownUp.Direction.DownUp);
    requiredModule<MLighting>().CreateProgram_2Col_DownUp(rlp_2ColDown, 0.075f, 0.2f, MLighting_P2Col_DownUp.Direction.Down);
    requiredModule<MLighting>().CreateProgram_2Col_StepFlash(rlp_StepFlash, 0.5f, 0.5f);
    requiredModule<MLighting>().CreateProgram_Pulse_All(rlp_AllBright, 0.3f, 0.15f);
    requiredModule<MLighting>().Program_SetToGroup(LobbyMovingLampsGroupName, lblp_MovingLights, true);
  }

  /// <summary>
  /// The date is saved with DateTime.ToString and read back with DateTime.TryParse in OnLoading, so
  /// both must agree on format.
  /// </summary>
  private void OnDestroy() {
    PlayerPrefs.SetString("dtLastWithdrawing", dtLastWithdrawing.ToString());
    PlayerPrefs.SetInt("timeBonus", timeBonus);
    PlayerPrefs.SetInt("money", money_);
    PlayerPrefs.Save();

    Analytics.CustomEvent("OnGameExit",
           new Dictionary<string, object> {
               { "money", money }
        });

    Debug.Log("Module " + Name + ": OnDestroy Completed!", gameObject);
  }

  #region Navigation

  /// <summary>
  /// Back first closes an open shop. Otherwise, only on the reel screen, it halts every coroutine
  /// of this module, including wheel spins and LoadingGame. It then stops the current reel lamp
  /// program, shows an interstitial and returns to the lobby.
  /// </summary>
  public void BtnBack_Click() {
    if(shop != null) {
      Destroy(shop.gameObject);
      shop = null;
    } else {
      print("бэк от модуля игры!");
      if(requiredModule<MScreensSwitcher>().currentScreen == screenRoulete) {
        StopAllCoroutines();
        requiredModule<MLighting>().Program_Stop(rlp_current);
        requiredModule<MAdController>().ShowInterstitial(MAdController.ADProvider.UnityAD);
        requiredModule<MScreensSwitcher>().SetScreen(screenLobby);
      }
    }
  }

  /// <summary>
  /// Music stops and cash flow is disabled when the reel screen opens; main music plays when the
  /// lobby opens. Each null check guards an unassigned screen reference.
  /// </summary>
  private void ScreenSwiched(MScreensSwitcher.ScreenSet screen) {
    if(screenRoulete && screen.gameObject == screenRoulete) {//Если экран рулетки установлен
      SoundManager.inst.Music_Stop();
      PopupSystem.SetCashFlow(false);
    }
    if(screenLobby && screen.gameObject == screenLobby) {//Если экран лобби установлен
      SoundManager.inst.Music_Main_Play();
    }
  }

  #endregion Navigation

  #region Roulette

  public void StartRouletteGame() {
    // Started by name; StopAllCoroutines in BtnBack_Click also halts it.
    StartCoroutine("LoadingGame");
  }

  /// <summary>
  /// Shows the load screen for a second and takes the bet from curBetIndex. CheckBet(-1) steps the
  /// bet down until the balance covers it. InitRoulette then sets all lines, which runs CheckBet
  /// again with the real line count. An interstitial and one more second follow before the reel
  /// screen.
  /// </summary>
  private IEnumerator LoadingGame() {
    requiredModule<MScreensSwitcher>().SetScreen(screenLoad);
    yield return new WaitForSeconds(1.0f);
    print("Init!");
    bet = lstBets[curBetIndex];
    CheckBet(-1);
    InitRoulette();
    requiredModule<MAdController>().ShowInterstitial(true);
    yield return new WaitForSeconds(1.0f);
    requiredModule<MScreensSwitcher>().SetScreen(screenRoulete);
  }

  private void Update() {
    if(onUpdate != null) {
      onUpdate();
    }
  }

  #endregion Roulette

  public void Listing(int direction) {
    // Sets the vertical scroll position from this object's sibling index relative to the content's
    // child count; for example, index 2 of 8 gives 0.25 and a position of 0.75.
    float posHorizontal = (float)transform.GetSiblingIndex() / scroll.content.transform.childCount;
    scroll.verticalNormalizedPosition = 1 - posHorizontal;
  }

  #region Shop

  /// <summary>
  /// With no shop open it instantiates one wired to RequestRewardAD and BtnBack_Click, parented
  /// beside the screens so it overlays them. With one open it destroys it and recurses once, so
  /// each call ends with exactly one fresh shop.
  /// </summary>
  public void BtnShop_Click() {
    if(shop == null) {
      shop = Instantiate(prefShop);
      shop.SetActions(RequestRewardAD, BtnBack_Click);
      shop.transform.SetParent(screenLobby.transform.parent, false);
    } else {
      Destroy(shop.gameObject);
      shop = null;
      BtnShop_Click();
    }
  }

  private void RequestRewardAD() {
    // OnRewardSucces runs as the completion callback, so the reward is granted only after the ad
    // reports success.
    requiredModule<MAdController>().ShowInterstitial(OnRewardSucces, MAdController.ADProvider.UnityAD);
  }

  /// <summary>
  /// Когда просмотр закончен и можно выдавать награду
  /// </summary>
  private void OnRewardSucces() {
    //reward
    AD_BONUS_REQUEST++;
    // Credits through the property so the labels update, then floats the gain near the shop money
    // or the in-game money marker, depending on the current screen.
    money += REWARD_AD;
    SoundManager.inst.Bonus_Click();
    
    if(requiredModule<MScreensSwitcher>().currentScreen == screenLobby) {
      PopupSystem.FlowingText(tsmShopMoney, "+" + GetMoneyFormat(REWARD_AD));
    }
    if(requiredModule<MScreensSwitcher>().currentScreen == screenRoulete) {
      PopupSystem.FlowingText(tsmMoneyPlus, "+" + GetMoneyFormat(REWARD_AD));
    }
    // Requires an open shop, as there is when the shop's own action started the ad.
    Destroy(shop.gameObject);
    shop = null;
    Analytics.CustomEvent("OnRewardSucces",
           new Dictionary<string, object> {
               { "Money4AD count", AD_BONUS_REQUEST},
        });
  }

  #endregion Shop

  #region money

  /// <summary>
  /// The setter writes the formatted value to every money label; a PulsSizeUp pulse is added only
  /// when the value changed, so assigning the same value refreshes the text without animating.
  /// </summary>
  private int money {
    get {
      return money_;
    }
    set {
      bool isSameValue = money_ == value;
      money_ = value;

      string strTemp = GetMoneyFormat(money_);
      foreach(var txt in txtMoneyOut) {
        txt.text = strTemp;
        if(!isSameValue) {
          txt.gameObject.AddComponent<PulsSizeUp>();
        }
      }
    }
  }

  /// <summary>
  /// Wraps the index at both ends (0 minus 1 gives 13, and 14 gives 0), then CheckBet may keep
  /// stepping in the same direction until the bet fits the balance.
  /// </summary>
  public void NextBet(int direction) {
    curBetIndex += direction;
    if(curBetIndex < 0) {
      curBetIndex = lstBets.Count - 1;
    }
    if(curBetIndex >= lstBets.Count) {
      curBetIndex = 0;
    }
    CheckBet(direction);
  }

  public void btnNextBet_Click(int direction) {
    // Bet changes are refused during a spin, so the bet cannot change between the debit and the
    // payout.
    if(!roulette.isSpin) {
      NextBet(direction);
      SoundManager.inst.Bet_Click();
    } else {
      SoundManager.inst.Simple_Click();
    }
  }

  /// <summary>
  /// If the selected bet exceeds the balance but the balance reaches the smallest bet, it calls
  /// NextBet(direction) repeatedly until a bet fits. For example, with balance 3000 and index 7
  /// (10000), going down passes 5000 and stops at 2000. Below 50 the index is forced to 0, showing
  /// 50 without a pulse or a totalBet label update.
  /// </summary>
  private void CheckBet(int direction) {
    if(lstBets[curBetIndex] > money) {
      if(money < lstBets[0]) {
        curBetIndex = 0;
        bet = lstBets[curBetIndex];
        totalBet = roulette.betType == Roulette.BetType.BetPerLine ? bet * lines : bet;

        txtBetOut.text = GetMoneyFormat(bet);
      } else {
        NextBet(direction);
      }
    } else {
      bet = lstBets[curBetIndex];
      switch(roulette.betType) {
        case Roulette.BetType.BetForAll: {
            totalBet = bet;
            break;
          }
        case Roulette.BetType.BetPerLine: {
            totalBet = bet * lines;
            break;
          }
      }
      txtBetOut.text = GetMoneyFormat(bet);
      // The pulse has a 0.25 second timeBack.
      txtBetOut.gameObject.AddComponent<PulsSizeUp>().timeBack = 0.25f;
      if(txtTotalBetOut) {
        txtTotalBetOut.text = GetMoneyFormat(totalBet);
      }
    }
  }

  /// <summary>
  /// Values above Rules.linesCount wrap to 1, so IncreaseLines cycles through 1 to 10 and back.
  /// CheckBet runs before the roulette learns the line count; Rules must already be initialized, or
  /// linesCount is 0.
  /// </summary>
  private void SetLines(int value) {
    if(value > Roulette.Rules.linesCount) {
      value = 1;
    }
    lines = value;
    CheckBet(-1);
    roulette.SetLines(lines);

    if(txtLines) {
      txtLines.text = lines.ToString();
    }
  }

  public void IncreaseLines() {
    SetLines(lines + 1);
  }

  /// <summary>
  /// Groups digits in threes with dots from the right: 1234567 becomes "1.234.567" and 500 stays
  /// "500".
  /// </summary>
  public static string GetMoneyFormat(int value) {
    string ch = value.ToString();
    if(ch == null) {
      return ch;
    }
    char[] list = ch.ToCharArray();

    //тут хранится результат
    StringBuilder s = new StringBuilder();

    //счётчик
    int i = 0;

    //бежим по числу с конца
    for(int n = list.Length - 1; n >= 0; n--) {
      i++;                //считаем каждую цифру
      s.Insert(0, list[n]);  //записываем её в результат
      //когда досчители до трёх добавляем точку
      if(i % 3 == 0 && n > 0) {
        s.Insert(0, '.');
      }
    }

    return s.ToString();
  }

  #endregion money

  #region BONUS LOGIC

  /// <summary>
  /// Despite its name, timeSinceLastBonus is the time remaining, computed as last pickup plus two
  /// hours minus now. At zero or less the bonus is shown. Otherwise the bar fills as 1 − (remaining
  /// + 1) / 7200; one hour left gives 1 − 3601/7200 ≈ 0.4999.
  /// </summary>
  private void BonusTick() {
    TimeSpan timeSinceLastBonus = dtLastWithdrawing + dtBonusInterval - DateTime.Now;
    if(timeSinceLastBonus <= TimeSpan.Zero) {
      PrepareBonusPrice();
    } else {
      imgBonusBar.fillAmount = 1 - ((float)timeSinceLastBonus.TotalSeconds + 1) / (float)dtBonusInterval.TotalSeconds;
    }
    txtBonusLastTime.text = timeSinceLastBonus.ToBonusTimeString();
  }

  /// <summary>
  /// Fills the bar, hides goBonus[0] and shows goBonus[1], so the array needs two entries;
  /// unsubscribing stops the ticking, and the label keeps its last text.
  /// </summary>
  private void PrepareBonusPrice() {
    imgBonusBar.fillAmount = 1;

    goBonus[0].SetActive(false);
    goBonus[1].SetActive(true);

    onUpdate -= BonusTick;
  }

  private void HideBonusPrice() {
    goBonus[1].SetActive(false);
    goBonus[0].SetActive(true);
  }

  /// <summary>
  /// Restarts the two-hour interval from now, pays the current timeBonus, raises it by 5000 for the
  /// next pickup and resubscribes BonusTick to restart the countdown.
  /// </summary>
  public void PickUpBonus() {
    dtLastWithdrawing = DateTime.Now;

    HideBonusPrice();

    PopupSystem.FlowingText(tsmBonusInfo, "+" + GetMoneyFormat(timeBonus));

    money += timeBonus;
    print("bonuse done! +" + timeBonus);

    Analytics.CustomEvent("Pick Up Bonus", new Dictionary<string, object> {
          { "timeBonus", timeBonus}
        });

    timeBonus += timeBonusStep;

    onUpdate += BonusTick;
  }

  #endregion BONUS LOGIC

  #region Roulette logic

  /// <summary>
  /// roulette.Initialize runs first because it initializes Rules, whose linesCount SetLines needs;
  /// the game starts with all 10 lines.
  /// </summary>
  private void InitRoulette() {
    roulette.Initialize();
    SetLines(Roulette.Rules.linesCount);

    roulette.onFreeSpins = FreeSpin;
    // parent lets CalculateWin's popup callbacks change the lamp state through this module.
    roulette.parent = this;

    SetLightingState(RouletteLightingState.idle);
  }

  /// <summary>
  /// Runs only when the balance covers totalBet and no spin is active. It debits, locks the spin,
  /// passes the bet so the roulette can derive the per-line bet, and starts each wheel 0.1 to 0.2
  /// seconds after the previous one, so wheels start and stop in sequence. Otherwise it plays a
  /// click and opens the shop if money is short.
  /// </summary>
  public void StartSpinRoulette() {
    if(money >= totalBet && !roulette.isSpin) {
      SoundManager.inst.Spin_Click();
      SoundManager.inst.Music_Roulette_Play();
      roulette.btnSpin.image.color = Color.gray;
      money -= totalBet;
      roulette.isSpin = true;
      float d = 0.0f;
      roulette.SetBet(bet);
      
      SetLightingState(RouletteLightingState.roulette);
      for(int i = 0; i < roulette.wheels.Length; i++) {
        StartCoroutine(SpinWheel(roulette.wheels[i], d));
        d += UnityEngine.Random.Range(0.1f, 0.2f);
      }
    } else {
      SoundManager.inst.Simple_Click();
      if(money < totalBet) {
        BtnShop_Click();
      }
    }
  }

  /// <summary>
  /// Same launch as a paid spin without the debit, using the scatter lamps; the roulette calls it
  /// while freeSpins is above zero, and it decrements the counter first to show the spins left.
  /// </summary>
  private void FreeSpin() {
    roulette.freeSpins--;
    PopupSystem.FlowingSpins(roulette.tsmFreeSpinsFX, roulette.freeSpins.ToString());
    roulette.btnSpin.image.color = Color.gray;
    roulette.isSpin = true;
    float d = 0;
    roulette.SetBet(bet);

    SetLightingState(RouletteLightingState.scater);
    for(int i = 0; i < roulette.wheels.Length; i++) {
      StartCoroutine(SpinWheel(roulette.wheels[i], d));
      d += UnityEngine.Random.Range(0.1f, 0.2f);
    }
    SoundManager.inst.Music_Roulette_Play();
  }

  /// <summary>
  /// Called by CalculateWin with the total win; later popup callbacks may switch the lamps to other
  /// states.
  /// </summary>
  private void Win(int winMoney) {
    if(winMoney > 0) {
      PopupSystem.FlowingText(tsmMoneyPlus, "+" + GetMoneyFormat(winMoney));
      SoundManager.inst.GetMoney();
      //ставим подсветку на некоторое время
      SetLightingState(RouletteLightingState.simpleWin, 3);
    } else {
      SetLightingState(RouletteLightingState.idle);
    }
    money += winMoney;

    // The bet is re-fitted to the balance only once the free-spin series is over, so it stays
    // fixed across a series.
    if(roulette.freeSpins == 0) {
      CheckBet(-1);
      SoundManager.inst.Music_Stop();
    }
  }

  /// <summary>
  /// Every 0.01 s it moves all badges down by speed. For each full cell (heightPic + spaceBetween)
  /// the first active badge has passed, it moves the bottom badge to the top at the leftover offset
  /// and gives it a new random symbol. With a 110-unit cell and y −230, two cells are recycled with
  /// offset 10.
  /// </summary>
  private IEnumerator SpinWheel(Roulette.Wheel wheel, float delayedStart = 0.0f) {
    //запуск
    yield return new WaitForSeconds(delayedStart);
    SoundManager.inst.Wheel_Rotate();
    wheel.speed = 1.0f;
    // The stop state lasts only until RiseSpeed, which StartCoroutine runs up to its first yield,
    // sets increaseSpeed.
    wheel.state = Roulette.Wheel.WheelState.stop;
    StartCoroutine(RiseSpeed(wheel));
    bool finish = false;

    while(!finish) {
      //rotate
      for(int i = 0; i < wheel.lstBadges.Count; i++) {
        wheel.lstBadges[i].rectTransform.anchoredPosition -= new Vector2(0, wheel.speed);
      }

      //replace
      int cellsSkiped = (int)(Mathf.Abs(wheel.lstBadges[roulette.firstActiveIndex].rectTransform.anchoredPosition.y) / (roulette.heightPic + roulette.spaceBetween));
      float offset = Mathf.Abs(wheel.lstBadges[roulette.firstActiveIndex].rectTransform.anchoredPosition.y) % (roulette.heightPic + roulette.spaceBetween);
      for(int i = 0; i < cellsSkiped; i++) {
        wheel.lstBadges.Add(wheel.lstBadges[0]);
        wheel.lstBadges.RemoveAt(0);
        wheel.SetImgPositionByIndex(wheel.lstBadges.Count - 1, -offset);
        wheel.GenerateBadgeAtIndex(wheel.lstBadges.Count - 1);
      }

      //safe stop
      if(wheel.state == Roulette.Wheel.WheelState.braking) {
        // In braking, once the first active badge is within 3 units of zero, every badge snaps to
        // its grid slot and the wheel stops.
        if(Mathf.Abs(wheel.lstBadges[roulette.firstActiveIndex].rectTransform.anchoredPosition.y) <= 3) {
          wheel.speed = 0.0f;
          wheel.state = Roulette.Wheel.WheelState.stop;
          for(int i = 0; i < wheel.lstBadges.Count; i++) {
            wheel.SetImgPositionByIndex(i, 0);
          }
          finish = true;
        }
      }
      yield return new WaitForSeconds(0.01f);
    }
    // Each wheel calls this; it scores only after the last wheel has stopped.
    roulette.CalculateWin();
  }

  /// <summary>
  /// Ramps speed along the speedIncrese curve over timeIncrese in 0.01 s steps, then holds full
  /// speed for timeSpin. It then evaluates speedDecrese from 1 toward 0 until speed falls to
  /// speedMin. The braking state it sets lets SpinWheel stop at the next aligned position.
  /// </summary>
  private IEnumerator RiseSpeed(Roulette.Wheel wheel) {
    float timeStep = 0.01f;
    float time = 0.0f;
    wheel.state = Roulette.Wheel.WheelState.increaseSpeed;

    do {
      time += timeStep;
      wheel.speed = (roulette.speedIncrese.Evaluate(time / roulette.timeIncrese) * roulette.speedMax);
      yield return new WaitForSeconds(timeStep);
    } while(time < roulette.timeIncrese);

    wheel.speed = (roulette.speedIncrese.Evaluate(1) * roulette.speedMax);
    wheel.state = Roulette.Wheel.WheelState.fullSpeed;

    yield return new WaitForSeconds(roulette.timeSpin);

    wheel.state = Roulette.Wheel.WheelState.decreaseSpeed;

    time = roulette.timeDecrese;
    do {
      time -= timeStep;
      wheel.speed = (roulette.speedDecrese.Evaluate(time / roulette.timeDecrese) * roulette.speedMax);
      yield return new WaitForSeconds(timeStep);
    } while(wheel.speed > roulette.speedMin);

    wheel.speed = roulette.speedMin;

    wheel.state = Roulette.Wheel.WheelState.braking;
  }

  #endregion Roulette logic

  /// <summary>
  /// Repeats the outer bet-ladder logic but raises onMoneyUpdate and onBetUpdate instead of writing
  /// labels; the money setter raises only when the value changes.
  /// </summary>
  [Serializable]
  private class Account {
    private int money_;
    private List<int> lstBets = new List<int>() {
    50,
    100,
    200,
    500,
    1000,
    2000,
    5000,
    10000,
    20000,
    50000,
    100000,
    200000,
    500000,
    1000000,
  };

    private int curBetIndex;
    private int totalBet_;
    private int bet_;
    private int lines;

    public event Action onMoneyUpdate;

    public event Action onBetUpdate;

    public int money {
      get {
        return money_;
      }
      set {
        bool isSameValue = money_ == value;
        money_ = value;

        if(!isSameValue && onMoneyUpdate != null) {
          onMoneyUpdate();
        }
      }
    }

    public int totalBet {
      get {
        return totalBet_;
      }
    }

    public int bet {
      get {
        return bet_;
      }
    }

    private Roulette.BetType betType;

    public void SetBetType(Roulette.BetType betType) {
      this.betType = betType;
    }

    public void NextBet(int direction) {
      curBetIndex += direction;
      if(curBetIndex < 0) {
        curBetIndex = lstBets.Count - 1;
      }
      if(curBetIndex >= lstBets.Count) {
        curBetIndex = 0;
      }
      CheckBet(direction);
    }

    /// <summary>
    /// Like the outer CheckBet; in the fallback branch bet_ is reset to 50 while totalBet_ keeps
    /// its previous value.
    /// </summary>
    private void CheckBet(int direction) {
      if(lstBets[curBetIndex] > money) {
        if(money < lstBets[0]) {
          curBetIndex = 0;
          bet_ = lstBets[curBetIndex];
          if(onBetUpdate != null) {
            onBetUpdate();
          }

        } else {
          NextBet(direction);
        }
      } else {
        bet_ = lstBets[curBetIndex];
        switch(betType) {
          case Roulette.BetType.BetForAll: {
              totalBet_ = bet_;
              break;
            }
          case Roulette.BetType.BetPerLine: {
              totalBet_ = bet_ * lines;
              break;
            }
        }

        if(onBetUpdate != null) {
          onBetUpdate();
        }
      }
    }
  }

  /// <summary>
  /// Holds the reel layout, animation timing and sprites set in the inspector, and scores each spin
  /// against the static Rules tables.
  /// </summary>
  [Serializable]
  public class Roulette {
    private const string BadgeSpritesPath = "MGame_Slots/badge sprites";
    /// <summary>
    /// The bonus pays betPerLine × 5 × (bonus symbols − 2), so 3 symbols pay 5× and 4 pay 10×.
    /// </summary>
    private const int bonusKoef = 5;

    public Action onFreeSpins;

    public int freeSpins;

    public Transform tsmRouletteFX;
    public Transform tsmFreeSpinsFX;

    public Button btnSpin;

    [Header("колёса барабана с картинками")]
    public Wheel[] wheels;

    [Header("высота Image элемента ячейки")]
    public float heightPic;

    [Header("расстояние между элементами")]
    public float spaceBetween;

    [Header("Переменные для анимации вращения колёс")]
    public float timeIncrese = 3.0f;

    public float timeSpin = 3.0f;
    public float timeDecrese = 3.0f;
    public float speedMax = 100.0f;
    public float speedMin = 5.0f;

    [Header("какой по счёту снизу элемент (от 0) будет считаться первым активным")]
    public int firstActiveIndex;

    [Header("сколько активных элементов вообще")]
    public int countActiveCells;

    [Header("сколько элементов вообще предзагружено")]
    public int countCellsInRow;

    [Header("Графики набора и снижения скорости")]
    public AnimationCurve speedIncrese;

    public AnimationCurve speedDecrese;

    [Header("префаб ячейки")]
    public RectTransform prefBadge;

    [Header("списоки картинок значков для каждого типа")]
    private Dictionary<BadgeType, List<Sprite>> dicBadgeSprites;

    [Header("Какой тип ставки используется")]
    public BetType betType;

    /// <summary>
    /// SetBet sets this before each spin, and the end of CalculateWin resets it to 0; CalculateWin
    /// treats 0 as already scored, so a second call from a wheel stopping in the same step pays
    /// nothing.
    /// </summary>
    private int betPerLine;
    private int lines;
    public bool isDebug = true;
    public bool isSpin;
    public Action<int> onWinAction;
    public MGame_Slots parent;
    public RectTransform tz;

    /// <summary>
    /// BetForAll spreads the total over the lines with rounding (500 over 10 lines gives 50, over 3
    /// gives 167); lines must be above zero.
    /// </summary>
    public void SetBet(int bet) {
      switch(betType) {
        case BetType.BetForAll: {
            betPerLine = Mathf.RoundToInt((float)bet / lines);
            break;
          }
        case BetType.BetPerLine: {
            betPerLine = bet;
            break;
          }
      }
      print("bet (per line): " + betPerLine);
    }

    public void SetLines(int lines) {
      print("lines: " + lines);
      this.lines = lines;
    }

    /// <summary>
    /// Resets free spins and the spin flag, and measures the cell height from tz. Rules is
    /// initialized once for all instances. Popup completion is routed here, and wheels are
    /// numbered, since each index selects a probability table.
    /// </summary>
    public void Initialize() {
      freeSpins = 0;
      btnSpin.image.color = Color.white;
      heightPic = tz.rect.height;
      if(!Rules.isInitialized) {
        Rules.Initialize();
      }
      PopupSystem.onDone = OnPopupsDone;
      isSpin = false;
      for(int i = 0; i < wheels.Length; i++) {
        wheels[i].index = i;
      }
      dicBadgeSprites = new Dictionary<BadgeType, List<Sprite>>();
      System.Array values = System.Enum.GetValues(typeof(BadgeType));
      foreach(object i in values) {
        dicBadgeSprites.Add((BadgeType)i, new List<Sprite>());
      }
      // Sprites are grouped by the name part before the first "_" when it equals a BadgeType name,
      // as "wild_3" goes to wild; every type the rules can roll needs at least one sprite, or
      // GetSpriteForBadgeType throws on an empty list.
      Sprite[] spritesManyNames = Resources.LoadAll<Sprite>(BadgeSpritesPath);
      foreach(Sprite s in spritesManyNames) {
        string spriteNameShareted = s.name.Split(new char[] { '_' })[0];
        foreach(object i in values) {
          if(spriteNameShareted == i.ToString()) {
            dicBadgeSprites[(BadgeType)i].Add(s);
          }
        }
      }
      // The static parent is set before InitializeElements, because wheels read their layout and
      // sprites from it.
      Wheel.rouleteParent = this;

      foreach(Wheel wheel in wheels) {
        wheel.InitializeElements();
      }
    }

    /// <summary>
    /// After popups close, it unlocks the spin button and starts the next free spin if any remain.
    /// </summary>
    private void OnPopupsDone() {
      isSpin = false;
      btnSpin.image.color = Color.white;
      if(freeSpins > 0 && onFreeSpins != null) {
        onFreeSpins();
      }
    }

    /// <summary>
    /// A random sprite of the type is picked; because uniqueId is the sprite's instance id, two
    /// badges of one type match on a line only when they show the same sprite.
    /// </summary>
    public Sprite GetSpriteForBadgeType(BadgeType badgeType) {
      return dicBadgeSprites[badgeType][UnityEngine.Random.Range(0, dicBadgeSprites[badgeType].Count)];
    }

    /// <summary>
    /// Any wheel not stopped makes this return; only the call that sees all wheels stopped scores.
    /// Payline matching uses sprite identity (uniqueId), not badge type.
    /// </summary>
    public void CalculateWin() {
      foreach(Wheel w in wheels) {
        if(w.state != Wheel.WheelState.stop) {
          return;
        }
      }
      print("!=>       Calculating Win!: " + Time.time);
      print("!=>       bet: " + betPerLine);

      if(betPerLine == 0) {
        Debug.LogError("ДВОЙНОЙ ПОДСЧЁТВЫИГРЫША");
        return;
      }

      bool fiveFlag = false;
      int scatterCount = 0;
      int bonusCount = 0;

      // Row i of wheel w is lstBadges[firstActiveIndex + i]; since line entries go up to 2,
      // countActiveCells must be at least 3.
      Badge[,] matrixOfBadges = new Badge[wheels.Length, countActiveCells];
      for(int w = 0; w < wheels.Length; w++) {
        for(int i = 0; i < countActiveCells; i++) {
          matrixOfBadges[w, i] = wheels[w].lstBadges[firstActiveIndex + i];
        }
      }

      int winSum = 0;

      Badge lastBadge = null;
      Badge currentBadge = null;

      int eqCount = 0;
      int wildCount = 0;

      BadgeCollection currentCollection;

      int[] cellLine = null;

      List<Badge[]> winLines = new List<Badge[]>();
      List<Badge> lstLastBadges = new List<Badge>();
      List<Badge> lstWilds = new List<Badge>();
      List<Badge> connectionLine = new List<Badge>();

      // Only the first `lines` paylines are scored, each resetting its run, wild streak and badge
      // lists.
      for(int j = 0; j < lines; j++) {
        cellLine = Rules.lines[j];
        lastBadge = currentBadge = null;
        eqCount = 0;
        wildCount = 0;
        currentCollection = new BadgeCollection(-1, BadgeType.wild);
        lstLastBadges.Clear();
        lstWilds.Clear();
        for(int w = 0; w < wheels.Length; w++) {

          currentBadge = matrixOfBadges[w, cellLine[w]];
          Debug.LogFormat("[{0},{1}] bT: {2}  ID:{3}", cellLine[w], w, currentBadge.badgeType, currentBadge.uniqueId);
          bool isWild = currentBadge.badgeType == BadgeType.wild;
          if(isWild) {
            wildCount++;
            lstWilds.Add(currentBadge);
          }
          // The first wheel opens a run of 1; a wild opens it with id −1, so the next non-wild
          // symbol defines it.
          if(w == 0) {
            eqCount = 1;
            currentCollection = isWild ? new BadgeCollection(-1, BadgeType.wild) : new BadgeCollection(currentBadge.uniqueId, currentBadge.badgeType);
            lstLastBadges.Add(currentBadge);
          } else {
            // A badge continues the run when it has the run's sprite, when the run so far is only
            // wilds (the run adopts this symbol), or when it is wild.
            bool equalColl = false;
            if(currentBadge.uniqueId == currentCollection.id) {
              equalColl = true;
            } else if(currentCollection.id == -1) {
              currentCollection = new BadgeCollection(currentBadge.uniqueId, currentBadge.badgeType);
              equalColl = true;
            } else if(isWild) {
              equalColl = true;
            }


            if(equalColl) {
              lstLastBadges.Add(currentBadge);
              eqCount++;
            }

            // A broken run is paid (only lengths 3 to 5 pay), and a new run starts with this
            // symbol plus the wilds directly before it. For example, A A W W B pays A for 4, then
            // opens W W B with a count of 3.
            if(!equalColl) {
              int l = Rules.CalculateCollectionWin(betPerLine, eqCount, currentCollection.type);
              winSum += l;

              if(eqCount == 5) {
                Debug.LogError("ФАНФАРЫ-БАРАБАНЫ, ТАКОЕ ВООБЩЕ БЫВАЕТ!");
                fiveFlag = true;
              }
              if(isDebug) {
                Debug.LogFormat("!equal – [w: {0}   col: {1}  wld: {2}   cT:{3}   win:{4}   total:{5}]", w, eqCount, wildCount, currentCollection.id, l, winSum);
              }

              if(isDebug && l > 0) {
                Color c = UnityEngine.Random.ColorHSV();
                for(int kk = 0; kk < lstLastBadges.Count - 1; kk++) {
                  Debug.DrawLine(lstLastBadges[kk].rectTransform.transform.position, lstLastBadges[kk + 1].rectTransform.transform.position, c, 5);
                }
              }

              currentCollection = new BadgeCollection(currentBadge.uniqueId, currentBadge.badgeType);
              if(l > 0) {
                winLines.Add(lstLastBadges.ToArray());
              }
              eqCount = 1 + wildCount;

              lstLastBadges.Clear();
              foreach(Badge b in lstWilds) {
                lstLastBadges.Add(b);
              }
              lstLastBadges.Add(currentBadge);
            }

            // The last wheel pays whatever run is open, including one started on this wheel; five
            // matching symbols set fiveFlag here.
            if(w == wheels.Length - 1) {//tail
              if(eqCount == 5) {
                fiveFlag = true;
              }
              int l = Rules.CalculateCollectionWin(betPerLine, eqCount, currentCollection.type);
              winSum += l;
              if(isDebug) {
                Debug.LogFormat("FINAL – [w: {0}   col: {1}  wld: {2}   cT:{3}   win:{4}   total:{5}    before:{6}]", w, eqCount, wildCount, currentCollection.id, l, winSum, winSum);
              }

              if(l > 0) {
                winLines.Add(lstLastBadges.ToArray());
              }

              if(isDebug && l > 0) {
                Color c = UnityEngine.Random.ColorHSV();
                for(int kk = 0; kk < lstLastBadges.Count - 1; kk++) {
                  Debug.DrawLine(lstLastBadges[kk].rectTransform.transform.position, lstLastBadges[kk + 1].rectTransform.transform.position, c, 5);
                }
              }
            }

            // Any non-wild ends the wild streak, so only wilds directly before a break carry into
            // the new run.
            if(!isWild) {
              wildCount = 0;
              lstWilds.Clear();
            }
          }
          lastBadge = currentBadge;
        }
        print(j + " ==================================================");
      }
      string ch = null;
      foreach(Badge[] b in winLines) {
        foreach(Badge bb in b) {
          ch += bb.img.sprite.name + " - ";
        }
        ch += "\n";
      }
      print(ch);

      // Scatter and bonus symbols count anywhere in the visible grid, not per line.
      for(int i = 0; i < countActiveCells; i++) { //for every of visible row"
        for(int j = 0; j < wheels.Length; j++) { // for every wheel at index
          if(matrixOfBadges[j, i].badgeType == BadgeType.scatter) {
            scatterCount++;
          }
          if(matrixOfBadges[j, i].badgeType == BadgeType.bonus) {
            bonusCount++;
          }
        }
      }

      // Each popup gets a callback that sets a matching lamp state for three seconds.
      if(fiveFlag) {
        PopupSystem.Show_5OfKind(tsmRouletteFX, () => {//5 of kind
          parent.SetLightingState(RouletteLightingState.fiveOfKind, 3);
        });
      }
      if(bonusCount >= 3) {
        // For example, with betPerLine 50 and 4 bonus symbols: 50 × 5 × 2 = 500.
        int bonus = betPerLine * bonusKoef * (bonusCount - 2);
        winSum += bonus;
        PopupSystem.Show_Bonus(tsmRouletteFX, bonus, betPerLine, bonusKoef * (bonusCount - 2), () => {
          parent.SetLightingState(RouletteLightingState.bonus, 3);
        });
      }
      // A big win needs a total of at least 10 × betPerLine.
      if(winSum >= betPerLine * 10) {
        Debug.LogFormat("Show_BigWin: bet: {0}   betx20: {1}   total: {2}", betPerLine, betPerLine * 20, winSum);
        PopupSystem.Show_BigWin(tsmRouletteFX, () => {
          parent.SetLightingState(RouletteLightingState.bigWin, 3);
        });
      }
      // Free spins add 7 + 2 per scatter beyond three when none are pending, or 3 + 2 per extra
      // during a series; 4 scatters give 9 or 5.
      if(scatterCount >= 3) {//free spin
        int ss = 0;
        if(freeSpins == 0) {
          ss = 7 + ((scatterCount - 3) * 2);
        } else {
          ss = 3 + ((scatterCount - 3) * 2);
        }

        freeSpins += ss;

        PopupSystem.Show_Scater(tsmRouletteFX, ss, () => {
          parent.SetLightingState(RouletteLightingState.scater, 3);
        });
      }
      Debug.LogFormat("WIN: {0}   {1}    {2}", winSum, scatterCount, bonusCount);
      betPerLine = 0;
      // The spin stays locked while popups show, so OnPopupsDone unlocks it and continues free
      // spins.
      isSpin = PopupSystem.isShowing;
      if(onWinAction != null) {
        onWinAction(winSum);
      }

      if(!isSpin) {
        btnSpin.image.color = Color.white;
      }

      // With no popups shown, the next free spin starts directly from here.
      if(freeSpins > 0 && !isSpin && onFreeSpins != null) {
        onFreeSpins();
      }
      return;
    }

    /// <summary>
    /// The names must match the sprite name prefixes read in Initialize.
    /// </summary>
    public enum BadgeType {
      simple,
      good,
      wild,
      scatter,
      bonus,
    }

    public enum BetType {
      BetForAll,
      BetPerLine
    }

    /// <summary>
    /// A single reel column whose badges are recycled as it scrolls; its index picks its symbol
    /// probability table.
    /// </summary>
    [Serializable]
    public class Wheel {
      public WheelState state;

      /// <summary>
      /// A static field, so all wheels share the one roulette set in Roulette.Initialize.
      /// </summary>
      public static Roulette rouleteParent;

      [Header("Позиция первого активного элемента (снизу)")]
      public RectTransform startPosition;

      public int index { get; set; }

      public List<Badge> lstBadges;

      public float speed;

      /// <summary>
      /// Cells are instantiated once when the list is empty; each call rerolls every symbol and
      /// snaps every cell to its slot.
      /// </summary>
      public void InitializeElements() {//Переходит в состояние ПОКОЙ
        speed = 0.0f;
        state = WheelState.stop;
        if(lstBadges == null || lstBadges.Count == 0) {//если не инициализированы ячейки, генерим их
          lstBadges = new List<Badge>();
          RectTransform temp = null;
          for(int i = 0; i < rouleteParent.countCellsInRow; i++) {//генерация ячеек
            temp = UnityEngine.Object.Instantiate(rouleteParent.prefBadge);
            temp.SetParent(startPosition, false);
            lstBadges.Add(new Badge(temp, BadgeType.simple));
          }
        }
        for(int i = 0; i < rouleteParent.countCellsInRow; i++) {//привязка коодинат ячеек и спрайтов
          GenerateBadgeAtIndex(i);
          SetImgPositionByIndex(i);
        }
      }

      /// <summary>
      /// Задаёт координаты элемента в зав. от его индекса, загруженности
      /// </summary>
      public void SetImgPositionByIndex(int index, float offset = 0.0f) {
        if(lstBadges == null || index < 0 || index >= lstBadges.Count) {
          Debug.LogError("SetImgPositionByIndex: index = " + index + " not exist.");
          return;
        }
        // y = (index − firstActiveIndex) × (spaceBetween + heightPic) + offset; with
        // firstActiveIndex 1 and a 110 cell, index 4 sits at 330 and the first active cell at 0.
        float pos = ((index - rouleteParent.firstActiveIndex) * (rouleteParent.spaceBetween + rouleteParent.heightPic)) + offset;
        lstBadges[index].rectTransform.anchoredPosition = new Vector2(0, pos);
      }

      public void GenerateBadgeAtIndex(int badgeIndex) {
        // The type is rolled from this wheel's probability table, then a random sprite of that
        // type is assigned.
        BadgeType type = Rules.GenerateBadgeTypeForWheel(index);
        lstBadges[badgeIndex].badgeType = type;
        lstBadges[badgeIndex].img.sprite = rouleteParent.GetSpriteForBadgeType(type);
      }

      public enum WheelState {
        stop,
        increaseSpeed,
        fullSpeed,
        decreaseSpeed,
        braking
      }
    }

    /// <summary>
    /// Pairs a cell's RectTransform and Image with its rolled symbol type.
    /// </summary>
    public class Badge {
      public RectTransform rectTransform;
      public Image img;
      public BadgeType badgeType;

      public Badge() {
        rectTransform = null;
        img = null;
        badgeType = BadgeType.simple;
      }

      public Badge(RectTransform rectTransform, BadgeType dadgeType) {
        img = null;
        this.rectTransform = rectTransform;
        if(this.rectTransform == null) {
          Debug.LogErrorFormat("{0}: RectTransform component cannot be empty!", typeof(Badge).Name);
        } else {
          img = rectTransform.GetComponent<Image>();
        }
        this.badgeType = dadgeType;
        if(img == null) {
          Debug.LogErrorFormat("{0}: Image component missing!", typeof(Badge).Name);
        }
      }

      /// <summary>
      /// Returns −2 when the image or sprite is missing, which differs from the −1 used for
      /// wild-only runs.
      /// </summary>
      public int uniqueId {
        get {
          if(img && img.sprite) {
            return img.sprite.GetInstanceID();
          } else {
            Debug.LogError("uniqueId value is incorrect!");
            return -2;
          }
        }
      }

      public static bool CompareId(Badge b1, Badge b2) {
        if(b1 == null || !b1.img || !b1.img.sprite || b2 == null || !b2.img || !b2.img.sprite) {
          Debug.LogError("One from comparable value is incorrect!");
          return false;
        }
        return b1.img.sprite.GetInstanceID() == b2.img.sprite.GetInstanceID();
      }
    }

    /// <summary>
    /// Static paylines, payout tables and symbol weights shared by every roulette; Initialize must
    /// run before any other member is used.
    /// </summary>
    public static class Rules {
      public static List<Dictionary<BadgeType, float>> wheelProbabilityRules;
      private static List<float> probabilityMax;
      public static List<int[]> lines;
      public static int linesCount;
      public static List<float> collectionBonuses;
      public static Dictionary<BadgeType, float> badgeTypeKoef;
      public static bool isInitialized = false;
      public static void Initialize() {
        lines = new List<int[]>();
        // Each array gives one visible row per wheel for five wheels, rows counted upward from
        // firstActiveIndex.
        lines.Add(new int[] { 0, 0, 0, 0, 0 });
        lines.Add(new int[] { 1, 1, 1, 1, 1 });
        lines.Add(new int[] { 2, 2, 2, 2, 2 });
        lines.Add(new int[] { 0, 1, 2, 1, 0 });
        lines.Add(new int[] { 2, 1, 0, 1, 2 });
        lines.Add(new int[] { 0, 0, 1, 2, 2 });
        lines.Add(new int[] { 2, 2, 1, 0, 0 });
        lines.Add(new int[] { 1, 0, 1, 2, 1 });
        lines.Add(new int[] { 1, 2, 1, 0, 1 });
        lines.Add(new int[] { 1, 1, 2, 1, 1 });
        linesCount = lines.Count;

        // Indexed by run length: 0 to 2 pay nothing, while 3, 4 and 5 pay 5×, 10× and 20×
        // betPerLine with 10 lines.
        collectionBonuses = new List<float>();
        collectionBonuses.Add(0);
        collectionBonuses.Add(0);
        collectionBonuses.Add(0);
        collectionBonuses.Add(0.5f * linesCount);
        collectionBonuses.Add(1 * linesCount);
        collectionBonuses.Add(2 * linesCount);

        // Scatter and bonus keep a factor of 0, so runs of them pay nothing on lines.
        badgeTypeKoef = new Dictionary<BadgeType, float>();
        System.Array values = System.Enum.GetValues(typeof(BadgeType));
        foreach(object i in values) {
          badgeTypeKoef.Add((BadgeType)i, 0);
        }
        badgeTypeKoef[BadgeType.simple] = 1.0f;
        badgeTypeKoef[BadgeType.good] = 1.15f;
        badgeTypeKoef[BadgeType.wild] = 5.0f;

        wheelProbabilityRules = new List<Dictionary<BadgeType, float>>();
        probabilityMax = new List<float>();

        // Weights need not sum to 1; probabilityMax holds each wheel's sum, so wheel 0 totals 2.85
        // and rolls simple about 1.3/2.85 ≈ 46% of the time. Wheels 0 and 1 have no bonus, and
        // wheels 3 and 4 have no scatter.
        AddWheelRule(0, BadgeType.simple, 1.3f);
        AddWheelRule(0, BadgeType.good, 1.1f);
        AddWheelRule(0, BadgeType.scatter, 0.3f);
        AddWheelRule(0, BadgeType.wild, 0.15f);//Wild

        AddWheelRule(1, BadgeType.simple, 1.1f);
        AddWheelRule(1, BadgeType.good, 1.0f);
        AddWheelRule(1, BadgeType.scatter, 0.3f);
        AddWheelRule(1, BadgeType.wild, 0.2f);//Wild

        AddWheelRule(2, BadgeType.simple, 1.0f);
        AddWheelRule(2, BadgeType.good, 1.1f);
        AddWheelRule(2, BadgeType.scatter, 0.2f);
        AddWheelRule(2, BadgeType.wild, 0.1f);//Wild
        AddWheelRule(2, BadgeType.bonus, 0.1f);//Бонусный Знак

        AddWheelRule(3, BadgeType.simple, 1.0f);
        AddWheelRule(3, BadgeType.good, 1.4f);
        AddWheelRule(3, BadgeType.wild, 0.3f);//Wild
        AddWheelRule(3, BadgeType.bonus, 0.15f);//Бонусный Знак

        AddWheelRule(4, BadgeType.simple, 1.1f);
        AddWheelRule(4, BadgeType.good, 1.1f);
        AddWheelRule(4, BadgeType.wild, 0.3f);//Wild
        AddWheelRule(4, BadgeType.bonus, 0.2f);//Бонусный Знак



        isInitialized = true;
      }

      private static void AddWheelRule(int wheelIndex, BadgeType badgeType, float probability) {
        // A new wheel index gets its table and zero sum, with rules added in wheel order;
        // Dictionary.Add throws if a type is added twice for one wheel.
        if(wheelProbabilityRules.Count < (wheelIndex + 1)) {
          for(int i = 0; i < ((wheelIndex + 1) - wheelProbabilityRules.Count); i++) {
            wheelProbabilityRules.Add(new Dictionary<BadgeType, float>());
            probabilityMax.Add(0);
          }
        }

        wheelProbabilityRules[wheelIndex].Add(badgeType, probability);
        probabilityMax[wheelIndex] += probability;
      }

      /// <summary>
      /// Runs of 6 or more return 0; otherwise the result is round(bet × bonus × factor), so bet 50
      /// with 4 good symbols pays 50 × 10 × 1.15 = 575.
      /// </summary>
      public static int CalculateCollectionWin(int betPerLine, int collectionCount, BadgeType badgeType) {
        if(collectionCount >= collectionBonuses.Count) {
          return 0;
        }
        return Mathf.RoundToInt((betPerLine * collectionBonuses[collectionCount] * badgeTypeKoef[badgeType]));
      }

      /// <summary>
      /// Rolls in [0, total weight] and walks the entries, adding weights until the running sum
      /// reaches the roll; simple is the fallback if none does.
      /// </summary>
      public static BadgeType GenerateBadgeTypeForWheel(int wheelIndex) {
        BadgeType result = BadgeType.simple;
        float roll = UnityEngine.Random.Range(0.0f, probabilityMax[wheelIndex]);
        float temp = 0.0f;
        foreach(KeyValuePair<BadgeType, float> kvp in wheelProbabilityRules[wheelIndex]) {
          temp += kvp.Value;
          if(roll <= temp) {
            if(kvp.Value == 0) {
              continue;
            }
            result = kvp.Key;
            break;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// The id is the sprite instance id of the open run; −1 marks a run of wilds only, whose type
    /// is replaced when a symbol joins.
    /// </summary>
    public struct BadgeCollection {
      public int id;
      public BadgeType type;

      public BadgeCollection(int id, BadgeType type) {
        this.id = id;
        this.type = type;
      }
    }

  }

  /// <summary>
  /// Groups the same label fields that the outer class declares.
  /// </summary>
  [Serializable]
  private class UI {
    [Header("Все текстовые поля, которые отображают деньги")]
    public Text[] txtMoneyOut;

    [Header("Текстовые поля, которые отображают ставку")]
    public Text txtBetOut;

    [Header("Текстовые поля, которые отображают общую ставку")]
    public Text txtTotalBetOut;

    [Header("Текстовые поля, которые отображают используемые линии")]
    public Text txtLines;
  }
}
