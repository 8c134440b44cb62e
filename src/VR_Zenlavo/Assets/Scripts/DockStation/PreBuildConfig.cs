using UnityEngine;

namespace DockStation
{
    /// <summary>The build's settings: KEY=value lines of Resources/PreBuildConfig.</summary>
    public static class PreBuildConfig
    {
        public enum KEYS
        {
            AD_ID_ADMOB_BANNER,
            AD_ID_ADMOB_INTERSTITIAL,
            AD_BANNER_POSITION
        }

        public static string GetParameter(KEYS key, Object context, string defaultValue)
        {
            TextAsset config = Resources.Load<TextAsset>("PreBuildConfig");
            if (config != null)
                foreach (string line in config.text.Split('\n'))
                {
                    string[] pair = line.Split(new[] { '=' }, 2);
                    if (pair.Length == 2 && pair[0].Trim() == key.ToString())
                        return pair[1].Trim();
                }
            Debug.Log("PreBuildConfig has no " + key, context);
            return defaultValue;
        }
    }
}
