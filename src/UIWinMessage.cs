/*
 * Holds a position offset and a start delay that UIWinMessageManager reads for this object's win
 * message.
 */
using UnityEngine;

public class UIWinMessage : MonoBehaviour {
	public Vector2 shift;
	public float delay;
}
