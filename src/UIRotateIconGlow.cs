/*
 * Spins the object about its forward axis by a negative angle every frame.
 */
using UnityEngine;

public class UIRotateIconGlow : MonoBehaviour
{
    private const float Speed = 0.4f;
    private const int Direction = -1;

    private void Update()
    {
        transform.Rotate(Vector3.forward, Direction * (Speed + Time.deltaTime));
    }
}
