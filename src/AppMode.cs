/*
 * Lazily creates one shared AppMode instance and fills its Settings from a JSON text asset named
 * AppModeSettings, loaded through Resources. The instance is built on the first read of Instance
 * and reused afterwards. When the asset is missing or its text is empty, Settings becomes a new
 * AppModeSettings with IsDevMode false and both links null.
 */
using System;
using UnityEngine;

[Serializable]
public class AppModeSettings
{
    [SerializeField]
    public bool IsDevMode;
    [SerializeField]
    public string DevModeLink;
    [SerializeField]
    public string ProdModeLink;
}

/// <summary>
/// Defines application mode.
/// </summary>
public class AppMode : ScriptableObject
{
    static AppMode instance;

    public AppModeSettings Settings;

    const string AppModeSettingsAssetName = "AppModeSettings";
    const string AppModeSettingsPath = "Resources";

    public static AppMode Instance
    {
        get
        {
            if (instance == null) {
                instance = CreateInstance<AppMode>();

                string jsonSettings = string.Empty;
                var asset = Resources.Load<TextAsset>(AppModeSettingsAssetName);
                if (asset != null) {
                    jsonSettings = asset.text;
                }

                if (!string.IsNullOrEmpty(jsonSettings)) {
                    instance.Settings = JsonUtility.FromJson<AppModeSettings>(jsonSettings);
                }
                else {
                    instance.Settings = new AppModeSettings();
                }
            }

            return instance;
        }
    }

    public static void Serialize()
    {
    }
}
