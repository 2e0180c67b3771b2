using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Mirror;

/// <summary>
/// Watches a Character's HP. At zero or below it records a death, freezes and hides the body, and
/// respawns after respawnTime seconds.
/// </summary>
public class SC_DeathPlayerManager : MonoBehaviour
{
      private Character character;
      public float respawnTime = 5f;

    public GameObject CharacterPrefab;
    private bool isDead = false;
    private Player playerController;
    private bool playerControllerEnabled;
    private Rigidbody rb;

    private void Start()
    {
        character = GetComponent<Character>(); // Rfecupere charactere de chaque gameObject
        rb = character.GetComponent<Rigidbody>();
        playerController = character.GetComponent<Player>();
    }

    private void Update()
    {
        // isDead stops Die from running again on every frame while HP stays at or below zero.
        if ((character != null) && (!isDead && character.GetCurrentHp() <= 0)) // SI CHARECTER A ETE SET ET QUE CHARACTER NEST PAS MORT ET SI CHARACTER AS ZERO HP
        {
            Die();
        }
    }

    void Die()
    {

        Debug.Log(transform.name + " est mort.");

        // Requires a PlayerDataSync on this same object.
        transform.GetComponent<PlayerDataSync>().AddDeath();

        isDead = true;

        rb.constraints = RigidbodyConstraints.FreezeAll;

        if (playerController != null)
        {
            playerControllerEnabled = playerController.enabled;
            playerController.enabled = false; // Désactiver le contrôle du joueur pendant la mort

        }

        // CharacterPrefab must not be this component's GameObject, since deactivating it would
        // stop the respawn coroutine.
        CharacterPrefab.SetActive(false);
        StartCoroutine(RespawnCoroutine());
    }

    public bool GetIsDeath()
    { 
        return isDead; 
    }

    IEnumerator RespawnCoroutine()
    {
        yield return new WaitForSeconds(respawnTime); // attendre respawnTime en seconde 
        Respawn(); // faire respawnn
    }

    void Respawn()
    {


        CharacterPrefab.SetActive(true);

            // Only position is released, so rotation stays frozen after respawn.
            rb.constraints &= ~RigidbodyConstraints.FreezePosition;
            

        if (playerController != null)
        {
            playerController.enabled = playerControllerEnabled; // Rendre au contrôle du joueur l'état qu'il avait avant la mort
        }

        // HP is restored before isDead clears, so Update does not see zero HP and die again.
        character.SetDefaults();
        isDead = false;

        Debug.Log(transform.name + " a réapparu !");
       
    }
}
