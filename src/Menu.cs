/*
 * Shows and hides the scoreboard with the Tab key. While the scoreboard is shown, it frees the
 * cursor and turns off the player's movement and weapon input. Start finds the scoreboard's first
 * child and the player components once. Update then reapplies the matching input state on every
 * frame, not only when Tab is pressed.
 */
using UnityEngine;
using Mirror;

public class Menu : MonoBehaviour
{
    public GameObject ScoreBoard;
    private GameObject ScoreBoardChildren;
    public GameObject Player;
    private Player playerMouvement;
    private SC_WeaponManager playerWeapon;
    private bool isScoreBoardActive = false;

    void Start()
    {
        // Scans every loaded GameObject by name; only the first child of the match is toggled, so
        // the ScoreBoard root stays active.
        ScoreBoard = FoundGameObjet("ScoreBoard");
        ScoreBoardChildren = ScoreBoard.transform.GetChild(0).gameObject;

        if (ScoreBoardChildren != null)
        {
            ScoreBoardChildren.SetActive(false);
        }

        if (Player != null)
        {

            playerMouvement = Player.GetComponent<Player>();
            playerWeapon = Player.GetComponent<SC_WeaponManager>();
        }
        // Replaces the movement component with the one on the player in the LocalPlayer layer;
        // playerWeapon keeps the value taken from the Player field.
        foreach (Character player in GameManager.GetAllPlayers())
        {

            if (player.gameObject.layer == LayerMask.NameToLayer("LocalPlayer"))
            {

                playerMouvement = player.gameObject.GetComponent<Player>();

                break;
            }
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab) && ScoreBoardChildren != null)
        {


            isScoreBoardActive = !isScoreBoardActive;
            ScoreBoardChildren.SetActive(isScoreBoardActive);
        }

        // Runs every frame, so while the board is hidden the cursor is relocked and input
        // re-enabled continuously.
        if (isScoreBoardActive)
        {
            DisablePlayerInputs();
        }
        else
        {
            EnablePlayerInputs();
        }
    }

    /// <summary>
    /// Returns the first array entry whose name matches exactly, or logs and returns null when none
    /// does.
    /// </summary>
    GameObject FoundGameObjet(string GameObjectName)
    {
        GameObject[] foundObject = GameObject.FindObjectsOfType<GameObject>();
        for (int i = 0; i < foundObject.Length; i++)
        {
            if (foundObject[i].name == GameObjectName)
            {

                return foundObject[i];
            }
        }
        Debug.Log("pas trouvé de GameObject frere trouvé avec " + GameObjectName + " comme MaskLayer");


        return null;
    }

    private void DisablePlayerInputs()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        if (playerMouvement != null)
        {
            playerMouvement.EnableInput = false;
        }
        if (playerWeapon != null)
        {
            playerWeapon.selectedWeapon.PlayerInput = false;
        }
    }

    private void EnablePlayerInputs()
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (playerMouvement != null)
        {
            playerMouvement.EnableInput = true;
        }


        if (playerWeapon != null)
        {
            playerWeapon.selectedWeapon.PlayerInput = true;
        }
    }
}
