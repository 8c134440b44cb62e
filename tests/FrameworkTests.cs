/*
 * Checks the station and module framework: directives reaching the cores that handle them,
 * required versus optional interface dependencies, settings applied before initialization, and how
 * debug messages are formatted.
 */
using DockStation;
using UnityEngine;
using Xunit;

public class FrameworkTests : SceneTest
{
    /// <summary>
    /// Logs a message with braces but no arguments, which would not survive being used as a format
    /// string.
    /// </summary>
    private class BracesModule : Module
    {
        public override void LaunchModule() => DebugMessage("{\"reward\": {0}}");
    }

    [Fact]
    public void DemoCoreTakesItsDirectivesOnly()
    {
        Load("demo");
        // Seven directives each produce a demo line in order; Pause has no core to take it and
        // gives a warning, and EndsWith requires these to be the last lines.
        Run("press OnStartScreen", "press LoadingStart", "press OnLoading", "press LoadingAbort",
            "press LoadingFinished", "press GameLaunch", "press GameAbort", "press Pause");
        Assert.EndsWith("MGameDemo: ON START SCREEN\nMGameDemo: LOADING STARTED\nMGameDemo: LOADING IN PROCESS\n"
            + "MGameDemo: LOADING ABORTED\nMGameDemo: LOADING FINISHED\nMGameDemo: GAME LAUNCHED\nMGameDemo: GAME ABORTED\n"
            + "Warning: Station: no core takes the directive \"Pause\"\n", Log);
    }

    [Fact]
    public void MissingRequiredInterfaceStopsLaunchButOptionalDoesNot()
    {
        // The input manager is removed before the first frame, so the simple controller fails its
        // required dependency when launch runs.
        host = new Host("scene7");
        Object.Destroy(Find("InputManager"));
        Run("frames 1");
        Assert.Contains("Error: MController_Simple: no module with interface IInputManager", Log);
        Assert.DoesNotContain("MController_Simple: launched", Log);

        Load("stage", "DeviceCamera");
        // Only the log from the first MInputManager mention onward is searched for errors.
        Assert.DoesNotContain("Error", Log.Substring(Log.IndexOf("MInputManager")));
        Assert.Contains("MGame_Stage: launched", Log);
    }

    [Fact]
    public void ParametersFromSettingsAreSetBeforeInitializationAndResetClearsThem()
    {
        Load("stage");
        Run("ad interstitial admob");
        Assert.Contains("AdMob: interstitial ca-app-pub-3940256099942544/1033173712 shown", Log);
        Run("ad reset");
        // The private field is read by reflection, because reset clears it without any visible
        // output.
        Assert.Equal("", typeof(MAdController).GetField("idInterstitial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.ads));
    }

    [Fact]
    public void DebugMessageWithBracesAndNoArgsIsPrintedAsItIs()
    {
        // Builds a minimal scene by hand, one station and one module, and runs one 0.1 s frame to
        // launch it.
        Engine.Unload();
        new GameObject("Station").AddComponent<Station>();
        new GameObject("Module").AddComponent<BracesModule>();
        Engine.RunFrames(1, 0.1f);
        Assert.Contains("BracesModule: {\"reward\": {0}}", Log);
    }
}
