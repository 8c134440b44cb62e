using System;

namespace DockStation
{
    public interface ICore
    {
        string[] GetListOfUsedDirectives();
        void SendDirective(string directive);
    }

    public interface IADManager
    {
        string[] GetADProviders();
        void ShowInterstitial(string provider);
        void ShowRewardInterstitial(Action onSuccess, string provider);
        string[] GetBannerPositions();
        void ShowBanner(string position, string provider);
        void HideBanner(string provider);
        void ResetIDs();
    }

    public interface IInputManager
    {
        void SubscribeOnAxis(string axis, Action<string, float> onValueChanged, object owner);
        void SubscribeOnEvent(string axis, string eventName, Action onEvent, object owner);
        void UnsubscribeFromAxis(string axis, object owner);
        void UnsubscribeFromEvent(string axis, string eventName, object owner);
    }

    public interface IDeviceCameraView
    {
        void Show(bool isShow);
    }
}
