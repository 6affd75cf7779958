/*
 * A reel that shows or hides its viewer object and registers with its ReelManager as it is enabled
 * and disabled.
 */
using UnityEngine;

public class Reel : MonoBehaviour
{
    [SerializeField]
    private Transform reelViewersTransform;
    [HideInInspector]
    public WinLineManager WinLineManager;
    [HideInInspector]
    public ReelModel[] ReelModels;

    private ReelManager reelManager;

    /// <summary>
    /// Must be called from outside to fill the references; until then reelManager is null, and
    /// enabling or disabling only toggles the viewers.
    /// </summary>
    public void InitMono()
    {
        WinLineManager = reelViewersTransform.GetComponentInChildren<WinLineManager>(true);
        ReelModels = GetComponentsInChildren<ReelModel>(true);

        reelManager = GetComponentInParent<ReelManager>();
    }

    void Start()
    {

    }

    private void OnEnable()
    {
        // reelViewersTransform is a separate object, so it is switched on and off here in step
        // with this reel.
        if (reelViewersTransform)
        {
            reelViewersTransform.gameObject.SetActive(true);
        }

        if (reelManager)
        {
            reelManager.ActivateReel(this);
        }
    }

    private void OnDisable()
    {
        if (reelViewersTransform)
        {
            reelViewersTransform.gameObject.SetActive(false);
        }

        if (reelManager)
        {
            reelManager.DeactivateReel(this);
        }
    }

    public ReelManager GetReelManager()
    {
        return reelManager;
    }
}
