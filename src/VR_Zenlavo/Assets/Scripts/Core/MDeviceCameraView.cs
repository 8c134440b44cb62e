using DockStation;
using System;
using UnityEngine;

/// <summary>The device camera's picture behind the game: shown or hidden with its view object.</summary>
public class MDeviceCameraView : Module, IDeviceCameraView
{
    [SerializeField] private GameObject view;
    private WebCamTexture webCamTexture;

    protected override void Awake()
    {
        base.Awake();
        RegisterInterfaces(new Type[] { typeof(IDeviceCameraView) });
    }

    protected override bool Initialization()
    {
        webCamTexture = new WebCamTexture();
        view.GetComponent<Renderer>().material.mainTexture = webCamTexture;
        return base.Initialization();
    }

    void IDeviceCameraView.Show(bool isShow)
    {
        if (isShow)
            webCamTexture.Play();
        else
            webCamTexture.Stop();
        view.SetActive(isShow);
        DebugMessage("camera view {0}", isShow ? "shown" : "hidden");
    }
}
