/*
 * Asset holding a player's name, skin index and default HP, plus a shared pool of bot names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class PlayerData : ScriptableObject
{
    public Character character;

    private int PlayerSkinIndex;

    /// <summary>
    /// Static, so every PlayerData shares one pool, and names taken from it stay taken for the rest
    /// of the run.
    /// </summary>
    private static List<string> botNames;

    /// <summary>
    /// The initializer reads the menu's static name when the asset instance is created. Later name
    /// changes are only seen through SetPlayerName.
    /// </summary>
    private string PlayerName = Selection_Character_menu.PlayerName;
    private int DefaultHP = 100;

    public static string GetRandomBotName()
    {
        // The pool is created lazily with four names. Each call removes the name it returns, so no
        // name repeats. Once the pool is empty, every call returns "Unnamed Bot".
        if (botNames == null)
            botNames = new List<string> { "Alpha", "Bravo", "Charlie", "Delta" };

        if (botNames.Count == 0)
            return "Unnamed Bot";

        int randomIndex = Random.Range(0, botNames.Count);
        string botName = botNames[randomIndex];
        botNames.RemoveAt(randomIndex);
        return botName;
    }

    public string SetRandomName()
    {
        return PlayerName = GetRandomBotName();
    }
    public void SetPlayerName(string _PlayerName)
    {
        PlayerName = _PlayerName;
    }

    public string GetPlayerName()
    {
        return PlayerName;
    }

    public int GetDefaultHP()
    {
        return DefaultHP;
    }

    public Character GetCharacter()
    {
        return character;
    }

    public void SetPlayerSkinIndex(int _Index)
    {
        PlayerSkinIndex = _Index;
    }
    public int GetPlayerSkinIndex()
    {
        return PlayerSkinIndex;
    }
}
