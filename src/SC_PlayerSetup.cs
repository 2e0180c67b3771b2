/*
 * Prepares a networked player or bot object on each peer. Start gives server-side npc objects a
 * random-named PlayerData, turns off input components and sets the remote layer on every object
 * this client does not own, and for the local player hides the scene camera and builds PlayerData
 * from the menu choices. OnStartClient registers the Character in GameManager under its netId, and
 * the local player asks the server for its chosen skin. The server checks that index, stores it in
 * the CharacterSkinIndex SyncVar and builds the model. OnDisable restores the scene camera and
 * unregisters by object name.
 */
using Mirror;
using UnityEngine;

public class SC_PlayerSetup : NetworkBehaviour
{
    private SC_WeaponManager WeaponManager;
    public SC_Weapon weapon1;
    public SC_Weapon weapon2;

    [SerializeField]
    Behaviour[] componentsToDisable;
    [SerializeField]
    string remonterLayerName = "RemontePlayer";
    [SerializeField]
    string localLayerName = "LocalPlayer";


    /// <summary>
    /// When this SyncVar changes, clients run OnSkinChanged through the hook, which rebuilds the
    /// visible skin model.
    /// </summary>
    [SyncVar(hook = nameof(OnSkinChanged))]
    public int CharacterSkinIndex;
    public GameObject InstancedSkin;
    public GameObject StarterSkin;
    public GameObject CharacterBaseLocation;
    private Camera sceneCamera;
    public CharacterSkinData characterSkinData;
    public PlayerData playerData;

    void Start()
    {
        // Bots have no local owner to build their data, so the server does it here; the skin index
        // used is whatever CharacterSkinIndex holds at this moment.
        if (isServer && gameObject.CompareTag("npc"))
        {
            playerData = ScriptableObject.CreateInstance<PlayerData>();
            playerData.SetRandomName();
            playerData.character = GetComponent<Character>();
            playerData.SetPlayerSkinIndex(CharacterSkinIndex);
        }
        // Every object this client does not own, bots included, loses its input components and
        // takes the remote layer, then returns so the camera and PlayerData steps below run only
        // for the local player.
        if (!isLocalPlayer)
        {
            DisableComponents();
            AssignRemonteLayer();
            return;
        }

        // The scene camera is kept so OnDisable can switch it back on.
        sceneCamera = Camera.main;
        if (sceneCamera != null)
        {
            sceneCamera.gameObject.SetActive(false); // Désactive la caméra de la scène
        }
        AssignLocalLayer();
        // PlayerDataSync polls this field each frame and copies name and skin from it once it is
        // no longer null.
        playerData = ScriptableObject.CreateInstance<PlayerData>();
        playerData.SetPlayerName(Selection_Character_menu.PlayerName);
        playerData.character = this.GetComponent<Character>();
        playerData.SetPlayerSkinIndex(Mainmenu.SelectedSkinIndex);
    }

    /// <summary>
    /// The old skin is destroyed first, so at most one model sits under CharacterBaseLocation; an
    /// out-of-range index, for example 4 with four skins, only removes the old model.
    /// </summary>
    private void OnSkinChanged(int oldSkinIndex, int newSkinIndex)
    {
        Debug.Log("Skin modifié, index: " + newSkinIndex);

        // Vérifier si l'ancien skin doit être détruit
        if (InstancedSkin != null)
        {
            Destroy(InstancedSkin);
        }

        // Instancier le nouveau skin
        if (newSkinIndex >= 0 && newSkinIndex < characterSkinData.Length()) // Vérification de l'index
        {
            InstancedSkin = Instantiate(characterSkinData.GetCSkin(newSkinIndex), CharacterBaseLocation.transform);
        }
    }

    /// <summary>
    /// Out-of-range requests fall back to index 0, so -1 or a value equal to
    /// characterSkinData.Length() both become 0. The hook is then called by hand with -1 as the old
    /// index so the server builds the model too.
    /// </summary>
    [Command]
    private void CmdSetCharacterSkin(int selectedSkinIndex)
    {
        Debug.Log("selectedSkinIndex" + selectedSkinIndex);
        if (selectedSkinIndex >= 0 && selectedSkinIndex < characterSkinData.Length()) // Vérification de l'index
        {
            CharacterSkinIndex = selectedSkinIndex;
            Debug.Log(CharacterSkinIndex + " est vérifié");
            OnSkinChanged(-1, CharacterSkinIndex);
        }
        else
        {
            CharacterSkinIndex = 0; // Valeur par défaut
            OnSkinChanged(-1, CharacterSkinIndex);
        }
    }

    void AssignRemonteLayer()
    {
        gameObject.layer = LayerMask.NameToLayer(remonterLayerName);
    }

    void AssignLocalLayer()
    {
        gameObject.layer = LayerMask.NameToLayer(localLayerName);
    }

    /// <summary>
    /// Remote non-npc players have both weapons switched off; bots skip that step. For non-npc
    /// objects the SC_WeaponManager and both of its weapons must already be present.
    /// </summary>
    void DisableComponents()
    {
        WeaponManager = GetComponent<SC_WeaponManager>();
        if (!transform.gameObject.CompareTag("npc"))
        {
            weapon1 = WeaponManager.primaryWeapon;
            weapon2 = WeaponManager.secondaryWeapon;
            weapon1.enabled = false;
            weapon2.enabled = false;
        }
        for (int i = 0; i < componentsToDisable.Length; i++)
        {
            componentsToDisable[i].enabled = false;
        }
    }

    /// <summary>
    /// Runs for every copy of the player, but sceneCamera is only stored for the local player, so
    /// only that copy turns the scene camera back on.
    /// </summary>
    void OnDisable()
    {
        if (sceneCamera != null)
        {
            sceneCamera.gameObject.SetActive(true); // Rallume la caméra principale quand le joueur local est désactivé
        }
        GameManager.UnregisterPlayer(transform.name); // Retirer le joueur du registre des joueurs
    }

    /// <summary>
    /// Takes the first npc-tagged Character in GameManager's list, unregisters it by object name
    /// and destroys it on all peers; if none exists it only logs.
    /// </summary>
    [Server]
    private void RemoveBotIfNecessary()
    {
        // Obtenir tous les joueurs actifs
        var players = GameManager.GetAllPlayers();
        Character botToRemove = players.Find(player => player.CompareTag("npc")); // Trouver un bot (tag personnalisé pour les bots)

        if (botToRemove != null)
        {
            string botName = botToRemove.name;
            Debug.Log("Suppression du bot " + botName + " pour faire de la place au joueur.");

            // Désinscrire le bot du gestionnaire de joueur
            GameManager.UnregisterPlayer(botName);

            // Détruire l'objet du bot sur le serveur
            NetworkServer.Destroy(botToRemove.gameObject);
        }
        else
        {
            Debug.Log("Aucun bot disponible pour être supprimé.");
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Only a host, a server that is also a client, reaches this, and only with more than 10
        // players registered; the count is read before this object registers itself below.
        if (isServer && GameManager.GetPlayerCount() > 10)
        {
            RemoveBotIfNecessary();
        }
        // This netId string is the key this Character is registered under.
        string _networkID = GetComponent<NetworkIdentity>().netId.ToString();
        Character _player = GetComponent<Character>();
        if (isLocalPlayer)
        {
            CmdSetCharacterSkin(Mainmenu.SelectedSkinIndex);
        }
        Debug.Log($"{_player} a rejoint avec id : " + _networkID);
        GameManager.RegisterPlayer(_networkID, _player);
    }
}
