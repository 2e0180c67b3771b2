/*
 * Holds a networked character's hit points and moves it to a random start position from
 * NetworkManager on Awake and on each SetDefaults call. currentHp is a SyncVar, so changes reach
 * clients. Update compares it with the last value it saw and raises Tookdmg for one Update cycle
 * whenever it changes, which GetTookDmg exposes.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class Character : NetworkBehaviour
{
   

    [SerializeField] private int maxHp = 100;
    [SerializeField] [SyncVar] private int currentHp;
    

    private int beforedmgapplyHP;

    public float respawnTime = 5f;

    private Transform respawnPos;

    List<Transform> startPositions;
    Transform startRotation;

    private bool Tookdmg;


    private void Awake()
    {
        SetDefaults();
    }

    public void SetDefaults()
    {
        currentHp = 1; // Just to be sure currentHp differs from maxHp
        currentHp = maxHp;

        // Resetting the baseline along with HP stops Update from reporting the respawn heal as
        // damage.
        beforedmgapplyHP = maxHp;

        SpawnPosition();
        gameObject.SetActive(true);


    }

    public void ApplyDamage(float dmg)
    {
        // The cast truncates toward zero: 12.9 damage removes 12 HP. HP can drop below zero.
        currentHp -= (int)dmg; // Assigner à currentHp la valeur actuel moins le dmg
    }

    private void Update()
    {
        // Clearing the flag before the comparison keeps it true only from one Update to the next.
        if (Tookdmg == true)
        {
            Tookdmg = false;
        }


        if (currentHp != beforedmgapplyHP)
        {
            beforedmgapplyHP = currentHp;
            Tookdmg = true;
        }

    }

    public int GetCurrentHp()
    {
        return currentHp;
    }

    public bool GetTookDmg()
    { 
        return Tookdmg;
    }

    void SpawnPosition()
    {

        startPositions = NetworkManager.startPositions;

        if (startPositions != null && startPositions.Count > 0)
        {
            int randomStartPos = UnityEngine.Random.Range(0, startPositions.Count);
             respawnPos = startPositions[randomStartPos];
            this.gameObject.transform.position = respawnPos.transform.position;
        }
        else
        {
            Debug.LogWarning("No spawn positions available in NetworkManager.");
            
        }
                
    }
}
