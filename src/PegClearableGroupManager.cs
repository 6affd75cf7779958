/*
 * Manages a group of pegs that are cleared by hits. Each bump on a non-solid peg lowers its State
 * by one down to Disabled, swaps its shared material to match, and picks a sound by state and win
 * flag. When the last peg above Disabled is cleared, it plays the win sound and raises the
 * peg/clear event on Location; PegCleared is raised for every peg that ends a bump at Disabled.
 * HidePegs pushes the 3D parts out of view, and FullRestart restores all pegs, replaying a
 * staggered drop-in when they were hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PegClearableGroupManager : MonoBehaviour, IBoardElement, IPegGroupManager
{
    public event EventHandler PegCleared;

    [SerializeField]
    private PegSmartAudio[] sounds;
    [SerializeField]
    private SmartAudio pegFlySound;
    [SerializeField]
    private SmartAudio pegImpactSound;

    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private Material originalMaterial;

    private List<Peg> pegs;
    private Material[] materials;
    private bool pegsWereHidden = false;

    private Location location;

    private void Awake()
    {
        // One material per configured color, each a copy of originalMaterial; pegs use them as
        // shared materials, so all pegs in the same state share one instance.
        materials = new Material[colors.Length];
        for (int i = 0 ; i < colors.Length ; i++)
        {
            materials[i] = new Material(originalMaterial);
            materials[i].color = colors[i];
        }
    }

    private void Start()
    {
        location = Singleton<Location>.Instance;
    }

    /// <summary>
    /// Counts pegs still above Disabled; solid ones (-1) are below it and not counted.
    /// </summary>
    private int GetNonDisabledAndNonSolidPegsCountLeft()
    {
        return pegs.Count(i => i.State > (int)PegState.Disabled);
    }

    private SmartAudio GetAudio(int state, bool isWinning)
    {
        // The first entry matching both state and win flag wins; a missing entry logs a warning
        // and returns null, which is passed on to SetAudio.
        PegSmartAudio audio = sounds.FirstOrDefault(i => i.state == state && i.isWinSound == isWinning);
        if (audio != null)
        {
            return audio.smartAudio;
        }
        else
        {
            Debug.LogWarning("Sound not found for state : " + state + "; isWinning = " + isWinning);
            return null;
        }
    }

    public void ResetPeg(Peg peg)
    {
        int state = (int)peg.Type;
        peg.State = state;
        // Materials are indexed by state + 1 so that Solid (-1) uses the first one; colors needs
        // an entry for each state from Solid upward.
        peg.UpdateSharedMaterial(materials[state + 1]);
    }

    private void DoPinPegsAnimation()
    {
        float totalTime = 2f;
        int totalOperations = 20;
        float animTime = 0.3f;

        // Example: 2 s over 20 steps gives 0.1 s between pegs, so the twelfth peg starts at 1.1 s;
        // the step does not depend on the peg count.
        float delay = totalTime / totalOperations;

        // Rows are played top to bottom and each row right to left; pegs form a row only when
        // their y positions are exactly equal.
        var yPositions = pegs.Select(i => i.transform.position.y).Distinct().OrderByDescending(i => i);

        float totalDelay = 0;
        foreach (var yPosition in yPositions)
        {
            var row = pegs.Where(i => i.transform.position.y == yPosition).OrderByDescending(i => i.transform.position.x);
            foreach (var peg in row)
            {
                // Colliders stay off while the peg drops back, and UpdateValueCallback turns them
                // on again at the end of the tween.
                Collider2D collider = peg.gameObject.GetComponent<Collider2D>();
                if (collider != null)
                {
                    collider.enabled = false;
                }

                Transform peg3d = peg.transform.GetChild(0);
                // The 3D body, child 0, moves from the z that HidePegs gave it back to 0, while a
                // parallel 0-to-1 value tween marks the start and end for the sounds.
                LeanTween.moveLocalZ(peg3d.gameObject, 0, animTime).setEase(LeanTweenType.easeInQuad).setDelay(totalDelay);
                LeanTween.value(peg.gameObject, UpdateValueCallback, 0f, 1f, animTime).setDelay(totalDelay);

                totalDelay += delay;
            }
        }

        pegsWereHidden = false;
    }

    private void UpdateValueCallback(float value, object pegObject)
    {
        GameObject peg = pegObject as GameObject;
        Peg pegComponent = null;
        Collider2D collider = null;
        ObjectCollideAndSound collideAndSound = null;

        // Components are fetched only when the tween reports exactly 0 or 1, the two values that
        // trigger the fly and impact sounds.
        if (value == 0 || value == 1)
        {
            if (peg != null)
            {
                pegComponent = peg.GetComponent<Peg>();
                collider = peg.GetComponent<Collider2D>();
                collideAndSound = peg.GetComponent<ObjectCollideAndSound>();
            }
        }

        if (value == 0 && pegComponent != null)
        {
            collideAndSound.PlayAudio(pegFlySound, false);
        }

        // A Disabled peg keeps its collider off and makes no impact sound.
        if (value == 1 && pegComponent != null && pegComponent.State != (int)PegState.Disabled)
        {
            collider.enabled = true;
            collideAndSound.PlayAudio(pegImpactSound, false);
        }
    }

    public void AddPeg(Peg peg)
    {
        if (pegs == null)
        {
            pegs = new List<Peg>();
        }
        pegs.Add(peg);

        ResetPeg(peg);
    }

    public void BumpPeg(ref Peg peg, Coin coin)
    {
        // Solid pegs never change state and only get their bump sound.
        if (peg.State == (int)PegState.Solid)
        {
            peg.SetAudio(GetAudio(peg.State, false));
            return;
        }

        // Counted before this peg's state changes, so 1 means this peg is the only one left above
        // Disabled.
        var pegCount = GetNonDisabledAndNonSolidPegsCountLeft();
        // The state drops by one and never goes below Disabled.
        int newPegState = Mathf.Clamp(peg.State - 1, (int)PegState.Disabled, 999);

        peg.State = newPegState;
        peg.UpdateSharedMaterial(materials[newPegState + 1]);
        // The win branch runs only when this was the last peg above Disabled and the hit disabled
        // it; for example, one peg left one step above Disabled gives a pegCount of 1 and a new
        // state of Disabled. ResetAudio runs before the win sound is set.
        if (pegCount > 1 || peg.State != (int)PegState.Disabled)
        {
            peg.SetAudio(GetAudio(peg.State, false));
        }
        else
        {
            peg.ResetAudio();
            peg.SetAudio(GetAudio(peg.State, true));
            location.TriggerEvent("peg/clear", -1, -1, 0, coin, this);
        }

        // Raised for every bump that leaves a peg Disabled, including the final one.
        if (peg.State == (int)PegState.Disabled && PegCleared != null)
        {
            PegCleared(this, EventArgs.Empty);
        }
    }

    public void HidePegs()
    {
        pegsWereHidden = true;

        // Walks the child Peg components, including inactive ones, rather than the registered
        // list, and moves only active pegs; this local pegs hides the field.
        var pegs = GetComponentsInChildren<Peg>(true);
        foreach (var peg in pegs)
        {
            if (peg.gameObject.activeSelf)
            {
                Transform peg3d = peg.transform.GetChild(0);
                var localPosition = peg3d.localPosition;
                localPosition.z = 10;
                peg3d.localPosition = localPosition;
            }
        }
    }

    public void Reset()
    {
        // Does nothing besides the active check; pegs are restored only by FullRestart.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    public void FullRestart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Needs at least one AddPeg call first, since pegs is created there. Each peg gets its
        // collider and all children back, undoing what Peg does on Disabled, and then gets its
        // type's state and material.
        foreach (var peg in pegs)
        {
            Collider2D collider = peg.GetComponent<Collider2D>();
            collider.enabled = true;

            for (int i = 0 ; i < peg.transform.childCount ; i++)
            {
                Transform child = peg.transform.GetChild(i);
                child.gameObject.SetActive(true);
            }

            ResetPeg(peg);
        }

        // The drop-in animation runs only after HidePegs, and DoPinPegsAnimation clears the flag.
        if (pegsWereHidden)
        {
            DoPinPegsAnimation();
        }
    }
}
