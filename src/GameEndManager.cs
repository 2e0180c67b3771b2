/*
 * Times a networked match and ends it. On the server, Update adds each frame's delta to the synced
 * GameTime. Update then checks every registered player. Once any player reaches 25 kills or
 * GameTime reaches EndTime (300 s), it logs how the votes turned out, raises the static OnGameOver
 * event with that player's name, and stops the host. saveVoteChoise compares the scoreboard's
 * per-player votes with whether each remote player is tagged as a bot, and only logs the result.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class GameEndManager : NetworkBehaviour
{
    public ScoreBoard VoteData;

    [SyncVar] private float GameTime;
 
    private float EndTime = 300f;

    Dictionary<Character, bool> PlayersVote;

    public delegate void GameOverHandler(string winningPlayerId);
    public static event GameOverHandler OnGameOver;

    // Each start of the host spawns this object again, so each match counts from 0.
    void OnEnable()
    {
        if (NetworkServer.active)
        {
            GameTime = 0f;
        }
    }

    public float GetEndTime()
    {
        return EndTime;
    }

    public float GetGameTime()
    {
        return GameTime;
    }

    public string GetGameTimeFormatted(float Time)
    {
        // Example: 125.7 s gives 2 minutes and 5 seconds, shown as 02:05.
        int minutes = Mathf.FloorToInt(Time / 60f);
        int seconds = Mathf.FloorToInt(Time % 60f);
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    public void CheckForGameEnd()
    {
        foreach (Character player in GameManager.GetAllPlayers())
        {
            // When time runs out, the condition holds for the first player in the list whatever
            // their kills, so that player is named winner.
            if (player.GetComponent<PlayerDataSync>().KillCount >= 25 || EndTime <= GameTime) // c'est ici qu'on modifie la victoire ou la fin pour avoir la liste des gagnant !
            {
                string winnerName = player.GetComponent<PlayerDataSync>().PlayerName;
                Debug.Log("Game Over! Winner: " + winnerName);

                saveVoteChoise();

                OnGameOver?.Invoke(winnerName); // Déclencher l'événement uniquement ici lors de la fin du jeu
 
                EndGame(winnerName);

                // The match ends once, with the first player found.
                break;
            }
        }
    }

    void saveVoteChoise()
    {

        PlayersVote = VoteData.isPlayerVote;
        foreach (var player in GameManager.GetAllPlayers())
        {
            // The local player is skipped, and only players on the RemontePlayer layer are judged.
            // A false vote is correct for an npc-tagged bot, and a true vote is correct for anyone
            // else.
            if (player.gameObject.layer != LayerMask.NameToLayer("LocalPlayer"))
            {
                bool isRemontePlayer = player.gameObject.layer == LayerMask.NameToLayer("RemontePlayer");
                bool isBot = player.CompareTag("npc");
                bool vote = PlayersVote.ContainsKey(player) ? PlayersVote[player] : false; // false automatiquement si pas dans la liste

                if (isRemontePlayer)
                {
                    if (isBot)
                    {
                        if (!vote)
                        {
                            Debug.Log(player + " est bien un bot, le joueur a fait le bon choix !");
                        }
                        else
                        {
                            Debug.Log(player + " n'est pas un bot, le joueur a fait une erreur.");
                        }
                    }
                    else
                    {
                        if (vote)
                        {
                            Debug.Log(player + " est bien un joueur, le joueur a fait le bon choix !");
                        }
                        else
                        {
                            Debug.Log(player + " n'est pas un joueur, le joueur a fait une erreur.");
                        }
                    }
                }
            }
        }
    }

    [Server]
    void increaseTime()
    {
        // Time builds up only on the server, and the SyncVar carries the total to clients.
        GameTime = GameTime + Time.deltaTime;

    }

    [Server]
    void EndGame(string winningPlayerId)
    {
        Debug.Log("Partie terminée. Le joueur " + winningPlayerId + " a gagné !");

        NetworkManager.singleton.StopHost();


    }

    private void Update()
    {
        if(NetworkServer.active)
            increaseTime();

        CheckForGameEnd();
    }
}
