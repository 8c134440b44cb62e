/*
 * Plays through the stage game's flow with directives, tap, goal and axis commands, and checks
 * object visibility, the camera feed, ball objects and the score text. Each test starts by loading
 * the stage with one warm-up frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : SceneTest
{
    /// <summary>
    /// Reads the score text shown as throws / goals / percent.
    /// </summary>
    private static string Score => Find("ScoreText").GetComponent<Text>().text;

    [Fact]
    public void StageFlow()
    {
        Load("stage");
        Assert.True(Find("CameraScreen").activeSelf);
        // Start screen followed by abort hides both the model and the camera screen; loading start
        // brings the camera back with its feed playing.
        Run("press OnStartScreen", "press GameAbort");
        Assert.False(Find("Model").activeSelf);
        Assert.False(Find("CameraScreen").activeSelf);
        Run("press LoadingStart");
        Assert.True(Find("CameraScreen").activeSelf);
        Assert.True(((WebCamTexture)Find("CameraScreen").GetComponent<Renderer>().material.mainTexture).isPlaying);

        // Two taps and one goal give "2 / 1 / 50%"; loading again resets the score, clears all
        // balls and replaces the model with an inactive prefab clone at (0, 0, 5).
        Run("press OnLoading", "tap", "goal", "tap", "frames 1");
        Assert.Equal("2 / 1 / 50%", Score);
        Run("press OnLoading", "frames 1");
        Assert.Equal("0 / 0 / 0%", Score);
        Assert.Empty(GameObject.FindGameObjectsWithTag("ball").Concat(GameObject.FindGameObjectsWithTag("ball DROPED")));
        Assert.Null(Find("Model"));
        GameObject model = Find("ModelPrefab(Clone)");
        Assert.False(model.activeSelf);
        Near(new Vector3(0, 0, 5), model.transform.position);

        Run("press LoadingFinished");
        Assert.True(model.activeSelf);
        Run("press LoadingAbort");
        Assert.False(Find("CameraScreen").activeSelf);
    }

    [Fact]
    public void ScoringCountsThrowsAndGoalsAndAsksForAnAdAtTheFiftiethBall()
    {
        Load("stage");
        Run("press OnLoading", "frames 1");
        Assert.Equal("0 / 0 / 0%", Score);
        // Two goal commands for the one ball in flight count as one goal, and 1 of 3 shows as 33%.
        Run("tap", "frames 30", "goal", "goal", "tap", "tap");
        Assert.Equal("3 / 1 / 33%", Score);
        GameObject ball = GameObject.FindGameObjectsWithTag("ball DROPED").Single();
        // The expected z is 10 × 32 / 60, about 5.33.
        Near(new Vector3(0, 1, 10 * 32 / 60f), ball.transform.position);

        // The loop taps 46 more times, bringing throws to 49 with no ad request; the 50th tap asks
        // for a random ad.
        for (int i = 3; i < 49; i++)
            Run("tap");
        Assert.DoesNotContain("prov=random", Log);
        Run("tap");
        Assert.Contains("Ad request. prov=random", Log);
    }

    [Fact]
    public void SwipingStopsThrowsUntilItEnds()
    {
        Load("stage");
        // While the vertical swipe is held, a tap throws nothing; once the swipes are released, a
        // tap throws exactly one ball.
        Run("press OnLoading", "axis vertical 0.5", "frames 1", "tap");
        Assert.Empty(GameObject.FindGameObjectsWithTag("ball"));
        Run("axis vertical 0", "axis horizontal 1", "frames 1", "axis horizontal 0", "frames 1", "tap");
        Assert.Single(GameObject.FindGameObjectsWithTag("ball"));
    }
}
