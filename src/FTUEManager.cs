/*
 * Keeps the keys of first-time tutorials already shown in PlayerPrefs as JSON and enables the
 * child FTUE objects belonging to a level when it fully loads. Each FTUE's RelatedLevel is a
 * layout transform whose parent is the level; both IDs must match the loaded level and the key
 * must not be recorded yet. HideFTUE records a key, saves at once and updates whether every child
 * key has been shown, which then makes later loads return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class FTUEManager : MonoBehaviour
{
    [SerializeField]
    private LevelAndLayoutManager m_levelManager;

    private FTUE[] ftues;
    private FtueData ftueData;
    const string shownFtues = "Shown FTUEs";
    private int droppedCoinCount;
    private bool allFtuesWasShown;
    private List<string> ftueKeysList;
    #region ### Unity methods ###

    private void Awake()
    {
        ftues = GetComponentsInChildren<FTUE>(true);
        ftueKeysList = ftues.Select(i => i.Key).ToList();
        var shownFtuesStr = PlayerPrefs.GetString(shownFtues);
        // A missing or empty saved string starts an empty record.
        ftueData = string.IsNullOrEmpty(shownFtuesStr) ? new FtueData() : JsonUtility.FromJson<FtueData>(shownFtuesStr);

        m_levelManager.LevelFullyLoaded += LevelManager_LevelFullyLoaded;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Removing first keeps the handler from being added twice, since Awake has already
        // subscribed.
        m_levelManager.LevelFullyLoaded -= LevelManager_LevelFullyLoaded;
        m_levelManager.LevelFullyLoaded += LevelManager_LevelFullyLoaded;
    }

    private void OnDisable()
    {
        m_levelManager.LevelFullyLoaded -= LevelManager_LevelFullyLoaded;
    }

    #endregion

    public void HideFTUE(string ftueKey)
    {
        ftueData.MakeItShown(ftueKey);
        PlayerPrefs.SetString(shownFtues, JsonUtility.ToJson(ftueData));
        // Until HideFTUE runs in a session this flag stays false, so each load checks every FTUE.
        allFtuesWasShown = ftueKeysList.All(i => ftueData.ShownFTUEs.Contains(i));
    }

    void LevelManager_LevelFullyLoaded(object sender, LevelAndLayoutEventArgs e)
    {
        if (allFtuesWasShown) return;
        foreach (var ftue in ftues)
        {
            var levelId = LevelAndLayoutManager.GetID(ftue.RelatedLevel.parent);
            var layoutId = LevelAndLayoutManager.GetID(ftue.RelatedLevel);
            if (String.Equals(levelId, e.level_id) &&
                String.Equals(layoutId, e.layout_id) &&
                !ftueData.ShownFTUEs.Contains(ftue.Key))
            {
                ftue.Enable();
            }
        }
    }
    [Serializable]
    private class FtueData
    {
        public FtueData()
        {
            ShownFTUEs = new List<string>();
        }

        public List<string> ShownFTUEs;

        /// <summary>
        /// Keys already recorded are ignored, so the list holds no duplicates.
        /// </summary>
        public void MakeItShown(string ftue)
        {
            if (!ShownFTUEs.Contains(ftue))
                ShownFTUEs.Add(ftue);
        }
    }
}
