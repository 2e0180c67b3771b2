using UnityEngine;

/// <summary>
/// Holds the character's two weapons. Only the selected weapon's object is active; Alpha1 and Alpha2
/// switch while the selected weapon takes player input.
/// </summary>
public class SC_WeaponManager : MonoBehaviour
{
    public SC_Weapon primaryWeapon;
    public SC_Weapon secondaryWeapon;
    public SC_Weapon selectedWeapon;

    void Start()
    {
        SelectWeapon(primaryWeapon);
    }

    void Update()
    {
        if (!selectedWeapon.PlayerInput)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SelectWeapon(primaryWeapon);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SelectWeapon(secondaryWeapon);
        }
    }

    void SelectWeapon(SC_Weapon weapon)
    {
        selectedWeapon = weapon;
        primaryWeapon.gameObject.SetActive(weapon == primaryWeapon); // active l'arme choisie
        secondaryWeapon.gameObject.SetActive(weapon == secondaryWeapon); // désactive l'autre
    }
}
