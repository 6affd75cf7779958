/*
 * Lets the player step a bet up or down through the bet list of the first configured location. It
 * keeps the choice in PlayerPrefs under the object's name and pushes each change into the
 * MatchManager as BetSize. The first value is loaded when Location raises Initialized, which the
 * panel listens for only while enabled. After that load, every change makes the displayed text
 * glow. Each press plays a click sound chosen by the bet's position in the list.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


public class BetPanel: MonoBehaviour
{
  [SerializeField] private Text betSizeText;
  [SerializeField] private SmartAudio[] clickSounds;
  
  private Animator betSizeAnimator;
  private ObjectCollideAndSound collideAndSound;
  private MatchManager matchManager;
  private GameConfig gameConfig;
  private Location location;

  void Awake()
  {
    location = Singleton<Location>.Instance;
    matchManager = location.MatchManager;
    gameConfig = Singleton<GameConfig>.Instance;
    betSizeAnimator = betSizeText.GetComponentInParent<Animator>();
    collideAndSound = GetComponent<ObjectCollideAndSound>();
  }

  /// <summary>
  /// Setting a different value writes BetSize and calls SetBet(null, null), which leaves the chosen
  /// coin count and denomination as they are and only raises BetWasSet.
  /// </summary>
  private int currentBet
  {
    get {
      return _currentBet;
    }
    set {
      if (_currentBet != value) {
        _currentBet = value;
        if (matchManager) {
          matchManager.BetSize = value;
          matchManager.SetBet(null, null);
        }
      }
    }
  }

  private int _currentBet;
  private int[] bets;
  private bool initialized;
  
  void Start()
  {
    initialized = false;
  }
  
  void OnEnable()
  {
    location.Initialized += Location_Initialized;
  }
  
  void OnDisable()
  {
    location.Initialized -= Location_Initialized;
  }
  
  void Location_Initialized(object sender, System.EventArgs e)
  {
    currentBet = PlayerPrefs.GetInt(name + "_value");

    if (gameConfig.Locations != null && gameConfig.Locations.Length > 0)
    {
      var locationConfig = gameConfig.Locations[0];

      bets = locationConfig.Bets.Select(i => (int)i).ToArray();
    }

    // Snaps the saved value onto the list: a value not in bets gives index -1, clamped to 0, so it
    // becomes bets[0].
    currentBet = GetValue(currentBet);
    UpdateBetSizeText();
  }
  
  public void SetBet(bool isNext)
  {
    int newBet = GetValue(currentBet, isNext ? 1 : -1);

    if (newBet != currentBet)
    {
      currentBet = newBet;
      PlayerPrefs.SetInt(name + "_value", currentBet);
      UpdateBetSizeText();
    }
    
    PlayClickSound();
  }
  
  /// <summary>
  /// Moves nextIndex steps from the current bet's position and clamps to the list ends. With bets
  /// {10, 50, 100} at 100, a step of +1 still returns 100, so SetBet saves nothing and only plays
  /// the click.
  /// </summary>
  int GetValue(int value, int nextIndex = 0)
  {
    int index = GetBetIdByValue(value);

    index = Mathf.Clamp(index + nextIndex, 0, bets.Length-1);
    
    return bets[index];
  }
  
  int GetBetIdByValue(int value)
  {
    if (bets.Contains(currentBet))
      return System.Array.IndexOf(bets, currentBet);

    return -1;
  }

  void UpdateBetSizeText()
  {
    if (betSizeText)
      betSizeText.text = Utils.IntToAbbreviatedStr(currentBet);

    // initialized is false only before the first text update, so the initial load shows no glow.
    if (betSizeAnimator && initialized)
      betSizeAnimator.SetTrigger("Glow");
    
    initialized = true;
  }
  
  void PlayClickSound()
  {
    int index = System.Array.IndexOf(bets, currentBet);

    // Bets past the last sound reuse the last sound.
    index = Mathf.Clamp(index, 0, clickSounds.Length-1);
    
    if (collideAndSound != null)
      collideAndSound.PlayAudio(clickSounds[index], false);
  }
}
