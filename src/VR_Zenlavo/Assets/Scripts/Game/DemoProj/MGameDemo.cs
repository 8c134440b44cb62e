/*
 * Demo game module that declares seven directive names for ICore and answers each one only by
 * logging a message. It holds no other state.
 */
using DockStation;

public class MGameDemo : MGame
{
    private const string DIR_STARTSCREEN = "OnStartScreen";
    private const string DIR_LOADINGSTART = "LoadingStart";
    private const string DIR_ONLOADING = "OnLoading";
    private const string DIR_LOADINGABORT = "LoadingAbort";
    /// <summary>
    /// The value is "LoadingFinished", which differs from the constant's name, so senders must use
    /// that exact string.
    /// </summary>
    private const string DIR_LOADINGFINISH = "LoadingFinished";
    private const string DIR_GAMELAUNCH = "GameLaunch";
    private const string DIR_GAMEABORT = "GameAbort";

    #region Init...
    public override string[] listOfCoreDerectives
    {
        get
        {
            // A new array is built on every read. The order only affects how the list is reported,
            // not how directives are matched.
            return new string[]
            {
                DIR_STARTSCREEN,
                DIR_LOADINGSTART,
                DIR_ONLOADING,
                DIR_LOADINGFINISH,
                DIR_LOADINGABORT,
                DIR_GAMELAUNCH,
                DIR_GAMEABORT
            };
        }
    }

    #region Awake
    protected override void Awake()
    {
        base.Awake();
    }

    protected override bool Initialization()
    {
        return base.Initialization();
    }
    #endregion

    public override void LaunchModule()
    {
        base.LaunchModule();
    }
    #endregion

    #region Directives
    /// <summary>
    /// Matching is exact and case-sensitive. Unknown directives fall through and do nothing. Each
    /// handler returns right away, so at most one handler runs per call.
    /// </summary>
    protected override void SendDirective(string directive)
    {
        base.SendDirective(directive);

        if (directive == DIR_STARTSCREEN)
        {
            OnStartScreen();
            return;
        }

        if (directive == DIR_LOADINGSTART)
        {
            LoadingStart();
            return;
        }

        if (directive == DIR_ONLOADING)
        {
            OnLoading();
            return;
        }

        if (directive == DIR_LOADINGABORT)
        {
            LoadingAbort();
            return;
        }

        if (directive == DIR_LOADINGFINISH)
        {
            LoadingFinish();
            return;
        }

        if (directive == DIR_GAMELAUNCH)
        {
            GameLaunch();
            return;
        }

        if (directive == DIR_GAMEABORT)
        {
            GameAbort();
            return;
        }
    }

    private void OnStartScreen()
    {
        DebugMessage("ON START SCREEN");
    }

    private void LoadingStart()
    {
        DebugMessage("LOADING STARTED");
    }

    private void OnLoading()
    {
        DebugMessage("LOADING IN PROCESS");
    }

    private void LoadingAbort()
    {
        DebugMessage("LOADING ABORTED");
    }

    private void LoadingFinish()
    {
        DebugMessage("LOADING FINISHED");
    }

    private void GameLaunch()
    {
        DebugMessage("GAME LAUNCHED");
    }

    private void GameAbort()
    {
        DebugMessage("GAME ABORTED");
    }
    #endregion
}
