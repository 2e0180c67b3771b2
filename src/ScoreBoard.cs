using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using Mirror;

/// <summary>
/// Fills one panel per player in GameManager.GetAllPlayers order. Each panel shows name, kills and
/// deaths, plus a button marking that player as human or bot.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    public GameObject PanelParent;
    public GameObject[] Panels;
    private Dictionary<Character, int> characterPanelIndex;
    public Dictionary<Character, bool> isPlayerVote;
    private Color DefaultColorPanel = Color.blue;
    private Color LocalPlayerColorPanel = Color.magenta;
    public int indexPanel;

    void Start()
    {
        int panelCount = PanelParent.transform.childCount;
        Panels = new GameObject[panelCount];

        for (int i = 0; i < panelCount; i++)
        {
            Panels[i] = PanelParent.transform.GetChild(i).gameObject; // Use the PanelParent's children
        }

        characterPanelIndex = new Dictionary<Character, int>();
        isPlayerVote = new Dictionary<Character, bool>();
    }

    void Update()
    {
        List<Character> allPlayers = GameManager.GetAllPlayers();

        // Panels beyond the player count are hidden. Players beyond the panel count get no panel
        // and no vote entry.
        for (int i = 0; i < Panels.Length; i++)
        {
            if (i < allPlayers.Count)
            {
                Character player = allPlayers[i];
                // Rebuilt every frame because a player's slot can change. Entries for players who
                // left are never removed.
                characterPanelIndex[player] = i;

                Panels[i].SetActive(true);

                PlayerDataSync data = player.GetComponent<PlayerDataSync>();

                Panels[i].transform.Find("NomPlayer").GetComponent<TextMeshProUGUI>().text = data.PlayerName;
                Panels[i].transform.Find("Kill").GetComponent<TextMeshProUGUI>().text = data.KillCount.ToString();
                Panels[i].transform.Find("Death").GetComponent<TextMeshProUGUI>().text = data.DeathCount.ToString();

                // Etat du dictionnaire
                if (!isPlayerVote.ContainsKey(player))
                {
                    // A player seen for the first time starts as false, shown as "Bot".
                    isPlayerVote[player] = false;
                }

                // Find the button within the panel
                Button voteButton = Panels[i].transform.Find("PlayerVote").GetComponent<Button>();

                // The panel may have held the local player in an earlier frame; only the local check below locks it
                // and colours it.
                voteButton.interactable = true;
                Panels[i].GetComponents<Image>()[0].color = DefaultColorPanel;

                // Remove existing listeners to avoid multiple calls
                voteButton.onClick.RemoveAllListeners();

                // Add the listener with a lambda expression capturing the player
                voteButton.onClick.AddListener(() => ToggleVote(player));

                // Update button visual for the current player
                UpdateVoteButtonVisual(voteButton, isPlayerVote[player]);

                // Must come after UpdateVoteButtonVisual, otherwise the "Joueur"/"Bot" text and
                // colour would overwrite the local player's "Vous" state.
                if (player.transform.gameObject.layer == LayerMask.NameToLayer("LocalPlayer"))
                {
                    Panels[i].GetComponents<Image>()[0].color = LocalPlayerColorPanel;
                    voteButton.interactable = false;
                    voteButton.GetComponentInChildren<TextMeshProUGUI>().text = "Vous";
                    voteButton.image.color = Color.gray;
                }
            }
            else
            {
                Panels[i].SetActive(false);
            }
        }
    }

    // Toggle the vote for a character
    void ToggleVote(Character player)
    {
        // Only players already listed by Update can be toggled; others are ignored.
        if (isPlayerVote.ContainsKey(player))
        {
            isPlayerVote[player] = !isPlayerVote[player]; // Toggle the vote
            Debug.Log($"Vote pour {player}: {isPlayerVote[player]}");

            // Get the correct panel index from the dictionary
            int panelIndex = GetPanelIndex(player);
            if (panelIndex != -1)
            {
                Button voteButton = Panels[panelIndex].transform.Find("PlayerVote").GetComponent<Button>();
                UpdateVoteButtonVisual(voteButton, isPlayerVote[player]);
            }
        }
    }

    // Update vote button visual based on vote status
    void UpdateVoteButtonVisual(Button button, bool isPlayer)
    {
        // With no text child, neither the label nor the colour is updated.
        TextMeshProUGUI buttonText = button.GetComponentInChildren<TextMeshProUGUI>();
        if (buttonText != null)
        {
            buttonText.text = isPlayer ? "Joueur" : "Bot";
            button.image.color = isPlayer ? Color.blue : Color.red;
        }
    }

    // Get the panel index for a character
    public int GetPanelIndex(Character character)
    {
        if (characterPanelIndex.TryGetValue(character, out int index))
        {
            return index;
        }

        // -1 means the character has never had a panel.
        return -1;
    }

    // Method to return final votes dictionary
    public Dictionary<Character, bool> GetFinalVotes()
    {
        // This is the same dictionary the board keeps editing, so later toggles show up in it.
        return isPlayerVote;
    }
}
