using System.Collections;
using Mirror;
using UnityEngine;

/// <summary>
/// Holds a player's name, skin and score as SyncVars so every client can show them; only values set
/// on the server reach the clients.
/// </summary>
public class PlayerDataSync : NetworkBehaviour
{
    // SyncVar pour synchroniser le PlayerData, accessible par tous les clients
    [SyncVar]
    public PlayerData LocalPlayerData;

    [SyncVar]
    public string PlayerName;

    [SyncVar]
    public int SkinIndex;

    [SyncVar(hook = nameof(OnKillChange))]
    public int KillCount;

    [SyncVar(hook = nameof(OnDeathChange))]
    public int DeathCount;

    [SyncVar]
    public Character character;


    // Commande pour modifier le SkinIndex sur le serveur et notifier tous les clients
    [Command]
    public void CmdSetSkinIndex(int _SkinIndex)
    {
        SkinIndex = _SkinIndex;
    }

    // Commande pour modifier le PlayerName sur le serveur et notifier tous les clients
    [Command]
    public void CmdSetPlayerName(string _PlayerName)
    {
        PlayerName = _PlayerName;
    }

    private void OnKillChange(int oldValue, int NewValue)
    {
        if (oldValue != NewValue)
        {
            NewValue = KillCount;
        }
        
    }

    // Commande du client : le serveur garde son propre KillCount (AddKill), la valeur envoyée n'est pas reprise
    [Command]
    public void CmdSetKillCount(int _KillCount)
    {
        OnKillChange(_KillCount, KillCount);
    }

    /// <summary>
    /// Meant to run on the server, where the new count is sent to clients, which then run
    /// OnKillChange.
    /// </summary>
    public void AddKill()
    {
        KillCount = KillCount + 1;
    }

    private void OnDeathChange(int oldValue, int NewValue)
    {
        if (oldValue != NewValue)
        {
            NewValue = DeathCount;
        }
    }

    // Commande du client : le serveur garde son propre DeathCount (AddDeath), la valeur envoyée n'est pas reprise
    [Command]
    public void CmdSetDeathCount(int _DeathCount)
    {
        OnDeathChange(_DeathCount, DeathCount);
    }

    /// <summary>
    /// Server-side counterpart of AddKill for deaths.
    /// </summary>
    public void AddDeath()
    {
        DeathCount = DeathCount + 1;
    }

    void Start()
    {
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Attendre que le joueur local ait généré son PlayerData
        StartCoroutine(WaitForPlayerSetup());
    }

    /// <summary>
    /// PlayerData is created in SC_PlayerSetup.Start, which may not have run yet when OnStartClient
    /// fires, so this checks again each frame until it exists.
    /// </summary>
    private IEnumerator WaitForPlayerSetup()
    {
        // Attendre que le PlayerData soit initialisé
        while (GetComponent<SC_PlayerSetup>().playerData == null)
        {
            yield return null; // Attendre une frame avant de vérifier à nouveau
        }

        // Le SC_PlayerSetup a généré le PlayerData, transférer les infos ici
        LocalPlayerData = GetComponent<SC_PlayerSetup>().playerData;
        PlayerName = LocalPlayerData.GetPlayerName();
        character = GetComponent<Character>();
        SkinIndex = LocalPlayerData.GetPlayerSkinIndex();

        // Envoyer les valeurs mises à jour au serveur
        CmdSetPlayerName(PlayerName);
        CmdSetSkinIndex(SkinIndex);
        CmdSetKillCount(KillCount);
        CmdSetDeathCount(DeathCount);
    }

    [Client]
    private void Update()
    {
    }
}
