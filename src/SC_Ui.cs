/*
 * Drives the local player's HUD: every frame it refreshes the match timer, ammo and weapon icons,
 * the player's own HP and a readout of whatever the player camera points at. References to the
 * local player's Character, SC_WeaponManager and Player are gathered in OnEnable and again in
 * Start. Start runs after OnEnable, so the PlayerData name it writes replaces the object name set
 * there.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SC_Ui : MonoBehaviour
{
    private Player player;
    private Character character;
    private SC_WeaponManager WeaponManager;


    [SerializeField]
    public GameEndManager GameEndManager;
    public TMP_Text GameTimer;
    public TMP_Text Hp;
    public TMP_Text PlayerHp;
    public TMP_Text PlayerName;
    public TMP_Text BulletsTotal;
    public TMP_Text BulletsRemain;
    public TMP_Text GameObjetName;

    public Image primaryWeapon;
    public Image secondaryWeapon;

    private void Start()
    {
        if (NetworkClient.localPlayer != null)
        {
            character = NetworkClient.localPlayer.gameObject.GetComponent<Character>();
            WeaponManager = character.GetComponent<SC_WeaponManager>();
            player = character.GetComponent<Player>();
            // Relies on SC_PlayerSetup.Start having already created playerData for the local
            // player.
            PlayerName.text = player.GetComponent<SC_PlayerSetup>().playerData.GetPlayerName();
        }
        else
        {
            Debug.LogError("Local player not found!");
        }
    }

    private void Update()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        TimerUpdate();
        UpdateWeaponUI();
        UpdateHealthUI();
        UpdateTargetInfo();
    }

    private void UpdateWeaponUI()
    {
        // BulletsTotal shows the default magazine size and BulletsRemain the rounds left; the
        // icons change only while a weapon is selected.
        if (WeaponManager.selectedWeapon != null)
        {
            BulletsTotal.text = WeaponManager.selectedWeapon.bulletsPerMagazineDefault.ToString();
            BulletsRemain.text = WeaponManager.selectedWeapon.bulletsPerMagazine.ToString();
            primaryWeapon.sprite = WeaponManager.primaryWeapon.weaponIcon;
            secondaryWeapon.sprite = WeaponManager.secondaryWeapon.weaponIcon;
        }
    }

    private void UpdateHealthUI()
    {
        Hp.text = character.GetCurrentHp().ToString();
    }

    private void UpdateTargetInfo()
    {
        if (player != null )
        {
            // Casting from the player camera makes the readout match the centre of the view, where
            // SC_Crosshair draws.
            Ray ray = new Ray(player.PlayerCamera.transform.position, player.PlayerCamera.transform.forward);

            // Variable pour stocker les infos de la collision
            RaycastHit hit;

            // Lancer le raycast pour voir ce qui est visé
            if (Physics.Raycast(ray.origin, ray.direction, out hit, 100)) // 100 mètres max
            {
                // Si le raycast a touché quelque chose, obtenir les informations
                GameObjetName.text = hit.transform.name;
                // Objects on the remote layer that SC_PlayerSetup gives to non-local players show
                // in red with their synced PlayerName in place of the object name.
                if (hit.transform.gameObject.layer == LayerMask.NameToLayer("RemontePlayer"))
                {
                    GameObjetName.color = Color.red;
                    GameObjetName.text = hit.transform.GetComponent<PlayerDataSync>().PlayerName;
                }
                else if (hit.transform.CompareTag("Map"))
                {
                    GameObjetName.color = Color.white;
                }
                else
                {
                    GameObjetName.color = Color.green;
                }
                // Any hit carrying a Character shows its HP, and any other hit hides the label;
                // when nothing lies within 100 units, both labels keep their last values.
                Character targetCharacter = hit.transform.gameObject.GetComponent<Character>();
                if (targetCharacter != null)
                {
                    PlayerHp.text = "HP : " + targetCharacter.GetCurrentHp();
                    PlayerHp.gameObject.SetActive(true);
                }
                else
                {
                    PlayerHp.gameObject.SetActive(false);

                }


            }
        }
    }

    private void TimerUpdate()
    {
        if (this.GameEndManager != null)
        {
            // Shows the time left, end time minus elapsed time, formatted by GameEndManager; with
            // no GameEndManager the text stays unchanged.
            GameTimer.text = this.GameEndManager.GetGameTimeFormatted(this.GameEndManager.GetEndTime() - this.GameEndManager.GetGameTime());
        }
    }

    private void OnEnable()
    {
        if (NetworkClient.localPlayer != null)
        {
            player = NetworkClient.localPlayer.GetComponent<Player>();
            WeaponManager = player.GetComponent<SC_WeaponManager>();
            character = player.GetComponent<Character>();
            PlayerName.text = player.name;
        }
        else
        {
            Debug.LogError("Local player not found!");
        }
    }
}
