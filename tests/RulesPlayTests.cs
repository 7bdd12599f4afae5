/*
 * Rules of play driven through the host: level and endless scoring and the invincible combo, the
 * revive price and count, the skin unlock conditions, and the countdown text.
 */
using EvriDor.Managers;
using EvriDor.UI;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

public class RulesPlayTests : GameTest
{
    static GlobalManager Glb
    {
        get { return GlobalManager.Instance; }
    }

    /// <summary>
    /// The setter writes the balance, so a test can set it before a death to test the revive price.
    /// </summary>
    static int Diamonds
    {
        get { return WelvaBexRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001); }
        set { WelvaBexRank.setSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, value); }
    }

    const string Break = "trigger BreakTrigger";

    [Fact]
    public void LevelBlocksScoreLevelTimesComboAndTheThirdMakesInvincible()
    {
        PlayerPrefs.SetInt("HighestLevel", 4);
        StartGame();
        Run("click classicalBtn", "wait 1", Break, Break);
        // From HighestLevel 4, play starts at level 4, and each break is worth level × its place
        // in the combo: 4 + 8. The third break adds 12 (total 24) and makes the ball invincible.
        Assert.Equal(4 + 8, Glb.PlayerScore);
        Assert.False(Glb.IsPlayerInvincible);
        Run(Break);
        Assert.Equal(4 + 8 + 12, Glb.PlayerScore);
        Assert.True(Glb.IsPlayerInvincible);
        // Hitting Ground ends the combo, so the next break is worth 4 again: 24 + 4 = 28.
        Run("collide Ground", Break);
        Assert.Equal(24 + 4, Glb.PlayerScore);
    }

    [Fact]
    public void EndlessBaseRisesAfterFifteenBlocksAndMultipliesTheCombo()
    {
        StartGame();
        Run("click infinBtn", "wait 1");
        // Fifteen breaks, each ended by a Ground collision, are worth 1 each with the multiplier
        // at 1. The sixteenth is still worth 1 and raises the multiplier to 2.
        for (int i = 0; i < 15; i++)
            Run(Break, "collide Ground");
        Assert.Equal(15, Glb.PlayerIniScore);
        Assert.Equal(1, Glb.dataMgr.CurrentIniComboCount);
        Run(Break, "collide Ground");
        Assert.Equal(16, Glb.PlayerIniScore);
        Assert.Equal(2, Glb.dataMgr.CurrentIniComboCount);
        // Two breaks in one combo with multiplier 2 are worth 2 and 4: 16 + 2 + 4 = 22. Only the
        // third break in the combo makes the ball invincible.
        Run(Break, Break);
        Assert.Equal(16 + 2 + 4, Glb.PlayerIniScore);
        Assert.False(Glb.IsPlayerInvincible);
        Run(Break);
        Assert.True(Glb.IsPlayerInvincible);
    }

    [Theory]
    [InlineData(10, GameController.GameState.Pause, false)]
    [InlineData(9, GameController.GameState.End, true)]
    public void DeathOffersAReviveOnlyFromTenDiamonds(int diamonds, GameController.GameState state, bool failShown)
    {
        StartGame();
        Run("click classicalBtn", "wait 1");
        Diamonds = diamonds;
        Run("trigger Obstacle_Death");
        Assert.Equal(state, Glb.gameCtrl.CurGameState);
        Assert.Equal(failShown, Glb.resMgr.failUIGO.activeSelf);
        Assert.Equal(diamonds, Diamonds);
    }

    [Fact]
    public void OneRevivePerRunAndTheRevivedBallIgnoresDeath()
    {
        StartGame();
        Run("click classicalBtn", "wait 1");
        Diamonds = 30;
        // The revive costs 10 (30 → 20). While invincible, the second death is ignored and play
        // goes on.
        Run("trigger Obstacle_Death", "call LevelUI OnReviveConfirm", "trigger Obstacle_Death");
        Assert.True(Glb.IsPlayerInvincible);
        Assert.Equal(GameController.GameState.Playing, Glb.gameCtrl.CurGameState);

        // Once invincibility is off, the next death ends the run without a second offer, even
        // though 20 diamonds would pay for one.
        Run("call GlobalManager DisableInvincible", "trigger Obstacle_Death");
        Assert.Equal(GameController.GameState.End, Glb.gameCtrl.CurGameState);
        Assert.True(Glb.resMgr.failUIGO.activeSelf);
        Assert.Equal(20, Diamonds);
    }

    static SkinData.ItemShowType SkinState(int index)
    {
        // Index 0 is the default skin, 1 Minions, 2 Football, 3 Watermelon and 4 Planet. Index
        // skinName.Length is the first item past the named skins, which is not for sale.
        return Glb.resMgr.skinUIGO.GetComponent<SkinUI>().items[index].GetComponent<SkinItem>().curType;
    }

    // Minions is "Level,5", Watermelon "Level,10".
    [Theory]
    [InlineData(5, 0, SkinData.ItemShowType.HasGet)]
    [InlineData(4, 0, SkinData.ItemShowType.NoGet)]
    [InlineData(4, 1, SkinData.ItemShowType.HasGet)]
    public void LevelSkinsUnlockByHighestLevelOrTheMinionsFlag(int highestLevel, int minionsFlag, SkinData.ItemShowType minions)
    {
        PlayerPrefs.SetInt("HighestLevel", highestLevel);
        PlayerPrefs.SetInt("SkinUnlockShow_Minions", minionsFlag);
        StartGame();
        Run("click skinBtn");
        Assert.Equal(minions, SkinState(1));
        Assert.Equal(SkinData.ItemShowType.NoGet, SkinState(3));
        Assert.Equal(SkinData.ItemShowType.HasGet, SkinState(0));
        Assert.Equal(SkinData.ItemShowType.NoSale, SkinState(SkinData.skinName.Length));
    }

    // Football is "IniScore,500", Planet "IniScore,1500".
    [Theory]
    [InlineData("500", SkinData.ItemShowType.HasGet)]
    [InlineData("499", SkinData.ItemShowType.NoGet)]
    [InlineData(null, SkinData.ItemShowType.NoGet)]
    [InlineData("no user info", SkinData.ItemShowType.NoGet)]
    public void ScoreSkinsUnlockByTheEndlessScore(string score, SkinData.ItemShowType football)
    {
        StartGame();
        if (score == "no user info")
            WelvaBexRank.defaultUserInfo = null;
        else
            WelvaBexRank.defaultUserInfo.score = score;
        Run("click skinBtn");
        Assert.Equal(football, SkinState(2));
        Assert.Equal(SkinData.ItemShowType.NoGet, SkinState(4));
    }

    [Theory]
    [InlineData(60f, "1 : 00")]
    [InlineData(105.5f, "1 : 45")]
    [InlineData(9.9f, "0 : 09")]
    public void CountdownTextShowsMinutesAndTwoDigitSeconds(float seconds, string text)
    {
        StartGame();
        Run("click classicalBtn", "wait 1");
        LevelUI ui = Glb.mainUiScript.levelUI;
        ui.UpdateRemainTime(seconds);
        Assert.Equal(text, ui.remainTime.text);
    }

    [Fact]
    public void CountdownTurnsRedFromFourSecondsAndSoundsOncePerWarning()
    {
        StartGame();
        Run("click classicalBtn", "wait 1");
        LevelUI ui = Glb.mainUiScript.levelUI;
        AudioSource sfx = SoundManager.Instance.transform.Find("SFX_Effects_2").GetComponent<AudioSource>();
        // The normal timer colour is set to white, so leaving the warning range can be checked
        // against a known colour.
        ui.timerTextColor = Color.white;

        // The warning starts at 4 s or less: 4.1 stays white, while 4 turns the text red and puts
        // CountDown3s on SFX_Effects_2.
        ui.UpdateRemainTime(4.1f);
        Assert.Equal(Color.white, ui.remainTime.color);
        Assert.Null(sfx.clip);
        ui.UpdateRemainTime(4f);
        Assert.Equal(Color.red, ui.remainTime.color);
        Assert.Equal("CountDown3s", sfx.clip.name);

        // The clip is cleared so the test can see whether the sound is set again. Staying in the
        // warning range (3 s) sets nothing, but leaving it at 5 s and coming back at 2 s sounds it
        // again.
        sfx.clip = null;
        ui.UpdateRemainTime(3f);
        Assert.Equal(Color.red, ui.remainTime.color);
        Assert.Null(sfx.clip);
        ui.UpdateRemainTime(5f);
        Assert.Equal(Color.white, ui.remainTime.color);
        ui.UpdateRemainTime(2f);
        Assert.Equal("CountDown3s", sfx.clip.name);
    }
}
