/*
 * Drives the stage scene's ad manager through host commands and checks, mostly by counting lines
 * in the captured log, which provider shows each interstitial, when rewards fire and how banners
 * are placed. Each test gets a fresh log, so every count starts from zero.
 */
using DockStation;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests : SceneTest
{
    private const string AdMobShown = "AdMob: interstitial ca-app-pub-3940256099942544/1033173712 shown";
    private const string UnityShown = "Unity Ads: video shown";
    private IADManager Ads => host.ads;

    /// <summary>
    /// Splitting on the text gives one more piece than it has occurrences, e.g. "a X b X c" splits
    /// into three pieces, so the count is 2.
    /// </summary>
    private int Count(string text) => Log.Split(text).Length - 1;

    [Fact]
    public void InterstitialsByProviderName()
    {
        Load("stage");
        // Two admob requests in a row show only once at first; the second is shown only after the
        // next frame.
        Run("ad interstitial admob", "ad interstitial admob");
        Assert.Equal(1, Count(AdMobShown));
        Run("frames 1");
        Assert.Equal(2, Count(AdMobShown));

        // Both the unity and the default request end up on the unity provider, so two unity shows
        // are expected.
        Run("ad interstitial unity", "ad interstitial default");
        Assert.Equal(2, Count(UnityShown));

        // With the private unity priority set to zero, each of the five random requests goes to
        // admob, taking its count from 2 to 7 while unity stays at 2.
        Set(host.ads, "priorityUnityAD", 0u);
        for (int i = 0; i < 5; i++)
            Run("ad interstitial random", "frames 1");
        Assert.Equal(2, Count(UnityShown));
        Assert.Equal(7, Count(AdMobShown));
    }

    [Fact]
    public void UnityFallsBackToAdMobWhenNotReady()
    {
        // The host is built without the warm-up frame, so the game id is cleared before the unity
        // provider ever becomes ready, and the unity request falls back to admob.
        host = new Host("stage");
        Advertisement.gameId = null;
        Run("frames 1", "ad interstitial unity");
        Assert.Equal(0, Count(UnityShown));
        Assert.Equal(1, Count(AdMobShown));
    }

    [Fact]
    public void RewardFollowsAFinishedUnityAdOrAClosedAdMobAd()
    {
        Load("stage");
        int rewards = 0;
        // A finished unity ad rewards at once; skipped and failed results give nothing, and
        // "default" is routed to unity as well.
        Ads.ShowRewardInterstitial(() => rewards++, "unity");
        Assert.Equal(1, rewards);
        Advertisement.nextResult = ShowResult.Skipped;
        Ads.ShowRewardInterstitial(() => rewards++, "default");
        Advertisement.nextResult = ShowResult.Failed;
        Ads.ShowRewardInterstitial(() => rewards++, "unity");
        Assert.Equal(1, rewards);

        // An admob reward comes only after a frame, once the ad has closed.
        Ads.ShowRewardInterstitial(() => rewards++, "admob");
        Assert.Equal(1, rewards);
        Run("frames 1");
        Assert.Equal(2, rewards);
    }

    [Fact]
    public void BannersByPositionAndProvider()
    {
        Load("stage");
        Assert.Equal(new[] { "admob", "unity" }, Ads.GetADProviders());
        Assert.Equal(new[] { "Top", "Bottom", "TopLeft", "TopRight", "BottomLeft", "BottomRight" }, Ads.GetBannerPositions());
        // Banners are keyed by name, and the one "defaultBanner" key is reused, so showing again
        // moves the banner rather than adding one.
        var banners = admob.Admob.Instance().banners;

        Run("ad banner default default");
        Assert.Equal(admob.AdPosition.TOP_CENTER, banners["defaultBanner"]);
        Run("ad banner BottomRight admob");
        Assert.Equal(admob.AdPosition.BOTTOM_RIGHT, banners["defaultBanner"]);
        // Unity has no banner, so both the hide and the show log a warning and leave the admob
        // banner where it was.
        Run("ad hide unity", "ad banner Top unity");
        Assert.Equal(2, Count("Warning: There is no banner from UnityAD"));
        Assert.Equal(admob.AdPosition.BOTTOM_RIGHT, banners["defaultBanner"]);
        Run("ad hide default");
        Assert.Empty(banners);
    }

    [Fact]
    public void UnityAdShowsAgainAfterTheTimer()
    {
        Load("stage");
        // After an admob interstitial, 119 one-second frames show no unity ad, the 120th shows
        // one, and 120 more show the next.
        Run("ad interstitial admob", "frames 119 1");
        Assert.Equal(0, Count(UnityShown));
        Run("frames 1 1");
        Assert.Equal(1, Count(UnityShown));
        Run("frames 120 1");
        Assert.Equal(2, Count(UnityShown));
    }
}
