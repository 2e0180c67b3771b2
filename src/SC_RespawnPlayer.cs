/*
 * Turns the death camera off while this object is enabled and back on when it is disabled, so
 * hiding the player shows that camera.
 */
using UnityEngine;

public class SC_RespawnPlayer : MonoBehaviour
{

    public Camera DeathCamera;
    

    void Start()
    {

    }

    void Update()
    {
        
    }

    private void OnEnable()
    {
        
        DeathCamera.enabled = false;
    }

    private void OnDisable()
    {
        
        DeathCamera.enabled = true;
    }


}
