/*
 * Controls the loader scene: it shows guest and Facebook buttons once Facebook is initialised,
 * turns a tap into a login, shows a spinner, and loads the main scene. An optional login service
 * is looked up by GameObject name; when present it owns the login and its Init callback loads the
 * scene, otherwise the scene loads straight after a Facebook login or guest tap. Facebook login
 * success and failure handlers are attached only when the player is not already logged in, and
 * PreDestroy removes them. Both buttons need a CanvasGroup for SetSpinnerActive to fade them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Platform.Facebook.Scripts;
using Assets.Platform.WebApi.Core;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Platform.Loader.Scripts
{
  public class LoaderHolder : MonoBehaviour
  {
    [SerializeField] private string mainSceneName;
    [SerializeField] private Button guestButton;
    [SerializeField] private Button facebookButton;
    [SerializeField] private GameObject spinner;
    [SerializeField] private string loginServiceName;
    private ILoginService loginService;

    private AsyncOperation loadOperation;
    
    void Awake()
    {
      // An empty name or a missing object leaves loginService null, which switches every path
      // below to direct scene loading.
      if (!string.IsNullOrEmpty(this.loginServiceName))
      {
        var loginServiceObject = GameObject.Find(this.loginServiceName);
        if(loginServiceObject) loginService = loginServiceObject.GetComponent<ILoginService>();
      }

      if(loginService != null)
      {
        loginService.Init(()=>{
          StartCoroutine(LoadLevel(mainSceneName));
        });
      }
    }

    // Start is called before the first frame update
    void Start()
    {
      // Buttons stay hidden until Facebook is initialised, so no login can start before the SDK is
      // ready.
      guestButton.gameObject.SetActive(false);
      facebookButton.gameObject.SetActive(false);

      // Handles both orders: Facebook already initialised before Start, or initialising later
      // through the event.
      if (FaceBook.Instance.IsInited)
      {
        Instance_OnInitSuccessEventHandler();
      }
      else
      {
        FaceBook.Instance.OnInitSuccessEvent += Instance_OnInitSuccessEventHandler;
      }
    }

    void OnDestroy()
    {
      // Passes null as the completion callback so this destroyed loader is no longer asked to load
      // the scene, and lets the service listen to Facebook events itself.
      if(loginService != null)
      {
        loginService.Init(null);
        loginService.SubscribeFacebookEvents();
      }
    }

    private void Instance_OnInitSuccessEventHandler()
    {
      if (FaceBook.Instance.IsLoggedIn)
      {
        // An existing session skips the buttons and goes straight to the spinner and login step.
        this.SetSpinnerActive(true, false, 0.3f);

        Instance_OnLoginSuccessEventHandler(FaceBook.Instance.CurrentAccessToken);
      }
      else
      {
        this.SetSpinnerActive(false, false, 0.3f);
        FaceBook.Instance.OnLoginSuccessEvent += Instance_OnLoginSuccessEventHandler;
        FaceBook.Instance.OnLoginFailedEvent += Instance_OnLoginFailedEventHandler;
      }
    }

    public void PlayAsGuest()
    {
      if(loginService != null)
      {
          // With a login service the buttons switch to the spinner at once and the scene loads
          // from the service's Init callback.
          loginService.Login();
          this.SetSpinnerActive(true, false, 0.3f);
      }
      else
      {
          this.SetSpinnerActive(true, true, 0.3f, ()=>{
            StartCoroutine(LoadLevel(mainSceneName));
          });
      }
    }

    public void PlayWithFacebook()
    {
      if (!FaceBook.Instance.IsLoggedIn)
      {
        // The login starts only after the buttons have faded out.
        this.SetSpinnerActive(true, true, 0.3f, ()=>{
          FaceBook.Instance.Login(new List<FaceBookPermission>()
          {
            FaceBookPermission.public_profile,
            FaceBookPermission.email,
            FaceBookPermission.user_friends
          });
        });
      }
      else
      {
        Debug.LogError("something wrong! this case is not reachable! player cant press PlayWithFacebook if he is loggedin...");
      }
    }

    private void Instance_OnLoginSuccessEventHandler(global::Facebook.Unity.AccessToken accessToken)
    {
      if(loginService != null)
      {
        loginService.Login();
      }
      else
      {
        StartCoroutine(LoadLevel(mainSceneName));
      }
    }

    private void Instance_OnLoginFailedEventHandler()
    {
      this.SetSpinnerActive(false, false, 0.3f);
    }

    /// <summary>
    /// Only showing the spinner with fade set runs the fade; every other call switches at once and
    /// resets both alphas to 1, so buttons faded earlier come back fully visible.
    /// </summary>
    private void SetSpinnerActive(bool value, bool isFadeOut=false, float fadeOutTime=0.3f, Action fadeOutCallBack=null)
    {
      var facebookCanvasGroup = facebookButton.GetComponent<CanvasGroup>();
      var guestCanvasGroup = guestButton.GetComponent<CanvasGroup>();
      if (value && isFadeOut)
      {
        LeanTween.alphaCanvas(facebookCanvasGroup, 0, fadeOutTime);
        LeanTween.alphaCanvas(guestCanvasGroup, 0, fadeOutTime).setOnComplete(()=>{
          guestButton.gameObject.SetActive(!value);
          facebookButton.gameObject.SetActive(!value);
          spinner.SetActive(value);
          if(fadeOutCallBack != null) fadeOutCallBack();
        });
      }
      else
      {
        facebookCanvasGroup.alpha = 1;
        guestCanvasGroup.alpha = 1;
        guestButton.gameObject.SetActive(!value);
        facebookButton.gameObject.SetActive(!value);
        spinner.SetActive(value);
      }
    }

    /// <summary>
    /// The coroutine waits on the async load and logs when it finishes.
    /// </summary>
    private IEnumerator LoadLevel(string name)
    {
      loadOperation = SceneManager.LoadSceneAsync(name);

      yield return loadOperation;

      Debug.Log($"Level {name} loading complete".ToColorWhite());
      Debug.Log("=====================================");
    }

    /// <summary>
    /// Public so code outside can detach the Facebook handlers before this object goes away.
    /// </summary>
    public void PreDestroy()
    {
      FaceBook.Instance.OnLoginSuccessEvent -= Instance_OnLoginSuccessEventHandler;
      FaceBook.Instance.OnLoginFailedEvent -= Instance_OnLoginFailedEventHandler;
    }
  }
}
