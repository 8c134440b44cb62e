// The host example: plays the engine's part for one of the game's scenes. It creates the scene's objects
// and components as the scene would, with their serialized fields, then takes the player's, the screen
// buttons' and the engine's acts, one command a line, from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DockStation;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Host
{
    public Station station;
    public MAdController ads;
    public MGame_Stage stage;
    public Gate gate;
    public MController_Simple simple;
    public MController_Rotator rotator;

    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "stage");
        host.Run("frames 1");
        for (string line; (line = Console.ReadLine()) != null;)
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line);
                try { host.Run(line); }
                catch (Exception e) { Console.WriteLine("Exception: " + e.Message); }
            }
    }

    /// <summary>Loads the scene "stage", "demo" or "scene7", ready for its first frame.</summary>
    public Host(string scene)
    {
        Engine.Unload();
        station = Add<Station>("Station");
        if (scene == "demo")
            Add<MGameDemo>("Game");
        else if (scene == "scene7")
            LoadScene7();
        else
            LoadStage();
        foreach (GameObject g in Engine.objects.Where(g => !g.name.EndsWith("Prefab") && g.name != "CameraScreen").ToArray())
            g.SetActive(true);
    }

    private void LoadStage()
    {
        Advertisement.gameId = "VR_Zenlavo";
        ads = Add<MAdController>("ADController");
        Add<MInputManager>("InputManager");
        Set(Add<MDeviceCameraView>("DeviceCamera"), "view", Add<Renderer>("CameraScreen").gameObject);

        GameObject ball = Add("BallPrefab");
        ball.AddComponent<Collider>();
        ball.AddComponent<Rigidbody>();
        ThrowSystem throwSystem = Add<ThrowSystem>("ThrowSystem");
        Set(throwSystem, "ballPrefab", ball);
        Set(throwSystem, "throwPoint", Add("ThrowPoint", new Vector3(0, 1, 0)).transform);
        gate = Add<Gate>("Gate");
        gate.gameObject.AddComponent<Collider>();
        gate.transform.position = new Vector3(0, 1, 10);

        stage = Add<MGame_Stage>("Game");
        Set(stage, "modelPrefab", Add("ModelPrefab"));
        Set(stage, "model", Add("Model", new Vector3(0, 0, 5)));
        Set(stage, "spawnPoint", Add("SpawnPoint", new Vector3(0, 0, 5)).transform);
        Set(stage, "doReInstatinateModel", true);
        Set(stage, "txt_scores", Add<Text>("ScoreText"));
        Set(stage, "throwSystem", throwSystem);
        Set(stage, "gate", gate);
    }

    private void LoadScene7()
    {
        Add<MInputManager>("InputManager");
        simple = Add<MController_Simple>("SimpleObject");
        rotator = Add<MController_Rotator>("Rotator");
        rotator.rotatableObject = Add("RotatableObject").transform;
        rotator.relativeObject = Add("RelativeObject").transform;
        rotator.relativeObject.Rotate(new Vector3(0, 90, 0));
    }

    private static GameObject Add(string name, Vector3 position = default)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        g.transform.position = position;
        return g;
    }

    private static T Add<T>(string name) where T : Component, new()
    {
        return Add(name).AddComponent<T>();
    }

    private static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    public void Run(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        IADManager adManager = ads;
        switch (w[0])
        {
            case "press": station.SendDirective(w[1]); break;
            case "axis": Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            case "tap": Input.Tap(); Engine.RunFrames(1, 1 / 60f); break;
            case "goal":
                GameObject ball = GameObject.FindGameObjectsWithTag("ball").LastOrDefault();
                if (ball) gate.gameObject.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
                break;
            case "frames": Engine.RunFrames(int.Parse(w[1]), w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 1 / 60f); break;
            case "rotator":
                if (w[1] == "type") rotator.rotationType = Enum.Parse<MController_Rotator.RotationType>(w[2]);
                if (w[1] == "space") rotator.relativeTo = Enum.Parse<MController_Rotator.PointRotationRelativeSpace>(w[2]);
                if (w[1] == "orbit") rotator.orbitalRotationType = Enum.Parse<MController_Rotator.OrbitalRotationType>(w[2]);
                if (w[1] == "center") rotator.CreateOrbitCenter();
                break;
            case "ad" when w[1] == "interstitial": adManager.ShowInterstitial(w[2]); break;
            case "ad" when w[1] == "reward": adManager.ShowRewardInterstitial(() => Debug.Log("Reward given"), w[2]); break;
            case "ad" when w[1] == "banner": adManager.ShowBanner(w[2], w[3]); break;
            case "ad" when w[1] == "hide": adManager.HideBanner(w[2]); break;
            case "ad" when w[1] == "providers": Debug.Log(string.Join(", ", adManager.GetADProviders())); break;
            case "ad" when w[1] == "positions": Debug.Log(string.Join(", ", adManager.GetBannerPositions())); break;
            case "ad" when w[1] == "reset": adManager.ResetIDs(); break;
            case "show":
                foreach (GameObject g in Engine.objects)
                    Debug.Log($"{g.name} [{g.tag}]: {(g.activeSelf ? "active" : "inactive")} at {g.transform.position}, rotation {g.transform.rotation}"
                        + (g.GetComponent<Text>() ? ", text \"" + g.GetComponent<Text>().text + "\"" : "")
                        + (g.GetComponent<Renderer>()?.material.mainTexture is WebCamTexture c ? ", camera picture " + (c.isPlaying ? "playing" : "stopped") : ""));
                if (ads)
                    Debug.Log("Banners: " + string.Join(", ", admob.Admob.Instance().banners.Select(b => b.Key + " at " + b.Value)));
                break;
            default: Debug.Log("Unknown command: " + command); break;
        }
    }
}
