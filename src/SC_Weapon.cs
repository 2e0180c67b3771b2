using UnityEngine;

/// <summary>
/// Weapon held under the character's camera. Each shot takes one bullet from the magazine and spawns
/// bulletPrefab; an empty magazine fires nothing.
/// </summary>
public class SC_Weapon : MonoBehaviour
{
    public float weaponDamage = 10f;
    public int bulletsPerMagazineDefault = 30;
    public int bulletsPerMagazine;
    public Sprite weaponIcon;
    public GameObject bulletPrefab;

    // AIController le met à true pour demander un tir ; il est remis à false une fois tiré.
    public bool ExeFire;
    // Menu sets it every frame for the local player; while it is true, Mouse0 fires and R reloads.
    public bool PlayerInput = false;
    // True only on the frame the weapon fires (SC_WeaponRecoil kicks while it is true).
    public bool IShit;

    void Start()
    {
        bulletsPerMagazine = bulletsPerMagazineDefault; // le chargeur commence plein
    }

    void Update()
    {
        IShit = false;

        if (PlayerInput)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                ExeFire = true;
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                bulletsPerMagazine = bulletsPerMagazineDefault; // recharger
            }
        }

        if (ExeFire)
        {
            ExeFire = false;
            Fire();
        }
    }

    void Fire()
    {
        if (bulletsPerMagazine <= 0)
        {
            return;
        }

        bulletsPerMagazine--;
        IShit = true;

        // The shooter is the weapon's root, the character that holds it.
        SC_Bullet bullet = Instantiate(bulletPrefab, transform.position, transform.rotation).GetComponent<SC_Bullet>();
        bullet.shooter = transform.root.gameObject;
        bullet.damage = weaponDamage;
    }
}
