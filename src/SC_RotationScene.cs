/*
 * Spins the object about the world Y axis by a quarter degree per frame, so its speed depends on
 * frame rate.
 */
using UnityEngine;

public class SC_RotationScene : MonoBehaviour
{
    private void Update()
    {
        gameObject.transform.eulerAngles += Vector3.up / 4;
    }
}
