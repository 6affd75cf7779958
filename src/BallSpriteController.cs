/*
 * Drives the object's z rotation from the gyroscope or keeps it level. With gyroscopeRotation on,
 * each frame turns the rotation rate into a small offset, accumulates it in eulerAnglesRotation
 * within ±2.5 and sets z from that offset; a touch clears the offset. With both flags off,
 * rotation is forced to identity each frame, while rotationEnabled alone leaves it untouched.
 */
using UnityEngine;

public class BallSpriteController : MonoBehaviour {

	#region Fields
	[SerializeField]
	private bool rotationEnabled;
	[SerializeField]
	private bool gyroscopeRotation;

	/// <summary>
	/// These limits apply to the accumulated offset in degrees, not to the transform.
	/// </summary>
	private float minRotationX = -2.5f;
	private float maxRotationX = 2.5f;
	private float minRotationY = -2.5f;
	private float maxRotationY = 2.5f;
	private Vector3 eulerAnglesRotation = Vector3.zero;
	#endregion

	#region Methods
	void Start() {
		Input.gyro.enabled = true;
	}

	void Update() {
		if (gyroscopeRotation) {
			Vector3 difference = Input.gyro.rotationRate;
			// Converts radians per second to degrees, and rates under 10 degrees per second then
			// count as zero. Example: 0.5 rad/s is about 28.6, passes, and times 0.0025 adds about
			// 0.07 degrees this frame.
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

			Vector3 newEulerAngles = eulerAnglesRotation + difference;

			if (newEulerAngles.x < 180f) {
				newEulerAngles.x = Mathf.Clamp(newEulerAngles.x, minRotationX, maxRotationX);

			} else {
				newEulerAngles.x = Mathf.Clamp(newEulerAngles.x, 360f - maxRotationX, 360f);
			}

			if (newEulerAngles.y < 180f) {
				newEulerAngles.y = Mathf.Clamp(newEulerAngles.y, minRotationY, maxRotationY);

			} else {
				newEulerAngles.y = Mathf.Clamp(newEulerAngles.y, 360f - maxRotationY, 360f);
			}

			eulerAnglesRotation = newEulerAngles;

			if (Input.touchCount > 0) {
				eulerAnglesRotation = Vector3.zero;
			}

			Vector3 currentAngles = transform.rotation.eulerAngles;
			// Vector2.Angle is unsigned, so z stays between 0 and 180 whichever way the device
			// tilts; an offset of (2.5, 0) gives 45.
			currentAngles.z = Vector2.Angle(Vector2.one, (Vector2)eulerAnglesRotation);
			transform.rotation = Quaternion.Euler(currentAngles);

		} else if (!rotationEnabled) {
			transform.rotation = Quaternion.identity;
		}
	}
	#endregion

}
