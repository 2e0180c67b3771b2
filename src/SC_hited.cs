using Mirror;
using UnityEngine;

/// <summary>
/// Shows the first child as a hit marker exactly while Bullet.HasHit is true, and hides it
/// otherwise.
/// </summary>
public class SC_hited : MonoBehaviour
{
    public SC_Bullet Bullet;
    GameObject sphere;

    // Start is called before the first frame update
    void Start()
    {
        sphere = transform.GetChild(0).gameObject;
        sphere.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Bullet.HasHit)
        {
            sphere.SetActive(true);
        }
        else
        {
            sphere.SetActive(false);
        }
    }
}
