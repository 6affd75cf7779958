/*
 * Holds the light animations for the whole scene. Once Location raises Initialized, the JSON from
 * GameConfig is deserialized into a Lights object, and LampGroup instances then query it by
 * animation name and group.
 */
using UnityEngine;
using System.Linq;
using System;
using Newtonsoft.Json;

public class LampManager : Singleton<LampManager>
{
    private Lights lights;
    private GameConfig gameConfig;
    private Location location;

    protected LampManager() { }

    /// <summary>
    /// Awake runs before OnEnable, so location is set before the handler is subscribed to it.
    /// </summary>
    private void Awake()
    {
        location = Singleton<Location>.Instance;
        gameConfig = Singleton<GameConfig>.Instance;
    }

    private void OnEnable()
    {
        location.Initialized += Location_Initialized;
    }
    private void OnDisable()
    {
        location.Initialized -= Location_Initialized;
    }
    private void Location_Initialized(object sender, EventArgs e)
    {
        Initialize();
    }

    private void Initialize()
    {
        string json = gameConfig.LightingAnimationJson;
        // With empty JSON the error is logged and any animations loaded earlier stay in place.
        if (!string.IsNullOrEmpty(json))
        {
            lights = JsonConvert.DeserializeObject<Lights>(json);
        }
        else
        {
            Debug.LogError("Light animations are missing");
        }
    }

    public LightAnimation GetAnimation(string name, string group)
    {
        LightAnimation animation = null;
        // Returns null until Initialize has run; otherwise returns the first animation whose name
        // and group both match case-insensitively.
        if (lights != null)
        {
            animation = lights.animations.FirstOrDefault(i => i.name.ToLower() == name.ToLower() && i.group.ToLower() == group.ToLower());
        }
        return animation;
    }
}
