/*
 * Kicks the object's rotation by a random yaw while its SC_Weapon reports IShit, and otherwise
 * eases it back to the local pose saved in Start.
 */
using UnityEngine;

public class SC_WeaponRecoil : MonoBehaviour
{
    public SC_Weapon weapon;
    public float recoilAmount = 5f;
    public float recoilDuration = 1f;
    public float returnSpeed = 5f;

    private Vector3 originalPosition;
    private Quaternion originalRotation;

    void Start()
    {
        originalPosition = transform.localPosition;
        originalRotation = transform.localRotation;
    }

    void Update()
    {
        if (!this.GetComponent<SC_Weapon>().IShit)
        {
            
            // Each frame closes Time.deltaTime * returnSpeed of the gap: with returnSpeed 5 and
            // 0.02 s frames, that is 10%.
            transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, Time.deltaTime * returnSpeed);
            transform.localRotation = Quaternion.Lerp(transform.localRotation, originalRotation, Time.deltaTime * returnSpeed);
        }
        else
        {
            ApplyRecoil();
        }
    }

    private void ApplyRecoil()
    {

        float recoilY = Random.Range(-this.GetComponent<SC_Weapon>().weaponDamage, this.GetComponent<SC_Weapon>().weaponDamage);
        // The yaw lies between 0 and weaponDamage degrees and adds up on every frame that IShit
        // stays true.
        float recoilX = Random.Range(0f, this.GetComponent<SC_Weapon>().weaponDamage);

        transform.Rotate(0, recoilX, 0); 
    }
}
