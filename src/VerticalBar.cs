/*
 * Counts collisions on a bar as a level from 0 to 7, lighting one dot sprite per level below the
 * win level and swapping the bump sound to match. Each collision raises Level. The setter clamps
 * it and raises LevelChanged only on a real change, and the bar's own handler then updates the
 * audio, lights and stripe material and reports the win. Reset restores the stripe material, turns
 * the lights off and returns Level to 0.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Vertical bar on the locations.
/// The more coins collide, the brighter it is.
/// </summary>
[RequireComponent(typeof(ObjectCollideAndSound))]
[RequireComponent(typeof(ObjectCollideAndScale))]
public class VerticalBar : MonoBehaviour, IBoardElement
{
    #region Public serialized fields
    public int Id;
#pragma warning disable 0649
    [SerializeField]
    SmartAudio[] m_bumpAudios;

    [SerializeField]
    SmartAudio m_winAudio;

    [SerializeField]
    Material m_winMaterial;
#pragma warning restore 0649
    #endregion

    #region Public fields

    public event EventHandler LevelChanged;

    public int Level
    {
        get { return _level; }
        set
        {
            // Values outside 0..7 are clamped, and setting the current value raises no event, so
            // hits beyond level 7 change nothing.
            var newValue = Mathf.Clamp(value, 0, maxLevel);
            if (_level != newValue) {
                _level = newValue;
                OnLevelChanged(EventArgs.Empty);
            }
        }
    }

    #endregion

    /// <summary>
    /// Components that animates: puff and scale bounce
    /// </summary>
    ObjectCollideAndScale collideAndScale;

    ObjectCollideAndSound collideAndSound;

    /// <summary>
    /// Used to gets location's data
    /// </summary>
    Location location;

    Coin lastCoin;

    SpriteRenderer[] lightSprites;

    MeshRenderer coloredStripeRenderer;

    Material originMaterial;

    #region Unity callbacks

    void Awake()
    {
        collideAndScale = GetComponent<ObjectCollideAndScale>();
        collideAndSound = GetComponent<ObjectCollideAndSound>();
    }

    void Start()
    {
        location = Singleton<Location>.Instance;

        var sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
        lightSprites = sprites.Where(i => i.name.StartsWith("white_dot")).ToArray();
        var meshRenderers = transform.GetComponentsInChildren<MeshRenderer>(true);
        coloredStripeRenderer = meshRenderers.FirstOrDefault(i => i.name.EndsWith("bumper_middle"));
        if (coloredStripeRenderer) {
            originMaterial = coloredStripeRenderer.sharedMaterial;
        }

        collideAndScale.Init(transform.GetChild(0));
        collideAndSound.SetAudio(m_bumpAudios[0]);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // lastCoin is null when the colliding object has no Coin component.
        lastCoin = collision.gameObject.GetComponent<Coin>();
        Level++;
    }

    void OnEnable()
    {
        LevelChanged += VerticalBar_LevelChanged;
    }

    void OnDisable()
    {
        LevelChanged -= VerticalBar_LevelChanged;
    }

    #endregion

    #region Event handlers

    protected virtual void OnLevelChanged(EventArgs e)
    {
        if (LevelChanged != null) {
            LevelChanged(this, e);
        }
    }

    void VerticalBar_LevelChanged(object sender, EventArgs e)
    {
        // Reaching winLevel first resets the sound component before the win clip is assigned.
        var isWin = Level == winLevel;
        if (isWin) {
            collideAndSound.Reset();
        }
        // For Level 3 the audio index is 2 and light 2 turns on; at Level 6 the win clip is set
        // and no light changes; at Level 7 the index clamps to the last bump clip.
        var audioIndex = Mathf.Clamp(Level - 1, 0, m_bumpAudios.Length - 1);
        collideAndSound.SetAudio(isWin ? m_winAudio : m_bumpAudios[audioIndex]);

        // Only levels 1 to 5 enable a light, using index Level - 1.
        if (Level > 0 && Level <= winLevel - 1) {
            lightSprites[Level - 1].enabled = true;
        }

        // Reaching level 6 swaps the stripe material, if there is a stripe, and reports
        // "bar/activate" with this bar's Id and the last coin.
        if (isWin) {
            if (coloredStripeRenderer) {
                coloredStripeRenderer.sharedMaterial = m_winMaterial;
            }
            location.TriggerEvent("bar/activate", -1, Id, 0, lastCoin, this);
        }
    }

    #endregion

    /// <summary>
    /// Does nothing while the bar is inactive in the hierarchy.
    /// </summary>
    public void Reset()
    {
        if (!gameObject.activeInHierarchy) return;

        if (coloredStripeRenderer) {
            coloredStripeRenderer.sharedMaterial = originMaterial;
        }

        foreach (var sprite in lightSprites) {
            sprite.enabled = false;
        }

        // Setting Level last raises LevelChanged when it was above 0, and the handler then puts
        // bump clip 0 back, since Level - 1 clamps to 0.
        Level = 0;
    }

    public void FullRestart()
    {
        if (!gameObject.activeInHierarchy) return;
        Reset();
    }

    #region Private fields

    int _level;

    int maxLevel = 7;

    int winLevel = 6;

    #endregion
}
