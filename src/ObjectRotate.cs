using UnityEngine;

/// <summary>
/// Spins the object about its z axis by RotateSpeed degrees a second, every frame while enabled.
/// </summary>
public class ObjectRotate : MonoBehaviour
{
    /// <summary>
    /// Degrees a second; a negative speed turns clockwise, 0 stops the object.
    /// </summary>
    public float RotateSpeed;

    private void Update()
    {
        transform.Rotate(0, 0, RotateSpeed * Time.deltaTime);
    }
}
