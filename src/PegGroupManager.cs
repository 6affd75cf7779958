/*
 * Pegs here climb through states instead of being cleared. Every peg starts at state 0, and each
 * bump sets the hit peg to one above the group's current minimum state. When the last peg still at
 * that minimum is hit, the minimum rises by one, the win sound plays, and Location receives a
 * peg/activate event with the new minimum. Once the minimum reaches maxPegState, bumps only play
 * sounds. PegSmartAudio, shared with the clearable manager, maps a state and win flag to a sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable so arrays of it can be edited in the inspector; state and isWinSound together
/// select smartAudio.
/// </summary>
[Serializable]
public class PegSmartAudio
{
    public string name;
    public int state;
    public bool isWinSound;
    public SmartAudio smartAudio;
}

public class PegGroupManager : MonoBehaviour, IBoardElement, IPegGroupManager
{
    [SerializeField]
    private PegSmartAudio[] sounds;

    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private Material originalMaterial;

    private List<Peg> pegs;
    /// <summary>
    /// The lowest state any peg still holds; the group stops advancing when it equals maxPegState.
    /// </summary>
    private int minPegState = 0;
    private int maxPegState = 3;
    private Material[] materials;

    private bool pegsWereHidden = false;
    private Location location;

    private void Awake()
    {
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

    private int GetPegCountOfMinStateLeft()
    {
        return pegs.Count(i => i.State == minPegState);
    }

    private SmartAudio GetAudio(int state, bool isWinning)
    {
        PegSmartAudio audio = sounds.FirstOrDefault(i => i.state == state && i.isWinSound == isWinning);
        // Unlike the clearable manager, a missing sound returns null without a warning.
        if (audio != null)
        {
            return audio.smartAudio;
        }
        return null;
    }

    public void ResetPeg(Peg peg)
    {
        peg.State = 0;
        peg.UpdateSharedMaterial(materials[0]);
    }

    private void DoPinPegsAnimation()
    {
        float totalTime = 1.5f;
        float animTime = 0.25f;
        // Example: 1.5 s over 10 pegs gives 0.15 s between pegs, so the whole wave lasts about 1.5
        // s whatever the count.
        int totalOperations = pegs.Count;

        float delay = totalTime / totalOperations;

        // Rows follow the order in which each y first appears in the list, not screen position,
        // and no collider or sound handling is done here.
        var yPositions = pegs.Select(i => i.transform.position.y).Distinct();

        float totalDelay = 0;
        foreach (var yPosition in yPositions)
        {
            var row = pegs.Where(i => i.transform.position.y == yPosition);
            foreach (var peg in row)
            {
                Transform peg3d = peg.transform.GetChild(0);
                LeanTween.moveLocalZ(peg3d.gameObject, 0, animTime).setDelay(totalDelay);

                totalDelay += delay;
            }
        }

        pegsWereHidden = false;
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
        if (minPegState == maxPegState)
        {
            peg.SetAudio(GetAudio(peg.State, false));
            return;
        }

        // Taken before the change: the pegs at the minimum, with this peg still counted if it was
        // one of them.
        var pegCount = GetPegCountOfMinStateLeft();
        var wasAtMinState = peg.State == minPegState;
        // Always min + 1 for minimums 0 to 2, whatever the peg's own state; the materials array
        // needs an entry for each index up to maxPegState.
        int newPegState = Mathf.Clamp(minPegState + 1, (int)PegState.Disabled, maxPegState + 1);

        peg.State = newPegState;
        peg.UpdateSharedMaterial(materials[newPegState]);
        // A count other than one plays the plain sound for the new state.
        if (pegCount != 1)
        {
            peg.SetAudio(GetAudio(peg.State, false));
        }
        else
        {
            // Example: with a minimum of 0 and states [0, 1, 1], hitting the 0 peg gives a count
            // of 1, sets it to 1, raises the minimum to 1, and sends 1 with peg/activate. If the
            // lone minimum peg is not the one hit, only the plain sound plays.
            if (wasAtMinState) peg.ResetAudio();
            peg.SetAudio(GetAudio(peg.State, wasAtMinState));
            
            if (wasAtMinState)
            {
                minPegState++;
                location.TriggerEvent("peg/activate", minPegState, -1, 0, coin, this);
            }
        }
    }

    public void HidePegs()
    {
        pegsWereHidden = true;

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
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Resetting the minimum along with the pegs returns the whole group to its starting
        // progress.
        minPegState = 0;
        foreach (var peg in pegs)
        {
            ResetPeg(peg);
        }
    }

    public void FullRestart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Unlike the clearable manager, colliders and children are not touched here.
        Reset();
        if (pegsWereHidden)
        {
            DoPinPegsAnimation();
        }
    }
}
