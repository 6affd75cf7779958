/*
 * Runs the platform login: a Facebook init, login or logout event starts an auth-service login,
 * after which the lighting animation, features, locations, profile and win messages are fetched
 * and stored in the shared GameConfig and User singletons. Each finished fetch sets its own flag.
 * Update polls the flags every frame and, once all five are set, clears them and invokes the
 * callback given to Init. Facebook handlers are attached only by SubscribeFacebookEvents, or by
 * OnEnable after Init has set isInited. Loading a scene other than the loader scene destroys the
 * loader and, once locations have arrived, calls the location's OnInitialize.
 */
#region using

using Assets.Platform.Facebook.Scripts;
using Assets.Platform.LeaderBoard.Scripts;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Facebook.Unity;
using PelviRen.WebApi.Models;
using PelviRen.WebApi.Models.Features;
using System;
using Assets.Platform.Loader.Scripts;
using Assets.Platform.WebApi.DTO;
using Assets.WebApi.Models;
using Assets.WebApi.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

public class AppStart : MonoBehaviour, ILoginService
{
    #region private dependencies

    private AuthService authService;
    private UserService userService;
    private Location location;
    private User user;
    private FaceBook facebook;
    private LeaderBoard leaderboard;
    private Assets.Platform.PlatformMain platform;

    #endregion private dependencies

    #region private params

    /// <summary>
    /// Set by Init or SubscribeFacebookEvents; when true, OnEnable re-attaches the Facebook
    /// handlers that OnDisable removed.
    /// </summary>
    private bool isInited;
    private Action onCompleteAction;
    /// <summary>
    /// This flag and the next four each mark one finished fetch in Login; Update waits for all
    /// five, and CleanupPlatformLogin resets them.
    /// </summary>
    private bool isLightAnimationsWereTaken;
    private bool isFeaturesWereTaken;
    private bool isLocationsWereTaken;
    private bool isProfileWasTaken;
    private bool isWinMessagesWereTaken;
    #endregion private params
    #region public mono methods
    /// <summary>
    /// Awake runs before OnEnable and OnDisable, so the facebook reference they use is already set.
    /// </summary>
    void Awake()
    {
        authService = AuthService.Instance;
        location = Location.Instance;
        userService = UserService.Instance;
        user = User.Instance;
        facebook = FaceBook.Instance;
        leaderboard = LeaderBoard.Instance;
        platform = Assets.Platform.PlatformMain.Instance;
    }

    // Use this for initialization
    private void Start()
    {
    }

    void OnEnable()
    {
        // On the first enable isInited is normally still false, so the handlers wait for
        // SubscribeFacebookEvents; on a later enable this restores the handlers that OnDisable
        // removed.
        if (isInited)
            SubscribeFacebookEvents();
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        facebook.OnInitSuccessEvent -= Facebook_OnInitSuccessEvent;
        facebook.OnLoginSuccessEvent -= Facebook_OnLoginSuccessEvent;
        facebook.OnLogoutSuccessEvent -= Facebook_OnLogoutSuccessEvent;
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // The name is lowercased first, so a scene named "LoaderScene" also matches and is
        // ignored.
        if (scene.name.ToLower().Contains("loaderscene"))
            return;

        platform.DestroyLoader();

        // IsInitialized is set only by the locations callback in Login, so before that fetch
        // completes this step is skipped.
        if (location.IsInitialized)
            location.OnInitialize();
    }

    private void CleanupPlatformLogin()
    {
        isLightAnimationsWereTaken = false;
        isFeaturesWereTaken = false;
        isLocationsWereTaken = false;
        isProfileWasTaken = false;
        isWinMessagesWereTaken = false;
    }

    /// <summary>
    /// Stores the callback that Update fires after a full login; it does not attach the Facebook
    /// handlers itself.
    /// </summary>
    public void Init(Action onCompleteAction)
    {
        isInited = true;
        this.onCompleteAction = onCompleteAction;     
    }
    
    /// <summary>
    /// Each call adds the handlers again, while OnDisable removes one subscription of each.
    /// </summary>
    public void SubscribeFacebookEvents()
    {
        isInited = true;
        facebook.OnInitSuccessEvent += Facebook_OnInitSuccessEvent;
        facebook.OnLoginSuccessEvent += Facebook_OnLoginSuccessEvent;
        facebook.OnLogoutSuccessEvent += Facebook_OnLogoutSuccessEvent;
    }

    /// <summary>
    /// Performs login in the platform 
    /// </summary>
    public void Login()
    {
        // Clears the flags so results from an earlier login don't count toward this one.
        CleanupPlatformLogin();

        // The fetches are chained: the animation comes first; then features and win messages are
        // requested side by side; locations and profile are requested only after features arrive.
        authService.Login(()=>
        {
            //get lighting animation 
            var settingService = SettingsService.Instance;
            settingService.GetLightingAnimation(animation =>
            {
                isLightAnimationsWereTaken = true;

                var gameConfig = GameConfig.Instance;

                //assign to Instance
                gameConfig.LightingAnimationJson = animation;

                //get features
                settingService.GetFeatures(features =>
                {
                    isFeaturesWereTaken = true;

                    gameConfig.Features = new Features(features);

                    //get locations
                    settingService.GetLocations(locations =>
                    {
                        isLocationsWereTaken = true;
                        gameConfig.Locations = locations; //assign instance
               
                        // From here on, OnLevelFinishedLoading calls location.OnInitialize on
                        // every non-loader scene load.
                        location.IsInitialized = true;
                    });

                    //get profile
                    userService.GetProfile(profile =>
                    {
                        isProfileWasTaken = true;

                        // The coin balance is read from the wallet and truncated to int for the
                        // local user.
                        user.MoneyCount = (int)profile.Wallet.GetWalletValue(Currencies.CoinsId);
                        Debug.Log("User name:" + profile.UserName);
                        leaderboard.Init(Currencies.CoinsId);
                        // Removed first, so that another login does not add the handler again.
                        leaderboard.PrizeUsed -= Leaderboard_PrizeUsed;
                        leaderboard.PrizeUsed += Leaderboard_PrizeUsed;

                    });
                });

                //get messages
                settingService.GetWinMessages(messages =>
                {
                    isWinMessagesWereTaken = true;
                    gameConfig.WinMessages = messages;
                });
            });
        });
    }

    /// <summary>
    /// Refetches the profile after a prize is used, so the local coin count follows the wallet.
    /// </summary>
    private void Leaderboard_PrizeUsed(object sender, EventArgs e)
    {
        userService.GetProfile(profile =>
        {
             user.MoneyCount = (int)profile.Wallet.GetWalletValue(Currencies.CoinsId);
        });
    }

    // Update is called once per frame
    private void Update()
    {
        // Flags are cleared before the callback runs, so it fires only once per completed login
        // and not on every later frame.
        if (isLightAnimationsWereTaken
                    && isFeaturesWereTaken
                    && isLocationsWereTaken
                    && isProfileWasTaken
                    && isWinMessagesWereTaken)
        {
            CleanupPlatformLogin();
            if (onCompleteAction != null)
                onCompleteAction();
        }
    }

    #endregion public mono methods

    #region on facebook events

    /// <summary>
    /// Both a Facebook init and a Facebook login restart the whole login and fetch sequence.
    /// </summary>
    private void Facebook_OnInitSuccessEvent()
    {
        Login();
    }

    private void Facebook_OnLoginSuccessEvent(AccessToken accessToken)
    {
        Login();
    }

    private void Facebook_OnLogoutSuccessEvent()
    {
        // The Facebook logout is completed through the auth service before Login runs again.
        authService.FacebookLogout(() => Login());
    }

    #endregion on facebook events
}
