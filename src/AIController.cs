/*
 * Drives a NavMesh bot through patrol, attack and dead states, picked each frame in Update. Start
 * caches the sibling components, sends the agent to the first waypoint and enables the primary
 * weapon. While patrolling, the agent cycles through waypoints. Seeing a player, or taking damage
 * while none is in sight, switches to attack, which stops the agent, faces Target and fires on a
 * cooldown. ChangeState applies each transition's side effects, and the death manager's flag
 * overrides every state until it clears.
 */
using UnityEngine;
using UnityEngine.AI;

public class AIController : MonoBehaviour
{
    private enum AIState
    {
        Patrol,
        Attack,
        Dead
    }

    [SerializeField]
    private AIState currentState = AIState.Patrol;

    public Transform[] waypoints;
    public float fireRange = 8f;
    public float fireCooldown = 1.5f;
    public bool isfollowPlayer = false;
    public GameObject Target;
    private Character bot;
    /// <summary>
    /// Start overwrites this with 10, so a value set in the Inspector does not last into play.
    /// </summary>
    public float detectionRange;
    /// <summary>
    /// The sight cone comes from this camera's field of view, not from the bot. With a 60-degree
    /// view, players within 30 degrees of the bot's forward can be seen.
    /// </summary>
    public Camera playercamera;

    private NavMeshAgent agent;
    private int currentWaypointIndex;
    private float nextFireTime;
    public SC_WeaponManager weaponmanager;
    private SC_DeathPlayerManager DeathCharacter;

    public bool Fire;


    void Start()
    {

        detectionRange = 10f;

        weaponmanager = GetComponent<SC_WeaponManager>();
        agent = GetComponent<NavMeshAgent>();
        DeathCharacter = GetComponent<SC_DeathPlayerManager>();
        bot = GetComponent<Character>();
        GotoNextWaypoint();

        weaponmanager.primaryWeapon.enabled = true;

}


    void Update()
    {
        
        // While the death manager reports dead, this runs every frame, and the Dead case below
        // holds until the bot has respawned.
        if (DeathCharacter.GetIsDeath() == true)
        {
            ChangeState(AIState.Dead);
        }
        
        switch (currentState)
        {
            case AIState.Patrol:
                Patrol();
                if (PlayerInSight())
                {
                    ChangeState(AIState.Attack);
                }
                if (!PlayerInSight() && (bot.GetTookDmg() == true))
                {
                    
                    HandleTakeDmg();
                    ChangeState(AIState.Attack);
                }

                break;

            case AIState.Attack:
                AttackPlayer();
                if (!PlayerInSight())
                {
                    ChangeState(AIState.Patrol);
                }
                break;
            case AIState.Dead:
                if (DeathCharacter.GetIsDeath() == false)
                {
                    ChangeState(AIState.Patrol);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the state and applies that transition's one-time effect. Patrol resumes the agent,
    /// clears Target and moves on to the next waypoint. Attack and dead both stop the agent where
    /// it is.
    /// </summary>
    void ChangeState(AIState newState)
    {
        currentState = newState;
        switch (newState)
        {
            case AIState.Patrol:
                agent.isStopped = false;
                Target = null;
                GotoNextWaypoint();
                break;
            case AIState.Attack:
                agent.isStopped = true;
                break;
            case AIState.Dead:
                agent.isStopped = true;
                break;
        }
    }

    /// <summary>
    /// Returns true for the first collider in detectionRange whose root is on a player layer,
    /// inside the half-angle cone and hit first by a ray toward it, and stores that root as Target.
    /// Colliders under the bot's own root are skipped.
    /// </summary>
    private bool PlayerInSight()
    {

        Collider[] ennemiColliders = Physics.OverlapSphere(transform.position, detectionRange);

        foreach (Collider ennemi in ennemiColliders)
        {
            if (ennemi.transform.root != transform) // Vérifie si l'objet n'est pas le bot lui-même

            {
                if (ennemi.transform.root.gameObject.layer == LayerMask.NameToLayer("LocalPlayer") || ennemi.transform.root.gameObject.layer == LayerMask.NameToLayer("RemontePlayer"))
                {
                    Vector3 rayDirection = (ennemi.transform.position - transform.position).normalized;
                    float angle = Vector3.Angle(transform.forward, rayDirection);
                    float fov = playercamera.fieldOfView;
                    if (angle <= fov / 2f)
                    {
                        RaycastHit hit;

                        // The ray has to hit the same root, so anything standing in between blocks
                        // sight.
                        if (Physics.Raycast(transform.position, rayDirection, out hit, detectionRange) && hit.transform.root == ennemi.transform.root)
                        {
                            Target = ennemi.transform.root.gameObject;
                            return true;
                        }
                    }
                }
            }
            if (ennemi.transform.root.gameObject.layer == LayerMask.NameToLayer("Bullet"))
            {
                SC_Bullet bullet = ennemi.transform.root.GetComponent<SC_Bullet>();
                bullet.GetShooter();
            }
        }
            return false;
    }

    private void HandleTakeDmg()
    {

        // Reads one static position on SC_Bullet rather than a value carried with the hit. A zero
        // vector leaves the bot facing as it was.
        if (SC_Bullet.bulletPos == Vector3.zero)
            return;

        // The damage flag lasts one frame, so the bot turns toward the shot at once.
        transform.rotation = Quaternion.LookRotation(SC_Bullet.bulletPos - transform.position);

    }

    /// <summary>
    /// Faces Target and sets the weapon's ExeFire flag at most once per fireCooldown. With 1.5 s, a
    /// shot at time 10.0 blocks further shots until 11.5. nextFireTime starts at 0, so the first
    /// shot comes at once.
    /// </summary>
    private void AttackPlayer()
    {
        if (Target != null)
        {
            transform.LookAt(Target.transform);

            if (Time.time >= nextFireTime)
            {
                weaponmanager.primaryWeapon.ExeFire = true;
                nextFireTime = Time.time + fireCooldown;
            }
        }
    }

    void Patrol()
    {

        // pathPending is checked first because remainingDistance is not reliable until the path
        // has been computed. Within 0.5 units of the waypoint, the next one is set.
        if (!agent.pathPending && agent.remainingDistance < 0.5f)
        {
            GotoNextWaypoint();
        }
    }

    void GotoNextWaypoint()
    {
        if (waypoints.Length == 0)
            return;

        agent.destination = waypoints[currentWaypointIndex].position;

        // The index names the next destination and wraps around: with 3 waypoints it runs 0, 1, 2,
        // 0.
        currentWaypointIndex = (currentWaypointIndex + 1) % waypoints.Length;
    }
}
