using UnityEngine;

/// <summary>
/// Bullet spawned by SC_Weapon. Each frame it raycasts over the step it is about to move; on a hit it
/// stops there and damages the Character at the hit object's root, never its own shooter.
/// </summary>
public class SC_Bullet : MonoBehaviour
{
    /// <summary>
    /// Where the last bullet was fired from; Vector3.zero until a first shot.
    /// </summary>
    public static Vector3 bulletPos;

    public float speed = 50f;
    public float lifeTime = 3f;
    public float hitTime = 0.5f; // durée d'affichage de l'impact
    public float damage;
    public GameObject shooter;
    public bool HasHit;

    private float destroyTime;

    void Start()
    {
        bulletPos = transform.position;
        destroyTime = Time.time + lifeTime;
    }

    void Update()
    {
        if (Time.time >= destroyTime)
        {
            Destroy(gameObject);
            return;
        }
        if (HasHit)
        {
            return;
        }

        float step = speed * Time.deltaTime;
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit, step))
        {
            HasHit = true;
            transform.position = hit.point;
            destroyTime = Time.time + hitTime;
            // Le collider s'éteint pour que les balles suivantes ne s'arrêtent pas sur celle-ci.
            GetComponent<Collider>().enabled = false;

            Character target = hit.transform.root.GetComponent<Character>();
            if (target != null && target.gameObject != shooter && target.GetCurrentHp() > 0)
            {
                target.ApplyDamage(damage);

                // Only the shot that takes the HP to 0 or below counts as the kill.
                if (target.GetCurrentHp() <= 0)
                {
                    shooter.GetComponent<PlayerDataSync>().AddKill();
                }
            }
        }
        else
        {
            transform.position += transform.forward * step;
        }
    }

    public GameObject GetShooter()
    {
        return shooter;
    }
}
