/*
 * Animates a Text as LOADING followed by zero to three dots, adding one each second since
 * enabling.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTextAnimation : MonoBehaviour {

    private Text text;

     private float startTime;

    void Awake() {
	    text = GetComponent<Text>();
	}

    void Start() {
    }

    void OnEnable() {
	    startTime = Time.time;
	}

	// Update is called once per frame
	void Update() {
		int passed = Mathf.FloorToInt(Time.time - startTime);
		string txt = "LOADING";
		// At 6 seconds, 6 % 4 gives two dots.
		for (int i = 1; i <= passed % 4; ++i) {
			txt += ".";    
		}
		text.text = txt;
	}
}
