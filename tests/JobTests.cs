/*
 * One test a job of ../shared/JOBS.md, through the game's own code as the host joins it: GameLoader
 * started in the stand-in scene and driven with the host's typed commands.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.Pool;
using EvriDor.Tools;
using EvriDor.UI;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using welvabex;
using Xunit;

/// <summary>
/// Every test builds its state through the same path a player would: StartGame, then host commands
/// passed to Run. Results are then read back from the GlobalManager singletons, from named scene
/// Text objects, from PlayerPrefs, from the offline rank wrapper and from the collected log.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// This reads GlobalManager.Instance on every access rather than caching it, so after Job15
    /// disposes and re-creates the singleton it returns the new object.
    /// </summary>
    static GlobalManager Glb
    {
        get { return GlobalManager.Instance; }
    }

    /// <summary>
    /// This relies on SoundManager having one child per AudioSourceType, named exactly like the
    /// enum member (BgMusic, SFX_Player, and so on), that carries the AudioSource.
    /// </summary>
    static AudioSource Source(SoundManager.AudioSourceType type)
    {
        return SoundManager.Instance.transform.Find(type.ToString()).GetComponent<AudioSource>();
    }

    /// <summary>
    /// This is the count of goods id 1001 for Tools.mode_id in the offline rank wrapper. The tests
    /// treat it as the diamond balance: it starts at 50, a revive costs 10, and a story win adds
    /// 20.
    /// </summary>
    static int Diamonds
    {
        get { return WelvaBexRank.getSelfGoods(Tools.mode_id, 1001); }
    }

    [Fact]
    public void Job01_StartLoadsDataAndShowsMainMenu()
    {
        StartGame();
        // Ad requests are only visible as logged Android bridge lines, so each ad check looks for
        // the exact line with its position name, here splash during start.
        Assert.True(Logged("Android com.unity3d.player.UnityPlayer.currentActivity.handleAdsMessenge(openAd,splash)"));
        Assert.Equal(7, Glb.dataMgr.GetLevelAmount());
        // The show command prints the scene's texts, and this is where the starting balance of 50
        // appears.
        Assert.Contains("Text diamondNum: 50", Run("show"));
        Assert.StartsWith("游客", WelvaBexRank.getSelfInfo(Tools.mode_id).user_name);
        Assert.Equal("Default", Glb.dataMgr.CurrentBallMat.name);
        Assert.True(Logged("Android com.unity3d.player.UnityPlayer.currentActivity.handleAdsMessenge(openAd,awaken)"));
        Run("wait 1.5");
        // A null sender still reaches every live handler registered for the name, as the
        // dispatcher test shows; here the handler is expected to set the BgMusic source's volume.
        MsgDispatcher.SendLogicMsg(null, "EVENTNAME_SET_BGM", 0.25f);
        Assert.Equal(0.25f, Source(SoundManager.AudioSourceType.BgMusic).volume);
    }

    [Fact]
    public void Job02_MainMenuShowsTheButtonsTheSdkAllows()
    {
        StartGame();
        MainUI menu = Glb.mainUiScript;
        Assert.Equal("BgMusicMenu", Source(SoundManager.AudioSourceType.BgMusic).clip.name);
        // The (Clone) suffix means the rain effect was instantiated under bgEffectParent and was
        // not placed there beforehand.
        Assert.True(menu.bgEffectParent.Find("Background_Rain(Clone)").gameObject.activeSelf);
        Assert.True(menu.rankBtn.gameObject.activeSelf && menu.settingBtn.gameObject.activeSelf && menu.tipsBtn.gameObject.activeSelf);
        Assert.False(menu.settingUI.gameObject.activeSelf || menu.HelpUI.activeSelf);
        Assert.False(menu.promoButton.gameObject.activeSelf || menu.videoShareBtn.gameObject.activeSelf);
        Assert.False(menu.signInHint.activeSelf);
        // Invoking onClick directly runs the listeners even though the button is inactive, because
        // this UnityEvent ignores active and interactable state. That is how the hidden share
        // button's toast can be reached.
        menu.videoShareBtn.onClick.Invoke();
        Assert.True(Logged("Toast: 此功能暂不支持"));
    }

    [Fact]
    public void Job03_LevelModeScoresCombosAndGoesOnToTheNextLevel()
    {
        StartGame();
        Run("click classicalBtn", "wait 1");
        Assert.Equal("LEVEL 1", TextOf("levelTxt"));
        Assert.Equal(11, Glb.mainUiScript.levelUI.indicator.maxValue);
        // At level 1 a break is worth level times its place in the combo, so two breaks in a row
        // give 1 + 2 = 3. The score text is read after a 0.1 s wait.
        Run("trigger BreakTrigger", "trigger BreakTrigger", "wait 0.1");
        Assert.Equal("3", TextOf("sumScore"));
        // The third break in one combo turns on invincibility, which swaps the ball's material to
        // invincibleMat and shows the trail effect.
        Run("trigger BreakTrigger");
        Assert.True(Glb.IsPlayerInvincible);
        Assert.Same(Glb.playerScript.invincibleMat, Glb.playerGO.GetComponent<MeshRenderer>().material);
        Assert.True(Glb.playerScript.invincibleTrailEffect.activeSelf);
        Run("collide Finish");
        WinUI win = Glb.resMgr.winUIGO.GetComponent<WinUI>();
        Assert.True(win.winImage.gameObject.activeSelf);
        Assert.StartsWith("success_", win.winImage.texture.name);
        Assert.Equal("GameWinNormal", Source(SoundManager.AudioSourceType.BgMusic).clip.name);
        // Four seconds after the win the game moves on by itself, and the level text changes to
        // LEVEL 2.
        Run("wait 4");
        Assert.Equal("LEVEL 2", TextOf("levelTxt"));
    }

    [Fact]
    public void Job04_EndlessModeRaisesItsBaseKeepsTimeAndUnlocksSkins()
    {
        StartGame();
        Run("click infinBtn", "wait 1");
        Assert.Equal("ENDLESS", TextOf("levelTxt"));
        // Each collision with Ground ends the combo, so every one of the 17 breaks starts a new
        // combo. The first 16 are worth 1 each, after which the multiplier has risen to 2, so the
        // 17th is worth 2: 16 × 1 + 2 = 18.
        for (int i = 0; i < 17; i++)
            Run("trigger BreakTrigger", "collide Ground");
        Assert.Equal(16 * 1 + 2, Glb.PlayerIniScore);
        Assert.True(Glb.PlayerIniTime > 0.5f);
        // This raises the stored endless score past Football's IniScore 500 condition. After 0.2 s
        // of play the game is expected to record the unlock in PlayerPrefs and show the unlock
        // banner.
        WelvaBexRank.getSelfInfo(Tools.mode_id).score = "600";
        Run("wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockShow_Football"));
        Assert.True(Glb.mainUiScript.levelUI.skinUnlockBg.gameObject.activeSelf);
    }

    [Fact]
    public void Job05_DeathOffersAReviveForTenDiamondsElseTheFailScreen()
    {
        StartGame();
        // With the starting 50 diamonds, a death offers a revive priced at 10 and pauses the game
        // instead of ending it.
        Run("click classicalBtn", "wait 1", "trigger Obstacle_Death");
        Assert.Contains(" 10 ", TextOf("prizeOfferText"));
        Assert.Equal(GameController.GameState.Pause, Glb.gameCtrl.CurGameState);
        // Confirming costs 10 diamonds (50 → 40), resumes play and leaves the ball invincible.
        Run("call LevelUI OnReviveConfirm");
        Assert.Equal(40, Diamonds);
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);
        Assert.True(Glb.IsPlayerInvincible);

        // Restarting begins a new run, so the revive is offered again at death and is cancelled
        // here. The single break scores 1, which becomes both the shown score and the best.
        Run("click pauseImg", "click restartBtn", "trigger BreakTrigger", "trigger Obstacle_Death", "call LevelUI OnReviveCancel");
        Assert.Equal("1", TextOf("score"));
        Assert.Equal("BEST: 1", TextOf("highScoreTxt"));
        Assert.Equal("GameFailNormal", Source(SoundManager.AudioSourceType.BgMusic).clip.name);
        Assert.True(Logged("Android com.unity3d.player.UnityPlayer.currentActivity.handleAdsMessenge(openAd,level_fail)"));
        Run("click replayBtn");
        Assert.False(Glb.resMgr.failUIGO.activeSelf);
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);
        // The parent/child form FailUI/closeBtn picks one button among several objects named
        // closeBtn, such as the one under SkinUI.
        Run("trigger Obstacle_Death", "call LevelUI OnReviveCancel", "click FailUI/closeBtn");
        Assert.True(Glb.resMgr.mainUIGO.activeSelf);
    }

    [Fact]
    public void Job06_StoryModePlaysCutSceneCountsDownJoinsTheGirlAndEnds()
    {
        StartGame();
        // Story mode waits in the CutScene state until a touch.
        Run("click storyBtn");
        Assert.Equal(GameController.GameState.CutScene, Glb.gameCtrl.CurGameState);
        Run("touch");
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);
        Assert.DoesNotContain(PlayerLoop.SceneObjects(), go => go.activeInHierarchy && go.name.StartsWith("uiTransitionMask"));
        Run("wait 0.5");
        // After half a second the countdown shows 0 : 59. Seconds are cut down, not rounded, as
        // also shown by 9.9 giving 0 : 09 in the countdown test.
        Assert.Equal("0 : 59", TextOf("remainTime"));
        Assert.True(Glb.mainUiScript.levelUI.missionText.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Story_MissionDisplayed"));
        // The Adored emoji delay is shortened to 0.5 before combining, and the log must then hold
        // exactly one Adored line within the 3.5 s wait.
        DataSetter.Instance.emojiPlayDelay_Adored = 0.5f;
        Run("call GlobalManager CombineBalls", "wait 3.5");
        Assert.True(Glb.IsCombined && Glb.playerScript.combinedGirl.activeSelf);
        Assert.Single(log, line => line == "Playing emoji: Adored");
        Run("collide Finish", "wait 3.5");
        WinUI win = Glb.resMgr.winUIGO.GetComponent<WinUI>();
        Assert.Equal("storyMode_Success", win.statusImage.texture.name);
        Assert.Equal("x20", win.diamondNum.text);
        // A story win shows x20 and adds that to the balance: 50 + 20 = 70.
        Assert.Equal(70, Diamonds);
        Assert.DoesNotContain(log, line => line.Contains("out of range"));

        // Restarting, touching past the cut scene and waiting 58 s leaves about two seconds on the
        // clock, inside the red warning range. Two more seconds run it out, and the same WinUI
        // object then shows the failure image.
        Run("call WinUI OnRestartButton", "touch", "wait 58");
        Assert.Equal(Color.red, Glb.mainUiScript.levelUI.remainTime.color);
        Run("wait 2");
        Assert.Equal("storyMode_Failure", win.statusImage.texture.name);
    }

    [Fact]
    public void Job07_PauseResumesRestartsAndGoesBackToTheMenu()
    {
        StartGame();
        Run("click classicalBtn", "wait 1", "click pauseImg");
        Assert.True(Glb.resMgr.pauseUIGO.activeSelf);
        Assert.True(Logged("Android com.unity3d.player.UnityPlayer.currentActivity.handleAdsMessenge(openAd,pause)"));
        // Pausing stops game time entirely, and resuming puts the time scale back to 1.
        Assert.Equal(0f, Time.timeScale);
        Run("click resumeBtn");
        Assert.Equal(1f, Time.timeScale);
        // A restart from the pause menu sets the score back to 0 even after a break has scored.
        Run("trigger BreakTrigger", "click pauseImg", "click restartBtn");
        Assert.Equal(0, Glb.PlayerScore);
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);
        Run("click pauseImg", "click backMainBtn");
        Assert.True(Glb.resMgr.mainUIGO.activeSelf);
        Assert.Equal(GameController.GameState.Normal, Glb.gameCtrl.CurGameState);
    }

    [Fact]
    public void Job08_SkinGridShowsConditionsAndPicksTheCurrentSkin()
    {
        // This is set before StartGame so that the skin data sees a highest level of 5 when it is
        // built.
        PlayerPrefs.SetInt("HighestLevel", 5);
        StartGame();
        Run("click skinBtn");
        Assert.Equal("6/12", TextOf("skinNum"));
        GameObject[] items = Glb.resMgr.skinUIGO.GetComponent<SkinUI>().items;
        SkinData.ItemShowType[] types = items.Select(i => i.GetComponent<SkinItem>().curType).ToArray();
        // With level 5, item 1 (Minions, Level 5) is owned and item 2 (a score skin) is not. Items
        // from index 6 onward are not for sale.
        Assert.Equal(new[] { SkinData.ItemShowType.HasGet, SkinData.ItemShowType.HasGet, SkinData.ItemShowType.NoGet }, types.Take(3));
        Assert.All(types.Skip(6), t => Assert.Equal(SkinData.ItemShowType.NoSale, t));
        Run("click item2");
        // Clicking a locked skin shows its unlock condition from conditionsChn, indexed the same
        // way as the items.
        Assert.Equal(SkinData.conditionsChn[2], TextOf("descText"));
        Run("click item1");
        Assert.Equal(1, Glb.dataMgr.CurrentSkinIndex);
        Assert.True(items[1].GetComponent<SkinItem>().itemTick.activeSelf);
        // Playing with the newly chosen Minions skin for the first time sets its
        // SkinUnlockHasShown flag and shows the unlock banner.
        Run("click SkinUI/closeBtn", "click classicalBtn", "wait 0.5");
        Assert.Equal("Minions", Glb.playerGO.GetComponent<MeshRenderer>().material.name);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockHasShown_Minions"));
        Assert.True(Glb.mainUiScript.levelUI.skinUnlockBg.gameObject.activeSelf);
    }

    [Fact]
    public void Job09_SettingsSubmitTheUserInfoAndVolumesReachTheLoader()
    {
        StartGame();
        Run("click settingBtn");
        SettingUI setting = Glb.mainUiScript.settingUI;
        Assert.Equal(WelvaBexRank.getSelfInfo(Tools.mode_id).user_name, setting.nameInput.text);
        // The music slider starts at 0.8.
        Assert.Equal(0.8f, setting.musicSld.value);
        Run("click confirmBtn");
        // Offline, confirming shows the update-failed toast and still closes the settings panel.
        Assert.True(Logged("Toast: 更新用户信息失败，请检查网络"));
        Assert.False(setting.gameObject.activeSelf);
        MsgDispatcher.SendLogicMsg(null, "EVENTNAME_SET_SOUND", 0.5f);
        Assert.Equal(0.5f, Source(SoundManager.AudioSourceType.SFX_Player).volume);
    }

    [Fact]
    public void Job10_SignInShowsRewardsAndAnswersTheSignIn()
    {
        StartGame();
        SignInUI signIn = Glb.mainUiScript.signInUI;
        Assert.False(signIn.gameObject.activeSelf);
        // The sign-in panel is given seven SignInItem objects and two state sprites before it is
        // activated, and it is expected to fill them in on activation.
        signIn.itemScripts = Enumerable.Range(0, 7).Select(i => PlayerLoop.CreateBlank("day" + i).GetComponent<SignInItem>()).ToArray();
        signIn.stateImages = new[] { new Sprite(), new Sprite() };
        signIn.gameObject.SetActive(true);
        // The seven daily rewards are 5, 10, 15, 20, 25, 30 and 50 diamonds, with no day ticked
        // yet.
        Assert.Equal(new[] { "x5", "x10", "x15", "x20", "x25", "x30", "x50" }, signIn.itemScripts.Select(i => i.diamondNum.text));
        Assert.True(signIn.itemScripts.All(i => i.content.activeSelf && !i.tickImage.gameObject.activeSelf));
        Assert.False(signIn.signInButton.interactable);
        // Calling the handler directly bypasses the non-interactable button. The sign-in then
        // fails with the network toast and leaves the balance at 50.
        Run("call SignInUI OnSignInButton");
        Assert.True(Logged("Toast: 网络异常，签到失败"));
        Assert.Equal(50, Diamonds);
    }

    [Fact]
    public void Job11_EndlessEndSubmitsTheScoreAndTheRankShowsTheUnrankedPlayer()
    {
        StartGame();
        FailUI fail = Glb.resMgr.failUIGO.GetComponent<FailUI>();
        Run("click infinBtn", "wait 1", "trigger BreakTrigger", "trigger Obstacle_Death", "call LevelUI OnReviveCancel");
        // An endless run ends on the infinEnd part of the fail screen, not on classicEnd, and the
        // score upload logs the missing week rank and the network error.
        Assert.True(fail.infinEnd.activeSelf && !fail.classicEnd.activeSelf);
        Assert.True(Logged("WeekRank is null!"));
        Assert.True(Logged("NETWORK ERROR!!!"));
        Run("click showAllRankBtn");
        // With no rank data, the player's own row is marked as unranked and carries their name,
        // and six empty rank rows fill the list.
        Assert.Equal("未上榜", TextOf("numRank"));
        Assert.Equal(WelvaBexRank.getSelfInfo(Tools.mode_id).user_name, TextOf("userName"));
        Assert.Equal(6, PlayerLoop.SceneObjects().Count(go => go.activeInHierarchy && go.name.StartsWith("RankItem_Empty")));
    }

    [Fact]
    public void Job12_WinScreenRatingPromptAndShare()
    {
        StartGame();
        Run("click storyBtn", "touch", "collide Finish", "wait 3.5");
        WinUI win = Glb.resMgr.winUIGO.GetComponent<WinUI>();
        // The share button stays hidden on the story win screen.
        Assert.False(win.shareButton.gameObject.activeSelf);
        win.EnableCommentTip(true);
        Run("call WinUI AcceptRating");
        Assert.False(win.commentTip.activeSelf);
        Assert.True(win.IsCommentTipClosed);
        // Accepting the rating prompt closes it, marks it closed and clears the static
        // allowAwakenAds flag. It does not set the Minions unlock flag.
        Assert.False(DataManager.allowAwakenAds);
        Assert.Equal(0, PlayerPrefs.GetInt("SkinUnlockShow_Minions"));
        win.EnableCommentTip(true);
        win.IsCommentTipClosed = false;
        Run("call WinUI DenyRating");
        Assert.True(win.IsCommentTipClosed && !win.commentTip.activeSelf);
        Run("call WinUI OnShareBtnClicked");
        Assert.True(Logged("eventNum,share_start"));
        // allowAwakenAds is static, so neither the fresh scene nor the fresh PlayerPrefs restore
        // it; it is set back here so that later tests start with awaken ads allowed.
        DataManager.allowAwakenAds = true;
    }

    [Fact]
    public void Job13_BackKeyStartsTheExitFlowOnTheMenuAndPausesInPlay()
    {
        StartGame();
        // On the main menu, the back key keeps the menu open and does not request quitting the
        // application.
        Run("back");
        Assert.True(Glb.resMgr.mainUIGO.activeSelf);
        Assert.False(PlayerLoop.QuitRequested);
        // During play, the back key opens the pause screen, just as the pause button does.
        Run("click classicalBtn", "wait 1", "back");
        Assert.True(Glb.resMgr.pauseUIGO.activeSelf);
        Assert.Equal(GameController.GameState.Pause, Glb.gameCtrl.CurGameState);
        Run("click resumeBtn");
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);
    }

    [Fact]
    public void Job14_SdkWrapperCallsAnswerAsTheOfflineSdk()
    {
        // A backslash escapes an ampersand inside a value, so user_name reads A&B. The bracketed
        // part holds the goods list, which gives goods 1001 a count of 3.
        var param = new LyParam("user_id=7&user_name=A\\&B&goodses=[id=1001&num=3]");
        Assert.Equal("A&B", param.getString("user_name"));
        GameUserInfo user = GameUserInfo.fromString(param.toString());
        Assert.Equal(3, user.goodses[1001]);
        Assert.Equal("user_id=7&user_name=AB&sex=0&head_id=", user.toString());
        // The balance is 50 + 5 = 55, so using 56 fails and using exactly 55 succeeds.
        WelvaBexRank.setDefaultGoodsNum(Tools.mode_id, 1001, 50);
        WelvaBexRank.addSelfGoods(Tools.mode_id, 1001, 5);
        Assert.False(WelvaBexRank.useSelfGoods(Tools.mode_id, 1001, 56));
        Assert.True(WelvaBexRank.useSelfGoods(Tools.mode_id, 1001, 55));
        Assert.False(LyAds.isAdReady("banner"));
        // Offline, no ad is ready and a position parameter returns the default it is given.
        Assert.Equal(3, LyAds.getAdPositionParamInt("pause", "startLevel", 3));
        LyAnalytics.eventNum("count_test");
        Assert.True(Logged("eventNum,count_test"));
        Assert.Equal(PayOperator.Unknown, LyPay.getPayOperator());
        Assert.Equal(-1, LyPay.getGiftId("gift"));

        // init comes before orderPay, and the answer is not delivered until the next frame runs on
        // the test's own thread. It is a Fail answer that carries the userdata back unchanged.
        SdkLoader.init();
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        var answers = new List<PayResponse>();
        LyPay.orderPay(12, "order&1", r => { Assert.Equal(mainThread, Thread.CurrentThread.ManagedThreadId); answers.Add(r); });
        Assert.Empty(answers);
        PlayerLoop.RunFrame();
        PayResponse answer = Assert.Single(answers);
        Assert.Equal(PayResult.Fail, answer.payResult);
        Assert.Equal("order&1", answer.userdata);

        var order = new List<int>();
        // The inner action is queued from inside a main-thread action, so two frames are run. The
        // assert then checks that the outer action ran before the inner one.
        LyThread.runOnAppMainThread(() => { order.Add(1); LyThread.runOnAppMainThread(() => order.Add(2)); });
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        Assert.Equal(new[] { 1, 2 }, order);
    }

    [Fact]
    public void Job15_ToolsReadTablesWriteClassesAndPoolObjects()
    {
        string[] names = null, types = null;
        string csv = File.ReadAllText(Path.Combine(Application.dataPath, "assets", "Level.csv"));
        // LoadFile fills names and types through the ref arguments. GetInt reads the row keyed "2"
        // at column 1, which is expected to be 16.
        Dictionary<string, string[]> table = CSVReader.Instance.LoadFile(csv, ref names, ref types);
        Assert.Equal(16, CSVReader.Instance.GetInt(table, "2", 1));
        var level = (Level)DataManager.Instance.GetCurrentData(GameDataType.Level, "story1");
        Assert.Equal(12, level.FloorOfGirl);
        Assert.True(DataManager.Instance.IsAdsCanShow(DataManager.AdsType.pause));

        string folder = Path.Combine(WPath.CsvCreateClassPath, "classes") + "/";
        Directory.CreateDirectory(folder);
        DataClassCreator.CreateClass(folder, "Level", names, types);
        string source = File.ReadAllText(folder + "Level.cs");
        // The generated Level class is compiled with Roslyn against every assembly the test
        // runtime trusts. An empty abstract GameData is appended so that the generated code's
        // references to it resolve; any error diagnostic fails the test.
        var compilation = CSharpCompilation.Create("Generated", new[] { CSharpSyntaxTree.ParseText(source + "public abstract class GameData { }") },
            ((string)System.AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(p => MetadataReference.CreateFromFile(p)),
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        Assert.Empty(compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error));
        Assert.Equal(Application.streamingAssetsPath + "/WAB/Android", WPath.ABBuildOutPutDir(RuntimePlatform.Android));

        // A recycled object is deactivated, and the next request for the same name returns that
        // same object, active again.
        GameObject piece = WObjectPool.Instance.GetObj("Floor_Ring");
        PlayerLoop.RunFrame();
        WObjectPool.Instance.RecycleObj(piece);
        Assert.False(piece.activeSelf);
        Assert.Same(piece, WObjectPool.Instance.GetObj("Floor_Ring"));
        Assert.True(piece.activeSelf);
        Assert.Equal("Floor_Ring", WObjectPool.Instance.GetPrefab("Floor_Ring").name);

        GlobalManager first = GlobalManager.Instance;
        Assert.Same(first, GlobalManager.Instance);
        WSingletonCreator.IsUnitTestMode = true;
        // With IsUnitTestMode set, disposing the GlobalManager singleton takes effect at once: the
        // object compares equal to null and Instance builds a new one. The flag is turned off
        // straight away so it does not reach later code.
        first.Dispose();
        WSingletonCreator.IsUnitTestMode = false;
        Assert.True(first == null);
        Assert.NotSame(first, GlobalManager.Instance);
        MonoProbe probe = MonoProbe.Instance;
        Assert.Same(probe, MonoProbe.Instance);
        // The MonoBehaviour singleton only compares equal to null after a frame has run, and
        // Instance then builds a new one.
        probe.Dispose();
        PlayerLoop.RunFrame();
        Assert.True(probe == null);
        Assert.NotSame(probe, MonoProbe.Instance);
    }

    /// <summary>
    /// This empty subclass gives the test a WMonoSingleton type of its own, which the game never
    /// creates.
    /// </summary>
    class MonoProbe : WMonoSingleton<MonoProbe>
    {
    }

    [Fact]
    public void Job16_GradientBackgroundTakesThePaletteColours()
    {
        StartGame();
        Material material = Glb.mainUiScript.bgController.bgImage.material;
        // The background image's gradient material must carry the palette's top and bottom
        // colours, which must be set and different from each other.
        Assert.Equal(MatColorManager.Instance.BgTopColor, material.GetColor("_TopColor"));
        Assert.Equal(MatColorManager.Instance.BgBottomColor, material.GetColor("_BottomColor"));
        Assert.NotEqual(default(Color), MatColorManager.Instance.BgTopColor);
        Assert.NotEqual(MatColorManager.Instance.BgTopColor, MatColorManager.Instance.BgBottomColor);
    }

    [Fact]
    public void Job17_DragHidesTheArrowsAndTheScrollViewSnapsToAPage()
    {
        StartGame();
        var switchUI = PlayerLoop.CreateBlank("SkinSwitch").AddComponent<SwitchUI>();
        // Beginning a drag hides both switch arrows, and ending it shows them again.
        switchUI.OnBeginDrag(new PointerEventData());
        Assert.False(switchUI.toLeft.activeSelf || switchUI.toRight.activeSelf);
        switchUI.OnEndDrag(new PointerEventData());
        Assert.True(switchUI.toLeft.activeSelf && switchUI.toRight.activeSelf);

        var pages = PlayerLoop.CreateBlank("Pages").AddComponent<ThreePages>();
        // One frame is run before the first drag on the pages.
        PlayerLoop.RunFrame();
        pages.OnBeginDrag(new PointerEventData());
        Assert.False(switchUI.toLeft.activeSelf || switchUI.toRight.activeSelf);
        ScrollRect rect = pages.GetComponent<ScrollRect>();
        rect.horizontalNormalizedPosition = 0.6f;
        pages.OnEndDrag(new PointerEventData());
        // The three pages sit at 0, 0.5 and 1. Releasing at 0.6 picks the nearest page, page 1
        // (0.1 away, against 0.6 and 0.4), and brings back the left arrow. Three seconds later the
        // view has eased to about 0.5.
        Assert.Equal(1, pages.GetCurrPosIndex());
        Assert.True(switchUI.toLeft.activeSelf);
        Run("wait 3");
        Assert.InRange(rect.horizontalNormalizedPosition, 0.49f, 0.51f);
    }

    /// <summary>A scroll view of three pages, as a screen's own subclass sets them.</summary>
    class ThreePages : ScrollViewManager
    {
        /// <summary>
        /// The page stops are normalized horizontal positions; a drag ends by snapping to the
        /// nearest of them.
        /// </summary>
        public override void SetPageInfo()
        {
            pageListHori.AddRange(new[] { 0f, 0.5f, 1f });
        }
    }
}
