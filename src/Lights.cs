/*
 * Plain data classes that the animation JSON deserializes into. Each animation belongs to a group
 * and has a loop count and an ordered list of frames, and each frame maps lamp ids to color text
 * through parallel Keys and Values arrays.
 */
using System.Collections.Generic;
using System.Linq;

public class Lights
{
    public LightAnimation[] animations { get; set; }
}

public class LightAnimation
{
    public string name { get; set; }
    public string group { get; set; }
    public int loops { get; set; }
    public Frame[] frames { get; set; }
}

public class Frame
{
    public int id { get; set; }
    public float interval { get; set; }
    public DictMap dictionary { get; set; }
}

public class DictMap
{
    private Dictionary<string, string> _dictionary;
    public string[] Keys { get; set; }
    public string[] Values { get; set; }
    public Dictionary<string, string> ToDictionary()
    {
        // Pairs Keys and Values by index and caches the result on the first call. Values must be
        // at least as long as Keys, duplicate keys make ToDictionary throw, and later changes to
        // the arrays are not seen.
        return _dictionary ?? (_dictionary = Keys.Select((k, ix) => new { k, v = Values[ix] }).ToDictionary(k => k.k, v => v.v));
    }
}
