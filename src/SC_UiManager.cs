/*
 * Ties the first child UI object to Mirror's client state: Start hides it, and Start or Update
 * shows it once the client is ready and has a local player.
 */
using Mirror;
using UnityEngine;

public class SC_UiManager : MonoBehaviour
{
    public GameObject ui;

    private void Start()
    {
        ui = transform.GetChild(0).gameObject;
        ui.SetActive(false);

        if (NetworkClient.ready)
        {
            ActivateUIForLocalPlayer();
        }
    }

    private void Update()
    {
        // Activation ou désactivation de l'UI en fonction de l'état de la connexion réseau
        if (NetworkClient.ready && !ui.activeSelf)
        {
            ActivateUIForLocalPlayer();
        }
        else if (!NetworkClient.ready && ui.activeSelf)
        {
            DisactivateUIForLocalPlayer();
        }
    }

    private void ActivateUIForLocalPlayer()
    {
        if (NetworkClient.localPlayer != null)
        {
            ui.SetActive(true);
            Debug.Log("UI activée pour le joueur local.");
        }
    }

    private void DisactivateUIForLocalPlayer()
    {
        if (NetworkClient.localPlayer == null)
        {
            // Hiding also requires the local player to be gone, so a client that stops being ready
            // but still has a local player keeps the UI.
            ui.SetActive(false);
            Debug.Log("UI disactivée pour le joueur local.");
        }
    }
}
