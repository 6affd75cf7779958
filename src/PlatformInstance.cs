/*
 * Exposes platform actions to callers that can only pass a method name or call a method with no
 * arguments. RunMethod forwards the name to PlatformMain's GameObject through SendMessage, and
 * PlayTapSound plays the button tap.
 */
using Assets.Platform.SimpleSound.Scripts;
using UnityEngine;

public class PlatformInstance : MonoBehaviour
{
    private Assets.Platform.PlatformMain platformMain;
    private SimpleSoundHelper soundHelper;
    
    private void Awake()
    {
        this.platformMain = Assets.Platform.PlatformMain.Instance;
        this.soundHelper = SimpleSoundHelper.Instance;
    }
	
    // Use this for initialization
    void Start ()
    {
    }

    public void RunMethod(string methodName)
    {
        // SendMessage calls the named method on every component of that GameObject and logs an
        // error if none of them has it.
        this.platformMain.gameObject.SendMessage(methodName);
    }

    public void PlayTapSound()
    {
        this.soundHelper.PlayButtonTap(1);
    }
}
