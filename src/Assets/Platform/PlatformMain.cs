/*
 * Keeps one persistent platform object that sets up logging and tweening in Awake, classifies the
 * device as phone or tablet in Start, and passes that to ImagesService, whose callback runs Init.
 * Init assembles the UI modules. Holders already placed as children are found and reused, and
 * missing ones are instantiated from their prefabs and parented here. Every holder's dim-layer
 * request is routed to the one shared dimm layer. PlanformInitialized fires once assembly ends,
 * and the Show methods and DestroyLoader then look up the modules built there.
 */
namespace Assets.Platform
{
	using System;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	using LeaderBoard.Scripts;
	using LeaderBoard.Scripts.View;

	using InGameSettings.Scripts;
	using InGameSettings.Scripts.View;

	using Facebook.Scripts;
	using Facebook.Scripts.View;

	using StoreComponent.Scripts;

	using WebApi;
	using WebApi.Core;

	using Common;

	using Loader.Scripts;

	using ConnectionIssues.Sources;
	using MiniGames.WinLosePopup.Scripts;
	using SimpleSound.Scripts;
	public class PlatformMain : Singleton<PlatformMain>
	{
		/// <summary>
		/// Shared by all holders: whichever holder last raised OnNeedShowHideDimmLayer decides
		/// whether it is shown.
		/// </summary>
		[SerializeField] private GameObject dimmLayer;
		[SerializeField] private GameObject prefabPlatformUICamera;
		[SerializeField] private GameObject prefabFaceBook;
		[SerializeField] private GameObject prefabLeaderBoard;
		[SerializeField] private GameObject prefabInGameSetting;
		[SerializeField] private GameObject prefabStore;
		[SerializeField] private GameObject prefabLoader;
		/// <summary>
		/// Set from an existing LoaderHolder child or from the instantiated loader prefab;
		/// DestroyLoader does nothing while it is null.
		/// </summary>
		private LoaderHolder loader;
		[SerializeField] private GameObject prefabNoConnectionHolder;
		private NoConnectionHolder noConnectionHolder;
		[SerializeField] private GameObject prefabMiniGamesWinLose;
		[SerializeField] private GameObject prefabSimpleSoundHelper;
		/// <summary>
		/// Turns true only 0.25 s after DestroyLoader runs with a loader present, and nothing here
		/// sets it back to false.
		/// </summary>
		private bool isPlatformReady;

		public event EventHandler PlanformInitialized = (a, b) => { };
		public event EventHandler DebugModeForced = (a, b) => { };
		/// <summary>
		/// Read in Awake to choose between starting SRDebug and switching the logger off;
		/// ForceDebugMode can later turn it on, but nothing here turns it off.
		/// </summary>
		public bool IsDebugMode = true;

		/// <summary>
		/// These flags only decide whether a missing holder gets instantiated (and, for FaceBook,
		/// whether FaceBook.Instance.Init runs); holders already present as children are wired to
		/// the dimm layer either way.
		/// </summary>
		private bool isFaceBookEnable { get { return prefabFaceBook != null; } }
		private bool isLeaderBoardEnable { get { return prefabLeaderBoard != null; } }
		private bool isInGameSettingEnable { get { return prefabInGameSetting != null; } }
		private bool isLoaderEnable { get { return prefabLoader != null; } }
		private bool isNoConnectionHolderEnable { get { return prefabNoConnectionHolder != null; } }
		private bool isMiniGamesWinLoseEnable {get { return prefabMiniGamesWinLose != null; } }
		private void Awake()
		{
			// Only the object the Singleton reports as Instance continues; any other copy destroys
			// its own GameObject and returns, so the setup below runs on the instance alone.
			if (Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			
			if (this.IsDebugMode)
			{
				SRDebug.Init();
			}
			else
			{
				Debug.Log((Application.bundleIdentifier + " It's production build, without logging...").ToColorYellow());
				// The notice is logged before the logger is disabled, so it still appears in a
				// production build; later Debug.Log calls stay silent until ForceDebugMode
				// re-enables logging.
				Debug.logger.logEnabled = false;
			}
			

			// Reserves room for up to 2000 simultaneous tweens before any module starts tweening.
			LeanTween.init(2000);

			// Keeps this canvas and every holder parented under it alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			// Inch sizes are pixels divided by dpi. For example, 2048x1536 at 264 dpi gives 7.76 x
			// 5.82 in and a 9.7 in diagonal, so Tablet; 1080x1920 at 440 dpi gives 2.45 x 4.36 in,
			// about 5 in, so Phone. Both conditions must hold, so a dpi of 96 or less always
			// yields Phone.
			var screenHeightInch = Screen.height / Screen.dpi;
			var screenWidthInch = Screen.width / Screen.dpi;
			var screenDiagonal = (new Vector2(screenWidthInch,screenHeightInch)).magnitude;
			WebApi.DeviceType deviceType = (Screen.dpi > 96 && screenDiagonal>7) ? WebApi.DeviceType.Tablet : WebApi.DeviceType.Phone;
			Debug.Log("screenWidthInch="+screenWidthInch+" screenHeightInch="+screenHeightInch+" screenDiagonal="+screenDiagonal+" Screen.dpi="+Screen.dpi+" deviceType="+deviceType);
			// Init is passed as the callback, so module assembly and PlanformInitialized wait
			// until ImagesService calls it back.
			ImagesService.Instance.Init(Init, deviceType);
		}

		private void Init()
		{
			var isSimpleSoundHelperExists = false;
			var isPlatformUICameraExists = false;
			var isFaceBookHolderExists = false;
			var isLeaderBoardHolderExists = false;
			var isInGameSettingHolderExists = false;
			var isLoaderExists = false;
			var isNoConnectionHolderExists = false;
			var isMiniGamesWinLoseHolderExists = false;
			
			// Only root objects of the active scene are checked; every SimpleSoundHelper found
			// there is kept across scene loads, and finding any one skips the fallback prefab.
			foreach (var go in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				var soundHelper = go.GetComponent<SimpleSoundHelper>();
				if (soundHelper != null)
				{
					Debug.Log("<color=magenta>SimpleSoundHelper is found. </color>");
					isSimpleSoundHelperExists = true;
					DontDestroyOnLoad(soundHelper.gameObject);
				}
			}
			// Init requires a Canvas on this object; an assigned worldCamera counts as an existing
			// UI camera.
			var canvas = GetComponent<Canvas>();
			isPlatformUICameraExists = canvas.worldCamera != null;
			if (isPlatformUICameraExists)
			{
				Debug.Log("PlatformUICamera is found.".ToColorMagenta());
				// Only a root camera is marked persistent, since DontDestroyOnLoad applies to root
				// objects; a parented camera shares its parent's lifetime.
				if (canvas.worldCamera.transform.parent == null)
				{
					DontDestroyOnLoad(canvas.worldCamera.gameObject);
				}
			}
			
			
			// Checks every direct child against each holder type, so a single child carrying
			// several holders is counted for each of them.
			foreach (var child in transform.GetChildren().ToArray())
			{
				var faceBookHolder = child.GetComponent<FaceBookHolder>();
				if (faceBookHolder != null)
				{
					Debug.Log("FaceBookHolder is found.".ToColorMagenta());
					
					faceBookHolder.OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
					isFaceBookHolderExists = true;
				}

				var leaderBoardHolder = child.GetComponent<LeaderBoardHolder>();
				if (leaderBoardHolder != null)
				{
					Debug.Log("LeaderBoardHolder is found.".ToColorMagenta());
					leaderBoardHolder.OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
					isLeaderBoardHolderExists = true;
				}

				var inGameSettingsHolder = child.GetComponent<InGameSettingsHolder>();
				if (inGameSettingsHolder != null)
				{
					Debug.Log("InGameSettingsHolder is found.".ToColorMagenta());
					inGameSettingsHolder.OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
					isInGameSettingHolderExists = true;
				}

				var loaderHolder = child.GetComponent<LoaderHolder>();
				if (loaderHolder != null)
				{
					loader = loaderHolder;
					Debug.Log("LoaderHolder is found.".ToColorMagenta());
					isLoaderExists = true;
				}

				noConnectionHolder = child.GetComponent<NoConnectionHolder>();
				if (noConnectionHolder != null)
				{
					Debug.Log("NoConnectionHolder is found.".ToColorMagenta());
					isNoConnectionHolderExists = true;
				}
				
				var miniGamesWinLoseHolder = child.GetComponent<MiniGamesWinLoseHolder>();
				if (miniGamesWinLoseHolder != null)
				{
					Debug.Log("MiniGamesWinLoseHolder is found.".ToColorMagenta());
					miniGamesWinLoseHolder.OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
					isMiniGamesWinLoseHolderExists = true;
				}

			}
			// Fallback camera, placed at z = -50 and assigned to the canvas before any module
			// prefab is created.
			if (!isPlatformUICameraExists)
			{
				Debug.Log("<color=green>PlatformUICamera is NOT found. Instantiating...</color>");
				var platformUICamera = Instantiate(prefabPlatformUICamera);
				platformUICamera.transform.position = new Vector3(0,0,-50);
				GetComponent<Canvas>().worldCamera = platformUICamera.GetComponent<Camera>();
				DontDestroyOnLoad(platformUICamera);
			}
			if (!isSimpleSoundHelperExists)
			{
				Debug.Log("<color=green>SimpleSoundHelper is NOT found. Instantiating...</color>");
				var simpleSoundHelper = Instantiate(prefabSimpleSoundHelper);
				DontDestroyOnLoad(simpleSoundHelper);
			}



			// FaceBook.Instance.Init runs whenever the prefab is assigned, whether or not a holder
			// already exists.
			if (isFaceBookEnable)
			{
				FaceBook.Instance.Init();
				if (!isFaceBookHolderExists)
				{
					Debug.Log("<color=green>FaceBookHolder is NOT found. Instantiating...</color>");
					var faceBookHolder = Instantiate(prefabFaceBook);
					faceBookHolder.transform.SetParent(transform);
					faceBookHolder.transform.ResetLocal();
					faceBookHolder.GetComponent<FaceBookHolder>().OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
				}
			}

			if (isLeaderBoardEnable && !isLeaderBoardHolderExists)
			{
				Debug.Log("<color=green>LeaderBoardHolder is NOT found. Instantiating...</color>");
				var leaderboardHolder = Instantiate(prefabLeaderBoard);
				leaderboardHolder.transform.SetParent(transform);
				leaderboardHolder.transform.ResetLocal();
				leaderboardHolder.GetComponent<LeaderBoardHolder>().OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
			}

			if (isInGameSettingEnable && !isInGameSettingHolderExists)
			{
				Debug.Log("<color=green>InGameSettingsHolder is NOT found. Instantiating...</color>");
				var inGameSettingsHolder = Instantiate(prefabInGameSetting);
				inGameSettingsHolder.transform.SetParent(transform);
				inGameSettingsHolder.transform.ResetLocal();
				inGameSettingsHolder.GetComponent<InGameSettingsHolder>().OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
			}
			// The store is instantiated whenever its prefab is assigned; ShowStore later finds it,
			// active or not, through GetComponentInChildren.
			Debug.Log("PlatformMain: Initializing store. Store prefab excisting: " + (prefabStore != null));
			if (prefabStore != null)
			{
				Debug.Log("Instantiating store prefab");
				var store = Instantiate(prefabStore.gameObject);
				store.transform.SetParent(transform);
				store.transform.ResetLocal();
			}

			
			if (isMiniGamesWinLoseEnable && !isMiniGamesWinLoseHolderExists)
			{
				Debug.Log("<color=green>MiniGamesWinLoseHolder is NOT found. Instantiating...</color>");
				var miniGamesWinLoseHolder = Instantiate(prefabMiniGamesWinLose);
				miniGamesWinLoseHolder.transform.SetParent(transform);
				miniGamesWinLoseHolder.transform.ResetLocal();
				miniGamesWinLoseHolder.GetComponent<MiniGamesWinLoseHolder>().OnNeedShowHideDimmLayer += OnNeedShowHideDimmLayerHandler;
			}
			
			// Modules are appended as children in this order, so later ones become later siblings
			// and are drawn above earlier ones on the canvas.
			if (isLoaderEnable && !isLoaderExists)
			{
				Debug.Log("<color=green>LoaderHolder is NOT found. Instantiating...</color>");
				var loaderHolder = Instantiate(prefabLoader);
				loaderHolder.transform.SetParent(transform);
				loaderHolder.transform.ResetLocal();
				loader = loaderHolder.GetComponent<LoaderHolder>();
			}

			if (isNoConnectionHolderEnable && !isNoConnectionHolderExists)
			{
				Debug.Log("<color=green>NoConnectionHolder is NOT found. Instantiating...</color>");
				var noConnectionHolder = Instantiate(prefabNoConnectionHolder);
				noConnectionHolder.transform.SetParent(transform);
				noConnectionHolder.transform.ResetLocal();
				this.noConnectionHolder = noConnectionHolder.GetComponent<NoConnectionHolder>();
			}

			// With no prefab and no child holder the module is off, and there is nothing to move.
			if (this.noConnectionHolder == null)
			{
				this.noConnectionHolder = transform.GetComponentInChildren<NoConnectionHolder>();
			}
			// As the last sibling, the no-connection holder is drawn above every other module,
			// including those instantiated above.
			if (this.noConnectionHolder != null)
			{
				this.noConnectionHolder.transform.SetAsLastSibling();
			}

			Debug.Log("PlatformMain: Plugin initialization completed".ToColorGreen());
			// Raised only here, after every module exists and is wired, so subscribers run with
			// the modules already in place.
			PlanformInitialized(this, EventArgs.Empty);
		}

		/// <summary>
		/// One handler serves every holder; it toggles the shared layer directly and keeps no count
		/// of how many holders asked for it.
		/// </summary>
		private void OnNeedShowHideDimmLayerHandler(bool isActive)
		{
			dimmLayer.SetActive(isActive);
		}

		public void ShowStore()
		{
			Debug.Log("PlatformMain: ShowStore()");
			// Passing true includes inactive children, so a hidden store is found and opened by
			// activating its GameObject.
			Store store = GetComponentInChildren<Store>(true);
			if (store)
			{
				Debug.Log("PlatformMain: Store was found. Opening...");
				store.gameObject.SetActive(true);
			}
			else
			{
				Debug.LogError("PlatformMain: Store wasn't found or assigned to Platform prefab");
			}
		}

		public void ShowLeaderBoard()
		{
			Debug.Log("PlatformMain: ShowLeaderBoard()");
			// Goes through the LeaderBoard singleton rather than the holder wired up in Init.
			LeaderBoard.Scripts.LeaderBoard.Instance.ShowTopListPopup();
		}

		public void ShowInGameSettings()
		{
			Debug.Log("PlatformMain: ShowInGameSettings()");
			InGameSettings.Scripts.InGameSettings.Instance.ShowInGameSettingsPopup();
		}

		public void ShowMiniGameWinLosePopup(long prize, Action onCloseCallback)
		{
			Debug.Log("PlatformMain: ShowMiniGameWinLosePopup()");
			// Searches inactive children too; the prize and callback are handed to the holder
			// unchanged.
			MiniGamesWinLoseHolder miniGamesWinLoseHolder = GetComponentInChildren<MiniGamesWinLoseHolder>(true);
			if (miniGamesWinLoseHolder)
			{
				Debug.Log("PlatformMain: MiniGamesWinLoseHolder was found. Opening...");
				miniGamesWinLoseHolder.ShowPopup(prize, onCloseCallback);
			}
			else
			{
				Debug.LogError("PlatformMain: MiniGamesWinLoseHolder wasn't found or assigned to Platform prefab");
			}
		}


		public bool IsPlatformReady { get { return isPlatformReady; } }
		/// <summary>
		/// Calls PreDestroy at once, destroys the loader object after 0.25 s, and sets
		/// IsPlatformReady after the same delay through DelayCall.
		/// </summary>
		public void DestroyLoader()
		{
			if (loader != null)
			{
				Debug.Log("PlatformMain: DestroyLoader()");
				loader.PreDestroy();
				if (loader.gameObject != null)
				{
					Destroy(loader.gameObject, 0.25f);
				}
				
				DelayCall.Invoke(() => { this.isPlatformReady = true; }, 0.25f);
			}

			
		}
		/// <summary>
		/// Turns debug mode on once: it re-enables the logger, starts SRDebug and raises
		/// DebugModeForced, and calls made while already in debug mode do nothing.
		/// </summary>
		public void ForceDebugMode() {
			if (!this.IsDebugMode) {
				Debug.logger.logEnabled = true;
				SRDebug.Init();
				this.IsDebugMode = true;
				Debug.Log((Application.bundleIdentifier + " LOGS WAS FORCED ON!").ToColorYellow());
				this.DebugModeForced(this, EventArgs.Empty);
			}
		}
	}
}
