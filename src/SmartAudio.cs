using System;
using UnityEngine;

/// <summary>
/// A sound as set up in the inspector: the clip and the volume it plays at.
/// </summary>
[Serializable]
public class SmartAudio
{
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume = 1f;
}
