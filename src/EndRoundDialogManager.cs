/*
 * Finds end-of-round dialogs among this object's children by name and shows one on request.
 * ShowDialog raises EndRoundDialogShowed, then initializes the child's EndRoundDialog with a
 * callback that raises EndRoundDialogHid with the same type when that dialog closes. A type with
 * no matching child only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndRoundDialogManager : Singleton<EndRoundDialogManager>
{
    

    public event EventHandler<EndRoundDialogEventArgs> EndRoundDialogShowed;
    public event EventHandler<EndRoundDialogEventArgs> EndRoundDialogHid;

    private Dictionary<EndRoundDialogType, GameObject> endRoundDialogs;

    protected EndRoundDialogManager()
    {
    }

    #region ### Unity methods ###

    private void Awake()
    {
        var names = Enum.GetNames(typeof(EndRoundDialogType));
        endRoundDialogs = new Dictionary<EndRoundDialogType, GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            // A child counts only if its name equals an EndRoundDialogType name exactly; its
            // position in the name array is cast to the enum. Two children with the same matching
            // name make Dictionary.Add throw.
            var index = Array.IndexOf(names, child.name);
            if (index >= 0)
            {
                endRoundDialogs.Add((EndRoundDialogType)index, child.gameObject);
            }
        }
    }

    private void Start()
    {
    }

    #endregion
    #region ### Logic controls ###

    public bool HasDialog(EndRoundDialogType type)
    {
        return endRoundDialogs.ContainsKey(type);
    }

    public void ShowDialog(EndRoundDialogType type, int coinCount, bool isSlotWinning)
    {
        if (HasDialog(type))
        {
            if (EndRoundDialogShowed != null)
            {
                EndRoundDialogShowed(this, new EndRoundDialogEventArgs(type));
            }
           
            var endRoundDialog = endRoundDialogs[type].GetComponent<EndRoundDialog>();
            endRoundDialog.Init(coinCount, isSlotWinning, () =>
            {
                if (EndRoundDialogHid != null)
                {
                    EndRoundDialogHid(this, new EndRoundDialogEventArgs(type));
                }
            });
        }
        else
        {
            Debug.LogError("Show '" + type + "' dialog isn't implemented yet");
        }
    }

    #endregion
}
