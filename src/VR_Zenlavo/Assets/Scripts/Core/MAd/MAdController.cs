/*
 * Routes ad requests to two networks: the admob plugin for banners and interstitials, and Unity
 * Ads for interstitials and rewarded video. String requests from IADManager callers are resolved
 * through dicStringToProvider, with "default" and "random" as special values. Awake binds the
 * default interstitial and rewarded handlers once, from the serialized provider choices. Random
 * requests pick a network weighted by priorityAdMob and priorityUnityAD. Every interstitial show
 * restarts a countdown that Update uses to show a Unity interstitial again after showAdTime
 * seconds. Reward callbacks wait in fields until the network reports a close or a finish, then run
 * once and are cleared.
 */
using admob;
using DockStation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class MAdController : Module, IADManager
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
    public enum ADProvider
    {
        AdMob,
        UnityAD
    }
    /// <summary>
    /// Converts this class's AdPosition values to the plugin's integer position constants.
    /// ShowBanner indexes this dictionary directly, so every AdPosition value needs an entry.
    /// </summary>
    private Dictionary<AdPosition, int> adPosition_AdMob = new Dictionary<AdPosition, int>() {
        { AdPosition.TopLeft, admob.AdPosition.TOP_LEFT },
        { AdPosition.Top, admob.AdPosition.TOP_CENTER },
        { AdPosition.TopRight, admob.AdPosition.TOP_RIGHT },
        { AdPosition.BottomLeft, admob.AdPosition.BOTTOM_LEFT },
        { AdPosition.Bottom, admob.AdPosition.BOTTOM_CENTER },
        { AdPosition.BottomRight, admob.AdPosition.BOTTOM_RIGHT }
    };

    /// <summary>
    /// Returned as-is by GetADProviders. The string overloads do not read this array; they look
    /// names up in dicStringToProvider, so the two should hold the same names.
    /// </summary>
    [SerializeField] private string[] adProviders = new string[] { "admob", "unity" };

    #region IAdManager
    string[] IADManager.GetADProviders()
    {
        return adProviders;
    }

    /// <summary>
    /// Checks in this order: a provider key ("admob" or "unity"), then "default", then "random".
    /// Any other string is logged and does nothing. A null provider makes ContainsKey throw.
    /// </summary>
    void IADManager.ShowInterstitial(string provider)
    {
        Debug.Log("Ad request. prov=" + provider, this);

        if (dicStringToProvider.ContainsKey(provider))
            ShowInterstitial(dicStringToProvider[provider]);
        else
        if (provider == "default")
            _Show_Interstitial_Default();
        else
        if (provider == "random")
            ShowInterstitial(true);
    }

    /// <summary>
    /// Resolves the provider string the same way as ShowInterstitial, passing onSuccess along. An
    /// unrecognised string shows nothing and never calls onSuccess.
    /// </summary>
    void IADManager.ShowRewardInterstitial(Action onSuccess, string provider)
    {
        if (dicStringToProvider.ContainsKey(provider))
            ShowInterstitial(onSuccess, dicStringToProvider[provider]);
        else
        if (provider == "default")
            ShowInterstitial(onSuccess);
        else
        if (provider == "random")
            ShowInterstitial(onSuccess, true);
    }
    /// <summary>
    /// Returns the AdPosition names in declaration order, starting "Top", "Bottom". These are the
    /// strings ShowBanner accepts besides "default".
    /// </summary>
    string[] IADManager.GetBannerPositions()
    {
        return Enum.GetNames(typeof(AdPosition));
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException for a name outside
    /// AdPosition. An unknown provider is not ignored: it falls back to default_Banner_provider.
    /// </summary>
    void IADManager.ShowBanner(string position, string provider)
    {
        AdPosition outPos = defaultBannerPosition;
        ADProvider outPro = default_Banner_provider;

        if (position != "default")
            outPos = (AdPosition)(Enum.Parse(typeof(AdPosition), position));

        if (provider != "default" && dicStringToProvider.ContainsKey(provider))
            outPro = dicStringToProvider[provider];

        ShowBanner(outPos, outPro);
    }

    /// <summary>
    /// An unknown or "default" provider falls back to default_Banner_provider, as in ShowBanner.
    /// </summary>
    void IADManager.HideBanner(string provider)
    {
        ADProvider outPro = default_Banner_provider;

        if (provider != "default" && dicStringToProvider.ContainsKey(provider))
            outPro = dicStringToProvider[provider];

        HideBanner(outPro);
    }

    /// <summary>
    /// Empties the banner and interstitial ids. Initialization reads these fields when it calls
    /// initAdmob.
    /// </summary>
    void IADManager.ResetIDs()
    {
        ClearIDs();
    }
    #endregion


    #region General Settings
    [Header("General Settings")]
    [SerializeField] private bool isShowUnityAdInTimer = true;
    /// <summary>
    /// Interval in unscaled seconds. Each _Show_Interstitial_* method resets the countdown to this
    /// value.
    /// </summary>
    [SerializeField] private float showAdTime = 120f;
    /// <summary>
    /// A value of zero or less disarms the timer. Starting at -1 means no timed ad appears until
    /// some interstitial has been requested.
    /// </summary>
    private float curTimeShowAd = -1;
    [SerializeField] private ADProvider default_Banner_provider = ADProvider.AdMob;
    [SerializeField] private ADProvider default_Interstitial_provider = ADProvider.UnityAD;
    [SerializeField] private ADProvider default_Reward_provider = ADProvider.UnityAD;

    /// <summary>
    /// Uses the default string comparer, so "AdMob" or "Unity" do not match.
    /// </summary>
    private Dictionary<string, ADProvider> dicStringToProvider = new Dictionary<string, ADProvider>() {
        { "admob", ADProvider.AdMob },
        { "unity", ADProvider.UnityAD },
    };
    #endregion

    #region AdMob Settings
    [Header("AdMob Settings")]
    [SerializeField] private AdPosition defaultBannerPosition = AdPosition.Bottom;
    [SerializeField] private string idBaner;
    [SerializeField] private string idInterstitial;
    /// <summary>
    /// Set when an AdMob interstitial was requested before it was ready. The next onAdLoaded event
    /// shows the ad and clears the flag.
    /// </summary>
    private bool showIntafterLoad;
    #endregion

    #region AD Priority
    [Header("AD Priority")]
    [SerializeField] private uint priorityAdMob = 1;
    [SerializeField] private uint priorityUnityAD = 1;
    #endregion

    #region Awake — Init...
    private static MAdController inst;
    private Action show_Interstitial_default;
    private Action<Action> show_rewarded_default;
    /// <summary>
    /// Pending reward callbacks, one per network. A new rewarded request for the same network
    /// overwrites a callback that has not yet run.
    /// </summary>
    private Action action_rewarded_UnityAD;
    private Action action_rewarded_AdMob;

    protected override void Awake()
    {
        base.Awake();
        RegisterInterfaces(new Type[] { typeof(IADManager) });

        // A second instance destroys its GameObject and skips SetupDefaultProviders, so its
        // default delegates stay null. The _Default methods check for null before calling them.
        if (inst != null && inst != this)
            Destroy(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            inst = this;
            SetupDefaultProviders();
        }
    }

    /// <summary>
    /// Runs only once, from Awake. Changes made later to default_Interstitial_provider or
    /// default_Reward_provider are not reflected. The default branches handle only values outside
    /// the enum.
    /// </summary>
    private void SetupDefaultProviders()
    {
        switch (default_Interstitial_provider)
        {
            case ADProvider.AdMob:
                show_Interstitial_default = _Show_Interstitial_AdMob;
                break;
            case ADProvider.UnityAD:
                show_Interstitial_default = _Show_Interstitial_UnityAD;
                break;
            default:
                show_Interstitial_default = _Show_Interstitial_AdMob;
                break;
        }
        switch (default_Reward_provider)
        {
            case ADProvider.AdMob:
                show_rewarded_default = _Show_RewardedAd_AdMob;
                break;
            case ADProvider.UnityAD:
                show_rewarded_default = _Show_RewardedAd_UnityAD;
                break;
            default:
                show_rewarded_default = _Show_RewardedAd_UnityAD;
                break;
        }
    }

    #region InitAdMob
    /// <summary>
    /// Passes the current ids to initAdmob, then starts loading an interstitial. The base result is
    /// returned unchanged, so AdMob setup runs whatever the base reports.
    /// </summary>
    protected override bool Initialization()
    {
        bool isInit = base.Initialization();
        Admob.Instance().initAdmob(idBaner, idInterstitial);
        InitInterstitial();
        return isInit;
    }

    public override void LaunchModule()
    {
        base.LaunchModule();
        // Initialises Unity Ads with the gameId from its own settings, and only if it is not
        // initialised yet.
        if (!Advertisement.isInitialized)
            Advertisement.Initialize(Advertisement.gameId);
        DebugMessage("GameID: {0} — isInitialized: {1}", Advertisement.gameId, Advertisement.isInitialized);
    }

    protected override void DoUpdateParameters()
    {
        base.DoUpdateParameters();

        // Pairs each field name with the config key that holds its value.
        dicUpdates.Add(nameof(idBaner), PreBuildConfig.KEYS.AD_ID_ADMOB_BANNER);
        dicUpdates.Add(nameof(idInterstitial), PreBuildConfig.KEYS.AD_ID_ADMOB_INTERSTITIAL);

        string ss = PreBuildConfig.GetParameter(PreBuildConfig.KEYS.AD_BANNER_POSITION, this, string.Empty);
        string[] positions = Enum.GetNames(typeof(AdPosition));
        int posind = Array.IndexOf(positions, ss);
        // Checking the index first means Enum.Parse only ever receives an exact AdPosition name,
        // such as "BottomLeft". An empty or unknown value keeps the serialized position.
        if (!string.IsNullOrEmpty(ss) && posind >= 0)
        {
            defaultBannerPosition = (AdPosition)Enum.Parse(typeof(AdPosition), ss);
            DebugMessage("Parameter \"{0}\" set to \"{1}\"", nameof(defaultBannerPosition), ss);
        }

        DebugMessage("Parameter \"{0}\" set to \"{1}\"", nameof(idBaner), idBaner);
        DebugMessage("Parameter \"{0}\" set to \"{1}\"", nameof(idInterstitial), idInterstitial);
    }

    private void InitInterstitial()
    {
        // The handler must be attached before the first load, so the onAdLoaded event from that
        // load is received.
        Admob.Instance().interstitialEventHandler += onAdMobInterstitialEvent;
        LoadInterstitial_AdMob();
    }

    private void LoadInterstitial_AdMob()
    {
        Admob.Instance().loadInterstitial();
    }

    private void onAdMobInterstitialEvent(string eventName, string msg)
    {
        DebugMessage("handler onAdmobEvent---" + eventName + "   " + msg);
        // onAdLoaded only consumes a pending show request. The flag is cleared even when no show
        // was pending.
        if (eventName == AdmobEvent.onAdLoaded)
        {
            if (showIntafterLoad)
                _Show_Interstitial_AdMob();
            showIntafterLoad = false;
        }
        // The AdMob reward runs when any AdMob interstitial closes while a callback is pending.
        // Closing counts as success; completion is not checked.
        if (eventName == AdmobEvent.onAdClosed && action_rewarded_AdMob != null)
        {
            action_rewarded_AdMob();
            action_rewarded_AdMob = null;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Only Finished pays out. Skipped and Failed leave action_rewarded_UnityAD set
                // until a later Finished or a new rewarded request replaces it.
                if (action_rewarded_UnityAD != null)
                {
                    action_rewarded_UnityAD();
                    action_rewarded_UnityAD = null;
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    #endregion
    #endregion

    #region Public Methods
    public void ClearIDs()
    {
        idBaner = idInterstitial = string.Empty;
    }

    /// <summary>
    /// Показать межстраничную рекламу
    /// </summary>
    public void ShowInterstitial(bool random = true)
    {
        // Here random defaults to true, while the onSuccess overload defaults to false.
        if (random)
            _Show_Interstitial_Random();
        else
            _Show_Interstitial_Default();
    }

    public void ShowInterstitial(ADProvider provider)
    {
        DebugMessage("ShowInterstitial. provider = {0}", provider);
        switch (provider)
        {
            case ADProvider.AdMob:
                _Show_Interstitial_AdMob();
                break;
            case ADProvider.UnityAD:
                _Show_Interstitial_UnityAD();
                break;
            // Reached only for values outside the ADProvider enum.
            default:
                _Show_Interstitial_Default();
                break;
        }
    }

    public void ShowInterstitial(Action onSuccess, bool random = false)
    {
        if (random)
            _Show_RewardedAd_Random(onSuccess);
        else
            _Show_RewardedAd_Default(onSuccess);
    }

    public void ShowInterstitial(Action onSuccess, ADProvider provider)
    {
        switch (provider)
        {
            case ADProvider.AdMob:
                _Show_RewardedAd_AdMob(onSuccess);
                break;
            case ADProvider.UnityAD:
                _Show_RewardedAd_UnityAD(onSuccess);
                break;
            default:
                _Show_RewardedAd_Default(onSuccess);
                break;
        }
    }

    public void ShowBanner(AdPosition position, ADProvider provider)
    {
        switch (provider)
        {
            // Only AdMob shows a banner. The banner is named "defaultBanner", and HideBanner
            // removes it by the same name.
            case ADProvider.AdMob: Admob.Instance().showBannerRelative(AdSize.SmartBanner, adPosition_AdMob[position], 0, "defaultBanner"); break;
            default: Debug.LogWarningFormat("There is no banner from {0}", provider); break;
        }
    }

    public void ShowBanner()
    {
        ShowBanner(defaultBannerPosition, default_Banner_provider);
    }

    public void ShowBanner(AdPosition position)
    {
        ShowBanner(position, default_Banner_provider);
    }

    public void ShowBanner(ADProvider provider)
    {
        ShowBanner(defaultBannerPosition, provider);
    }

    public void HideBanner(ADProvider provider)
    {
        switch (provider)
        {
            // Removes the banner by the same name that ShowBanner uses, so only that one banner is
            // affected.
            case ADProvider.AdMob: Admob.Instance().removeBanner("defaultBanner"); break;
            default: Debug.LogWarningFormat("There is no banner from {0}", provider); break;
        }
    }
    #endregion

    #region Update TimeAD
    private void Update()
    {
        // Uses unscaled time, so the countdown keeps running while Time.timeScale is 0. When it
        // reaches zero, _Show_Interstitial_UnityAD sets it back to showAdTime, so with 120 an ad
        // follows every 120 seconds.
        if (isShowUnityAdInTimer && curTimeShowAd > 0)
        {
            curTimeShowAd -= Time.unscaledDeltaTime;
            if (curTimeShowAd <= 0)
            {
                _Show_Interstitial_UnityAD();
            }
        }
    }
    #endregion

    #region Core Show Methods
    private void _Show_Interstitial_Default()
    {
        // The countdown restarts even when no default delegate is bound.
        curTimeShowAd = showAdTime;
        if (show_Interstitial_default != null)
            show_Interstitial_default();
    }
    /// <summary>
    /// When an ad is ready it is shown and the next one starts loading at once. Otherwise a load
    /// starts and showIntafterLoad makes onAdLoaded show the ad.
    /// </summary>
    private void _Show_Interstitial_AdMob()
    {
        curTimeShowAd = showAdTime;
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
            LoadInterstitial_AdMob();
        }
        else
        {
            LoadInterstitial_AdMob();
            showIntafterLoad = true;
        }
    }

    private void _Show_Interstitial_UnityAD()
    {
        curTimeShowAd = showAdTime;
        // If Unity Ads has no ad ready, the request falls back to AdMob, which resets the
        // countdown again.
        if (Advertisement.IsReady())
            Advertisement.Show();
        else
            _Show_Interstitial_AdMob();
    }

    private void _Show_Interstitial_Random()
    {
        curTimeShowAd = showAdTime;
        List<Action> prov_list = new List<Action>();
        List<int> prov_pri_int = new List<int>();
        prov_list.Add(_Show_Interstitial_AdMob);
        prov_pri_int.Add((int)priorityAdMob);
        prov_list.Add(_Show_Interstitial_UnityAD);
        prov_pri_int.Add((int)priorityUnityAD);
        int Summ = 0;
        foreach (var i in prov_pri_int) { Summ += i; }
        // Weighted pick: with weights 1 and 3, Summ is 4 and rnd is 1..4. rnd 1 gives z=1, so
        // AdMob is chosen; rnd 2..4 reaches z=4 on the second entry, so Unity is chosen. If both
        // weights are 0, Range(1,1) returns 1 and nothing is shown.
        int rnd = UnityEngine.Random.Range(1, Summ + 1);
        int z = 0;
        for (int i = 0; i < prov_pri_int.Count; i++)
        {
            z += prov_pri_int[i];
            // The nonzero check skips a zero-weight entry, which would otherwise match when rnd
            // equals the running total.
            if (rnd <= z && prov_pri_int[i] != 0)
            {
                prov_list[i]();
                return;
            }
        }
    }

    private void _Show_RewardedAd_Random(Action onSuccess)
    {
        curTimeShowAd = showAdTime;
        List<Action<Action>> prov_list = new List<Action<Action>>();
        List<int> prov_pri_int = new List<int>();
        prov_list.Add(_Show_RewardedAd_AdMob);
        prov_pri_int.Add((int)priorityAdMob);
        prov_list.Add(_Show_RewardedAd_UnityAD);
        prov_pri_int.Add((int)priorityUnityAD);
        int Summ = 0;
        foreach (var i in prov_pri_int) { Summ += i; }
        // Same weighted pick as _Show_Interstitial_Random, but the chosen rewarded method receives
        // onSuccess.
        int rnd = UnityEngine.Random.Range(1, Summ + 1);
        int z = 0;
        for (int i = 0; i < prov_pri_int.Count; i++)
        {
            z += prov_pri_int[i];
            if (rnd <= z && prov_pri_int[i] != 0)
            {
                prov_list[i](onSuccess);
                return;
            }
        }
    }

    /// <summary>
    /// Unlike the interstitial paths, this method does not reset the countdown itself.
    /// </summary>
    private void _Show_RewardedAd_Default(Action onSuccess)
    {
        if (show_rewarded_default != null)
            show_rewarded_default(onSuccess);
    }

    private void _Show_RewardedAd_AdMob(Action onSuccess)
    {
        // The callback is stored before the show, so onAdMobInterstitialEvent can run it on
        // onAdClosed. This includes the case where the ad is shown only after loading.
        action_rewarded_AdMob = onSuccess;
        _Show_Interstitial_AdMob();
    }

    private void _Show_RewardedAd_UnityAD(Action onSuccess)
    {
        // Uses the "rewardedVideo" placement. onSuccess runs only if HandleShowResult receives
        // Finished.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            action_rewarded_UnityAD = onSuccess;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
            // When Rewarded Ad is not ready, show Interstitial
            _Show_RewardedAd_AdMob(onSuccess);
    }
    #endregion
}
