using UnityEngine;

/// <summary>
/// This cycles through cameras every switchInterval seconds, with exactly one of them active.
/// </summary>
public class CameraSwitch : MonoBehaviour
{
    public GameObject Camera;
    // Liste des caméras
    public Camera[] cameras;

    // Index de la caméra actuelle
    private int currentCameraIndex;

    public float switchInterval = 3f; // Temps d'attente entre chaque changement de caméra

    /// <summary>
    /// Needs at least one camera, since index 0 is activated unconditionally.
    /// </summary>
    void Start()
    {
        // Désactiver toutes les caméras sauf la première
        foreach (Camera cam in cameras)
        {
            cam.gameObject.SetActive(false);
        }

        // Activer la première caméra
        cameras[currentCameraIndex].gameObject.SetActive(true);

        // Commencer à changer de caméra à intervalles réguliers
        InvokeRepeating("SwitchCamera", switchInterval, switchInterval);


    }

    /// <summary>
    /// InvokeRepeating calls this by name, so renaming it stops the cycle. After the last camera it
    /// wraps to index 0.
    /// </summary>
    void SwitchCamera()
    {
        // Désactiver la caméra actuelle
        cameras[currentCameraIndex].gameObject.SetActive(false);

        // Incrémenter l'index de la caméra actuelle
        currentCameraIndex = (currentCameraIndex + 1) % cameras.Length;

        // Activer la caméra suivante
        cameras[currentCameraIndex].gameObject.SetActive(true);
    }
}
