/*
 * Tilts the object itself each frame by gyroscope rate within the serialized degree limits, using
 * a 10 degree dead zone and a 0.0025 scale, and snaps it level while the screen is touched.
 */
using UnityEngine;

public class GyroController : MonoBehaviour {

	#region Fields
	[SerializeField]
	private float minRotationX = -5f;
	[SerializeField]
	private float maxRotationX = 5f;
	[SerializeField]
	private float minRotationY = -5f;
	[SerializeField]
	private float maxRotationY = 5f;
	#endregion

	#region Methods
	void Start() {
		Input.gyro.enabled = true;
	}

	void Update() {
		Vector3 difference = Input.gyro.rotationRate;
		difference *= 57.29578f;

		if (Mathf.Abs(difference.x) < 10f) {
			difference.x = 0f;
		}
		if (Mathf.Abs(difference.y) < 10f) {
			difference.y = 0f;
		}

		difference.z = 0f;
		difference.x *= 0.0025f;
		difference.y *= 0.0025f;

		// transform.eulerAngles reads back in 0 to 360, so negative tilts appear near 360 and need
		// the second branch.
		Vector3 newEulerAngles = transform.eulerAngles;
		newEulerAngles += difference;

		if (newEulerAngles.x < 180f) {
			newEulerAngles.x = Mathf.Clamp(newEulerAngles.x, minRotationX, maxRotationX);

		} else {
			// Example: a tilt of -3 reads as 357 and is clamped into 355 to 360 under the default
			// -5 limit.
			newEulerAngles.x = Mathf.Clamp(newEulerAngles.x, 360f + minRotationX, 360f);
		}

		if (newEulerAngles.y < 180f) {
			newEulerAngles.y = Mathf.Clamp(newEulerAngles.y, minRotationY, maxRotationY);

		} else {
			newEulerAngles.y = Mathf.Clamp(newEulerAngles.y, 360f + minRotationY, 360f);
		}

		transform.eulerAngles = newEulerAngles;

		// Checked after the clamp, so a touched frame always ends at identity, z included.
		if (Input.touchCount > 0) {
			transform.rotation = Quaternion.identity;
		}
	}
	#endregion

}
