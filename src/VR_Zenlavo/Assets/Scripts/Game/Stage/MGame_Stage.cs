/*
 * Stage game module: it responds to load and game directives by showing or hiding the device
 * camera view, activating or respawning the model, clearing thrown balls, and wiring swipe input.
 * While swiping, swipes switch the throw system off; releasing a swipe switches it back on.
 * ThrowSystem and Gate callbacks count shots and goals, Update shows the score, and every 50th
 * shot asks the ad manager for an interstitial. Initialization must run before OnLoading, because
 * OnLoading uses inputManager.
 */
using DockStation;
using UnityEngine;
using UnityEngine.UI;

public class MGame_Stage : MGame
{
    private const string DIR_STARTSCREEN = "OnStartScreen";
    private const string DIR_LOADINGSTART = "LoadingStart";
    private const string DIR_ONLOADING = "OnLoading";
    private const string DIR_LOADINGABORT = "LoadingAbort";
    private const string DIR_LOADINGFINISH = "LoadingFinished";
    private const string DIR_GAMELAUNCH = "GameLaunch";
    private const string DIR_GAMEABORT = "GameAbort";

    [SerializeField] private GameObject modelPrefab;
    [SerializeField] private GameObject model;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private bool doReInstatinateModel = false;
    private IDeviceCameraView deviceCameraView;
    [SerializeField] private Text txt_scores;

    int s_balls = 0;
    int s_goals = 0;

    [SerializeField] private ThrowSystem throwSystem;
    [SerializeField] private Gate gate;

    #region Init...
    public override string[] listOfCoreDerectives
    {
        get
        {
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

        // The camera view module is optional, so deviceCameraView may be null, and every use
        // checks for that.
        lstOptionalInterfacesModules.Add(typeof(IDeviceCameraView));
    }

    protected override bool Initialization()
    {
        // inputManager is used without a null check in OnLoading and LoadingAbort, so an
        // IInputManager module is required. adManager is checked before use.
        inputManager = this.GetModuleWithInterface<IInputManager>();
        deviceCameraView = this.GetModuleWithInterface<IDeviceCameraView>();
        adManager = this.GetModuleWithInterface<IADManager>();

        // Assigning rather than adding replaces any callback already set on throwSystem and gate.
        throwSystem.onShot = Increase_Balls;
        gate.onGate = Increase_Goals;
        return base.Initialization();
    }
    #endregion

    public override void LaunchModule()
    {
        base.LaunchModule();
        if (deviceCameraView != null)
        {
            deviceCameraView.Show(true);
        }
    }
    #endregion

    #region Directives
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
        // The model stays hidden until LoadingFinish activates it again.
        model.SetActive(false);
    }

    private void LoadingStart()
    {
        DebugMessage("LOADING STARTED");

        if (deviceCameraView != null)
        {
            deviceCameraView.Show(true);
        }
    }

    private void OnLoading()
    {
        DebugMessage("LOADING IN PROCESS");

        // When re-instantiation is on, the old model is destroyed and a new one is spawned at
        // spawnPoint with the prefab's rotation. The model field then refers to that new instance.
        if (doReInstatinateModel)
        {
            if (model)
                Destroy(model);

            model = Instantiate(modelPrefab, spawnPoint.position, modelPrefab.transform.rotation);
        }

        // Balls are removed under both tags, "ball" and "ball DROPED", so no balls from the
        // previous round remain before the counters reset.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        foreach (var ball in balls)
        {
            Destroy(ball);
        }

        GameObject[] ball_droped = GameObject.FindGameObjectsWithTag("ball DROPED");
        foreach (var ball in ball_droped)
        {
            Destroy(ball);
        }

        s_balls = 0;
        s_goals = 0;

        // Both axes report movement to SwiperMoved, but only the horizontal axis's "onEnd" event
        // switches throwing back on.
        inputManager.SubscribeOnAxis(SWIPER_AXIS_X, SwiperMoved, this);
        inputManager.SubscribeOnAxis(SWIPER_AXIS_Y, SwiperMoved, this);
        inputManager.SubscribeOnEvent(SWIPER_AXIS_X, "onEnd", OnSwiperEnd, this);
    }

    private void LoadingAbort()
    {
        DebugMessage("LOADING ABORTED");

        if (deviceCameraView != null)
        {
            deviceCameraView.Show(false);
        }
        // Throwing is disabled and every subscription made in OnLoading is removed.
        throwSystem.isEnabled = false;

        inputManager.UnsubscribeFromAxis(SWIPER_AXIS_X, this);
        inputManager.UnsubscribeFromAxis(SWIPER_AXIS_Y, this);
        inputManager.UnsubscribeFromEvent(SWIPER_AXIS_X, "onBegin", this);
        inputManager.UnsubscribeFromEvent(SWIPER_AXIS_X, "onEnd", this);
    }

    private void LoadingFinish()
    {
        DebugMessage("LOADING FINISHED");

        model.SetActive(true);
    }

    private void GameLaunch()
    {
        DebugMessage("GAME LAUNCHED");
    }

    private void GameAbort()
    {
        DebugMessage("GAME ABORTED");
        if (deviceCameraView != null)
        {
            deviceCameraView.Show(false);
        }
    }
    #endregion

    private void OnSwiperEnd()
    {
        throwSystem.isEnabled = true;
    }

    /// <summary>
    /// Any nonzero movement on either axis disables throwing. A value of exactly 0 leaves the state
    /// unchanged.
    /// </summary>
    private void SwiperMoved(string axisName, float value)
    {
        if (value != 0)
            throwSystem.isEnabled = false;
    }

    private void Update()
    {
        if (txt_scores)
            txt_scores.text = $"{s_balls} / {s_goals} / {(s_balls == 0 ? 0f : s_goals * 100 / s_balls):F0}%";
    }

    #region Advertising
    private const string SWIPER_AXIS_X = "horizontal";
    private const string SWIPER_AXIS_Y = "vertical";
    private IInputManager inputManager;
    private IADManager adManager;

    public void Increase_Balls()
    {
        s_balls++;
        
        // Shows an ad on the 50th, 100th, 150th shot and so on. OnLoading resets the counter, so
        // the count starts over each round.
        if (adManager != null && s_balls % 50 == 0)
            adManager.ShowInterstitial("random");
    }

    public void Increase_Goals()
    {
        s_goals++;
    }
    #endregion
}
