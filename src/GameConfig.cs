using System;
using PelviRen.WebApi.Models;
using PelviRen.WebApi.Models.Features;

/// <summary>
/// The configuration the server gave at login. Updated is raised each time a part of it is set.
/// </summary>
public class GameConfig : Singleton<GameConfig>
{
    public event EventHandler Updated = (sender, args) => { };

    private string lightingAnimationJson;
    private Features features;
    private LocationConfig[] locations;
    private WinMessage[] winMessages;

    public string LightingAnimationJson
    {
        get { return lightingAnimationJson; }
        set { lightingAnimationJson = value; Updated(this, EventArgs.Empty); }
    }

    public Features Features
    {
        get { return features; }
        set { features = value; Updated(this, EventArgs.Empty); }
    }

    public LocationConfig[] Locations
    {
        get { return locations; }
        set { locations = value; Updated(this, EventArgs.Empty); }
    }

    public WinMessage[] WinMessages
    {
        get { return winMessages; }
        set { winMessages = value; Updated(this, EventArgs.Empty); }
    }
}
