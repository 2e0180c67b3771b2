using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirror;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the program does (example/'s assets and scenes, its statics as at launch) and
// drives the game with the commands a user types.
public abstract class GameTest
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Game.Setup();
        if (NetworkServer.active) NetworkManager.singleton.StopHost();
        Selection_Character_menu.SelectedCharacter = null;
        Selection_Character_menu.SelectedCharacterIndex = -1;
        Selection_Character_menu.PlayerName = "Player Name";
        Mainmenu.SelectedSkinIndex = -1;
        SC_Bullet.bulletPos = Vector3.zero;
        typeof(PlayerData).GetField("botNames", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(GameManager).GetField("players", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Application.quitRequested = false;
        Run("hold Vertical 0", "hold Horizontal 0", "hold Mouse X 0", "hold Mouse Y 0");
        Console.SetOut(log);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Game.Run(line);
    }

    protected static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    protected static string Text(string name) => Find<TMP_Text>(name)?.text;

    protected static GameObject Local => NetworkClient.localPlayer.gameObject;
    protected static GameObject[] Bots => GameManager.GetAllPlayers().Where(p => p.CompareTag("npc")).Select(p => p.gameObject).ToArray();

    // Map1, hosted; bots other than those kept are switched off, so that they don't get in a test's way.
    protected static GameObject[] Host(int botsKept = 3)
    {
        Run("load Map1", "click Host");
        foreach (GameObject bot in Bots.Skip(botsKept)) bot.SetActive(false);
        return Bots;
    }

    protected static void Place(GameObject g, float x, float z, float yaw = 0)
    {
        g.transform.position = new Vector3(x, 0, z);
        g.transform.eulerAngles = new Vector3(0, yaw, 0);
    }

    protected static bool Fired(GameObject shooter) => Object.FindObjectsOfType<SC_Bullet>().Any(b => b.GetShooter() == shooter);
}
