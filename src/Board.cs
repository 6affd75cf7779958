/*
 * Base board that collects its elements and start sound before a match runs. Subclasses call
 * Initialize from Awake; it gathers static elements from the board and dynamic elements from both
 * the board and the separate uiGameObject, inactive ones included, and hands the start sound to
 * the required ObjectCollideAndSound.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Board : MonoBehaviour {

	#region Fields
	[SerializeField]
	private SmartAudio startMatchSound;

	[SerializeField]
	private GameObject uiGameObject;

	/// <summary>
	/// Filled only by Initialize and null until then.
	/// </summary>
	protected IBoardElement[] boardElements;
	protected IBoardDynamicElement[] boardDynamicElements;
	protected ObjectCollideAndSound collideAndSound;
	#endregion

	#region Methods
	protected void Initialize() {
		boardElements = transform.GetComponentsInChildren<IBoardElement>(true);

		IBoardDynamicElement[] boardSceneElements = transform.GetComponentsInChildren<IBoardDynamicElement>(true);
		IBoardDynamicElement[] boardUIElements = uiGameObject.GetComponentsInChildren<IBoardDynamicElement>(true);
		// Scene elements come first, then UI elements, in one array so handlers loop once.
		boardDynamicElements = new IBoardDynamicElement[boardSceneElements.Length + boardUIElements.Length];
		boardSceneElements.CopyTo(boardDynamicElements, 0);
		boardUIElements.CopyTo(boardDynamicElements, boardSceneElements.Length);

		collideAndSound = GetComponent<ObjectCollideAndSound>();
		collideAndSound.SetAudio(startMatchSound);
	}
	#endregion

}
