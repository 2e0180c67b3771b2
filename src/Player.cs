using UnityEngine;

/// <summary>
/// First-person controller. The mouse turns the body and pitches the camera, and the movement axes
/// move it at 5 units per second.
/// </summary>
public class Player : MonoBehaviour
{
    public float rotationSpeed = 400f;

    float verticalRotation;
    float maxVerticalAngle = 80f; // Limite de l'angle vertical

    /// <summary>
    /// Setting this false freezes both look and movement.
    /// </summary>
    public bool EnableInput = true;

    public Transform PlayerCamera;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked; // Verrouille le curseur de la souris
        Cursor.visible = true; // Rend le curseur visible
    }

    // Update is called once per frame
    private void Update()
    {
        if (EnableInput == true)
        {
            // The mouse gives one delta a frame, so it is read here, once a frame. It stays scaled by
            // fixedDeltaTime: at the default 0.02 s step, 400 gives 8 degrees per unit of axis.
            float rotationX = Input.GetAxis("Mouse X") * rotationSpeed * Time.fixedDeltaTime;
            float rotationY = Input.GetAxis("Mouse Y") * rotationSpeed * Time.fixedDeltaTime;

        
            verticalRotation -= rotationY;

            // Pitch stays within ±80° so the camera cannot flip over the top.
            verticalRotation = Mathf.Clamp(verticalRotation, -maxVerticalAngle, maxVerticalAngle); // cf onglet public


            // Only pitch is written here; yaw comes from rotating the body below.
            PlayerCamera.localEulerAngles = new Vector3(verticalRotation, PlayerCamera.localEulerAngles.y, PlayerCamera.localEulerAngles.z);


            // Appliquer la rotation horizontale au joueur

            transform.Rotate(0, rotationX, 0);
        }
    }

    private void FixedUpdate()
    {

        if (EnableInput == true)
        {

            // Translate works in local space, so movement follows the body's facing. Full input
            // moves 5 × 0.02 = 0.1 units per step.
            transform.Translate(Vector3.forward * 5f * Time.fixedDeltaTime * Input.GetAxis("Vertical")); // on recupere nos 5 input dans le setup de unity pour dire que PlayerA
                                                                                               // avance sur ses touches Z S ainsi que D Q pour le mouvement horizontal
            transform.Translate(Vector3.right * 5f * Time.fixedDeltaTime * Input.GetAxis("Horizontal"));
        }
    }
       
}
