/*
 * Holds a level's title, content text and play-once flag as public fields; Start does nothing.
 */
using UnityEngine;

public class Level : MonoBehaviour {

	public string TitleText;
	public string ContentText;
	public bool IsPlayOnce;

	void Start() {
	}

}
