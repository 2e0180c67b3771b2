/*
 * Moves Player to one randomly chosen spawn point at start. The integer Random.Range excludes its
 * upper bound.
 */
using UnityEngine;

public class SC_Spawn : MonoBehaviour
{
    public GameObject[] SpawnPoint;
    public GameObject Player;
    void Start()
    {

        int skinPos = Random.Range(0, SpawnPoint.Length);

        Player.transform.position = SpawnPoint[skinPos].transform.position;

    }


    void Update()
    {
        
    }
}
