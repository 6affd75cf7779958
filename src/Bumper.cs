/*
 * Counts coin hits on a bumper as a level clamped to 0–15, and reacts through its own LevelChanged
 * event while enabled. The handler picks the hit sound and lights a row of "white_" sprites to
 * show progress toward the next threshold. At level 7 it pops the bumper up and raises
 * "bumper/popup". At level 14 it raises "bumper/activate". Reset dims everything and sends the
 * level back to 0.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Bumper : MonoBehaviour, IBoardElement
{
	public int Id;
	private int maxLevel = 15;
	private int winLevel = 14;
	private int popupLevel = 7;
	[SerializeField]
	private SmartAudio m_bumpAudio;
	[SerializeField]
	private SmartAudio m_popupAudio;
	[SerializeField]
	private SmartAudio m_winAudio;

	private Location location;
	private Coin lastCoin;
	public event EventHandler LevelChanged;
	private ObjectCollideAndSound collideAndSound;

	private SpriteRenderer[] lightSprites;
	private Animator[] bumperAnimators;
	private int _level;

	private void Awake()
	{
		collideAndSound = GetComponent<ObjectCollideAndSound>();
	}

	void Start()
	{
		location         = Singleton<Location>.Instance;
		lightSprites     = transform
			.GetComponentsInChildren<SpriteRenderer>(true)
			.Where(i => i.name.StartsWith("white_")).ToArray();
		
		collideAndSound.SetAudio(m_bumpAudio);
		bumperAnimators  = transform.GetComponentsInChildren<Animator>(true);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// This is null when the colliding object carries no Coin. The null is then passed on with
		// the events.
		lastCoin = collision.gameObject.GetComponent<Coin>();
		Level++;
	}

	void OnEnable()
	{
		LevelChanged     += Bumper_LevelChanged;
	}

	void OnDisable()
	{
		LevelChanged     -= Bumper_LevelChanged;
	}

	private void Bumper_LevelChanged(object sender, EventArgs e)
	{
		bool reachWinLevel = Level == winLevel;
		bool reachPopupLevel = Level == popupLevel;
		if (reachWinLevel || reachPopupLevel)
		{
			collideAndSound.Reset();
		} 
		// Bump sound by default, popup sound at 7, win sound at 14. Both thresholds cannot hold at
		// once.
		var audio = m_bumpAudio;
		audio = reachPopupLevel ? m_popupAudio : audio;
		audio = reachWinLevel ? m_winAudio : audio;
		collideAndSound.SetAudio(audio);
		// Above 14 the lights are left as they are.
		if (Level <= winLevel)
		{
			// Lights fill again after the popup, e.g. level 10 gives 3 bright sprites, while
			// levels 7 and 14 give none. Unlit sprites keep alpha 0.25.
			var count = Level % popupLevel;
			for (int i = 0; i < lightSprites.Length; i++)
			{
				var turnOn       = i + 1 <= count;
				var currentColor = lightSprites[i].color;
				lightSprites[i].color = SetAlphaToColor(currentColor, turnOn ? 1f : 0.25f);
			}
		}
		if (reachPopupLevel)
		{
			foreach (var animator in bumperAnimators)
			{
				animator.SetTrigger("popup");
			}

			location.TriggerEvent("bumper/popup", -1, Id, 0, lastCoin, this);
		}
		if (reachWinLevel)
		{
			location.TriggerEvent("bumper/activate", -1, Id, 0, lastCoin, this);
		}
	}

	Color SetAlphaToColor(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			// Values are clamped, e.g. 20 becomes 15. An unchanged value raises no event, so hits
			// beyond 15 do nothing.
			var newValue = Mathf.Clamp(value, 0, maxLevel);

			if (_level != newValue)
			{
				_level = newValue;

				OnLevelChanged(EventArgs.Empty);
			}
		}
	}

	protected virtual void OnLevelChanged(EventArgs e)
	{
		if (LevelChanged != null)
		{
			LevelChanged(this, e);
		}
	}

	public void Reset()
	{
		// An inactive bumper keeps its level and lights.
		if (!gameObject.activeInHierarchy) return;

		foreach (var lightSprite in lightSprites)
		{
			lightSprite.color = SetAlphaToColor(lightSprite.color, 0.25f);
		}
		// Only a bumper that reached the popup level has popped, so only those get the reset
		// trigger.
		if (Level >= popupLevel)
		{
			foreach (var animator in bumperAnimators)
			{
				animator.SetTrigger("reset");
			}
		}
		// Setting the level to 0 raises LevelChanged, which restores the bump sound.
		Level = 0;
	}

	public void FullRestart ()
	{
		Reset();
	}
}
