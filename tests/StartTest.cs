using Xunit;

public class StartTest : GameTest
{
    [Fact]
    public void StartShowsMainMenuWithDefaultDiamonds()
    {
        StartGame();
        string screen = Run("show");
        Assert.Contains("Text diamondNum: 50", screen);
        Assert.Contains("Button classicalBtn", screen);
        Assert.True(Logged("Android com.unity3d.player.UnityPlayer.currentActivity.handleAdsMessenge(openAd,splash)"));
    }
}
