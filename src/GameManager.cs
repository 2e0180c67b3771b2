/*
 * Static registry of players keyed by "Player" plus a network id. Registering also renames the
 * object to that key, and GetPlayer and UnregisterPlayer expect the same key.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private const string playerIdPrefix = "Player";

    private static Dictionary<string, Character> players = new Dictionary<string, Character>();

    public static void RegisterPlayer(string netID, Character player)
    {
        string playerId = playerIdPrefix + netID;

        // Dictionary.Add throws if the same id registers twice.
        players.Add(playerId, player);
       player.transform.name = playerId;
    }

    public static void UnregisterPlayer(string playerId)
    {
        players.Remove(playerId);
    }

    public static Character GetPlayer(string playerId) 
    {
        // The indexer throws KeyNotFoundException for an unknown id.
        return players[playerId];
    }

    public static int GetPlayerCount()
    {
        return players.Count;
    }

    public static List<Character> GetAllPlayers()
    {
        // Returns a copy, so callers can iterate while players join or leave.
        return new List<Character>(players.Values);
    }    
    
}
