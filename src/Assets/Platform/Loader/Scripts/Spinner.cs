/*
 * Turns the spinner image at 150 degrees per second about the back axis, independent of frame
 * rate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.Loader.Scripts
{
	public class Spinner : MonoBehaviour
	{
		[SerializeField] private Image body;

		void Start()
		{
		}

		void Update()
		{
			body.transform.Rotate(Vector3.back * Time.deltaTime * 150f);
		}
	}
}
