/*
 * Each test starts from the state the GameTest constructor resets. It opens a scene by name or
 * hosts Map1 through Host, then drives the game with typed commands such as click, key, hold,
 * type, pick, join and wait, and checks what the scene holds. Objects are looked up by name
 * through Find and Text, which go through FindObjectsOfType and so see only active objects. An
 * assertion of null there therefore means the object is gone or inactive. Values that the game
 * sets while it runs, such as synced names, HUD text and damage results, are read only after a
 * wait.
 */
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job the game offers, run through the host as a player runs it.
public class JobTests : GameTest
{
    [Fact]
    public void NextShowsTheSkinsInTurnAndConfirmKeepsSkinIndexAndName()
    {
        // The skin counter is one-based and wraps: the first Next shows the second of three skins,
        // and two more clicks pass the third and come back to 1 / 3.
        Run("load SelectionSkinCharacter", "click Next");
        Assert.Equal(("Scout", "2 / 3"), (Find<Text>("Title").text, Find<Text>("SkinNb").text));
        Run("click Next", "click Next");
        Assert.Equal(("Soldier", "1 / 3"), (Find<Text>("Title").text, Find<Text>("SkinNb").text));
        // One more Next lands on Scout again, which is stored as index 1, so
        // SelectedCharacterIndex counts from 0 while the counter counts from 1. Confirm keeps the
        // typed name and moves to a scene whose Canvas carries Mainmenu.
        Run("click Next", "type NameField/Text Bob", "click Confirm");
        Assert.Equal((1, "Scout", "Bob"), (Selection_Character_menu.SelectedCharacterIndex, Selection_Character_menu.SelectedCharacter.name, Selection_Character_menu.PlayerName));
        Assert.NotNull(Find<Mainmenu>("Canvas"));
    }

    [Fact]
    public void MainMenuShowsTheSkinOnATurningStandSwitchesCamerasAndOpensScenes()
    {
        // With SelectedSkinIndex left at -1 by GameTest, the stand holds Soldier, the first skin,
        // and the name shown is the default set there.
        Run("load S_MainMenu");
        Transform stand = Find<SC_RotationScene>("Skinpos").transform;
        Assert.Equal("Soldier(Clone)", stand.GetChild(0).name);
        Assert.Equal("Player Name", Find<Text>("PlayerName").text);
        float yaw = stand.eulerAngles.y;
        Run("wait 3");
        Assert.NotEqual(yaw, stand.eulerAngles.y);
        // FindObjectsOfType skips inactive objects, so finding Camera2 alone means every other
        // camera sits on an inactive object.
        Assert.Equal(new[] { "Camera2" }, Object.FindObjectsOfType<Camera>().Select(c => c.name));
        Run("click Quit");
        Assert.True(Application.quitRequested);
        Run("click Play");
        Assert.NotNull(Find<NetworkManager>("NetworkManager"));
    }

    [Fact]
    public void HostSpawnsThePlayerAndNamedBotsAndAJoinerToAFullMatchReplacesABot()
    {
        // Index 2 is the third skin, Heavy, which the assertion below finds under
        // CharacterBaseLocation.
        Selection_Character_menu.PlayerName = "Bob";
        Mainmenu.SelectedSkinIndex = 2;
        Host();
        Assert.Equal("Player" + NetworkClient.localPlayer.netId, Local.name);
        Assert.Equal(LayerMask.NameToLayer("LocalPlayer"), Local.layer);
        Assert.Equal("Heavy(Clone)", Local.transform.Find("CharacterBaseLocation").GetChild(0).name);
        Assert.Contains(Local.transform.position, NetworkManager.startPositions.Select(t => t.position));
        Run("wait 0.1");
        Assert.Equal("Bob", Local.GetComponent<PlayerDataSync>().PlayerName);
        // Intersect counts distinct names, so 3 means three different names from the four are in
        // use among the bots.
        Assert.Equal(3, Bots.Select(b => b.GetComponent<PlayerDataSync>().PlayerName).Intersect(new[] { "Alpha", "Bravo", "Charlie", "Delta" }).Count());
        Assert.All(Bots, b => Assert.Equal(LayerMask.NameToLayer("RemontePlayer"), b.layer));
        Assert.All(Bots, b => Assert.False(b.GetComponent<Player>().enabled));
        Run(Enumerable.Repeat("join", 8).ToArray());
        Run("wait 0.1");
        // Eleven players with two bots left means nine humans: the host's player and the eight
        // joiners.
        Assert.Equal(2, Bots.Length);
        Assert.Equal(11, GameManager.GetPlayerCount());
    }

    [Fact]
    public void AxesMoveTheBodyAlongItsFacingAndTheMouseTurnsItAndPitchesTheCamera()
    {
        Host(0);
        // Yaw 90 faces +x, so walking forward shows in x alone. One second of Vertical 1 gives
        // about 5 units, within the half unit that a precision of 0 allows.
        Place(Local, 0, 0, 90);
        Run("hold Vertical 1", "wait 1", "hold Vertical 0");
        Assert.Equal(5, Local.transform.position.x, 0);
        Run("hold Mouse X 1", "wait 0.1", "hold Mouse X 0", "hold Mouse Y 10", "wait 1", "hold Mouse Y 0");
        Assert.Equal(138, Local.transform.eulerAngles.y, 1); // 6 frames of 8°
        // 280 is how eulerAngles writes a pitch of -80 in its 0 to 360 range, and a negative x
        // rotation tilts the camera's forward upward.
        Assert.Equal(280, Local.GetComponent<Player>().PlayerCamera.localEulerAngles.x, 1);
    }

    [Fact]
    public void Mouse0FiresABulletThatHitsAndDamagesRReloadsAndAlpha2Switches()
    {
        // At yaw 0 the local player faces +z, so the one bot kept, placed at z 5, stands straight
        // ahead.
        GameObject bot = Host(1)[0];
        Place(Local, 0, 0);
        Place(bot, 0, 5);
        Run("key Mouse0");
        var weapons = Local.GetComponent<SC_WeaponManager>();
        // One shot takes the magazine from 30 to 29, and R later brings it back to 30.
        Assert.Equal(29, weapons.primaryWeapon.bulletsPerMagazine);
        Assert.True(Fired(Local));
        Assert.NotEqual(0, weapons.primaryWeapon.transform.localEulerAngles.y);
        Run("wait 0.2");
        // Within 0.2 s the bullet has covered the 5 units, and the hit took 25 of the bot's 100
        // HP.
        Assert.Equal(75, bot.GetComponent<Character>().GetCurrentHp());
        Assert.True(Find<SC_Bullet>("Bullet(Clone)").HasHit);
        Assert.NotNull(Find<Transform>("ImpactSphere"));
        Run("key R");
        Assert.Equal(30, weapons.primaryWeapon.bulletsPerMagazine);
        Run("key Alpha2");
        Assert.Equal((weapons.secondaryWeapon, true, false), (weapons.selectedWeapon, weapons.secondaryWeapon.gameObject.activeSelf, weapons.primaryWeapon.gameObject.activeSelf));
    }

    [Fact]
    public void DamageFlashesTheVignetteAndDeathHidesTheBodyUntilTheRespawn()
    {
        Host(0);
        var character = Local.GetComponent<Character>();
        character.ApplyDamage(30);
        Run("wait 0.1");
        // The cast takes the first setting of the profile to be the Vignette.
        var vignette = (Vignette)Local.transform.GetComponentInChildren<PostProcessVolume>().profile.settings[0];
        Assert.Equal((true, 0.4f), (vignette.enabled.value, vignette.intensity.value));
        Run("wait 5");
        Assert.False(vignette.enabled.value);
        // The extra 70 bring the damage to 100, the full HP. That counts one death, hides Body and
        // turns on the DeathCamera; 5 s later the player is back at 100 HP with Body shown and
        // that camera off.
        character.ApplyDamage(70);
        Run("wait 0.1");
        Assert.Equal(1, Local.GetComponent<PlayerDataSync>().DeathCount);
        Assert.False(Local.transform.Find("Body").gameObject.activeSelf);
        Assert.True(Local.transform.Find("DeathCamera").GetComponent<Camera>().enabled);
        Run("wait 5");
        Assert.Equal(100, character.GetCurrentHp());
        Assert.True(Local.transform.Find("Body").gameObject.activeSelf);
        Assert.False(Local.transform.Find("DeathCamera").GetComponent<Camera>().enabled);
    }

    [Fact]
    public void TheHudShowsTimeHpAmmoIconsNameTheTargetAndTheCrosshairWhileConnected()
    {
        Run("load Map1");
        // Map1 alone has no HUD: the object named UI exists only while a host runs, and it is gone
        // again after StopHost.
        Assert.Null(Find<SC_Ui>("UI"));
        GameObject bot = Host(1)[0];
        Place(Local, 0, 0);
        Place(bot, 0, 5);
        Run("wait 0.1");
        // After under a second of a 300 s match the timer reads 04:59, so part seconds are
        // dropped; both ammo counts start at the full magazine of 30.
        Assert.Equal(("04:59", "100", "30", "30", "Player Name"), (Text("GameTimer"), Text("Hp"), Text("BulletsTotal"), Text("BulletsRemain"), Text("PlayerName")));
        Assert.Equal("RifleIcon", Find<Image>("primaryWeapon").sprite.name);
        // With the bot 5 units straight ahead, the HUD shows its name in red and its HP.
        Assert.Equal((bot.GetComponent<PlayerDataSync>().PlayerName, Color.red, "HP : 100"), (Text("GameObjetName"), Find<TMP_Text>("GameObjetName").color, Text("PlayerHp")));
        Assert.Equal(2, GUI.drawn.Count);
        NetworkManager.singleton.StopHost();
        Run("wait 0.1");
        Assert.Null(Find<SC_Ui>("UI"));
        // Hosting again must give a working HUD: 30 damage to the new local player shows as 70.
        Run("click Host");
        Local.GetComponent<Character>().ApplyDamage(30);
        Run("wait 0.1");
        Assert.Equal("70", Text("Hp"));
    }

    [Fact]
    public void BotsPatrolAttackWhatTheySeeAndTurnTowardAShot()
    {
        GameObject bot = Host(1)[0];
        // The player is put at (30, 30), out of the bot's sight, so the bot only patrols. It
        // covers about 3.5 units across the ground in one second, with y left out of the distance.
        Place(Local, 30, 30);
        Vector3 start = bot.transform.position;
        Run("wait 1");
        Vector3 walked = bot.transform.position - start;
        Assert.Equal(3.5, System.Math.Sqrt(walked.x * walked.x + walked.z * walked.z), 1);
        Place(bot, 0, 0);
        Place(Local, 0, 5);
        Run("wait 0.1");
        Assert.True(Fired(bot));
        Place(Local, 30, 30);
        Run("wait 0.1");
        Place(bot, 0, 0);
        // A damaged bot turns toward SC_Bullet.bulletPos. From the origin, (10, 0, 0) lies along
        // +x, and atan2(10, 0) gives 90°, the yaw checked below.
        SC_Bullet.bulletPos = new Vector3(10, 0, 0);
        bot.GetComponent<Character>().ApplyDamage(10);
        Run("wait 0.1");
        Assert.Equal(90, bot.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void TabShowsTheBoardFreesTheMouseAndStopsInputAndTheButtonsToggleVotes()
    {
        GameObject[] bots = Host();
        Run("key Tab");
        var board = Find<ScoreBoard>("ScoreBoard");
        Transform own = board.Panels[board.GetPanelIndex(Local.GetComponent<Character>())].transform;
        int other = board.GetPanelIndex(bots[0].GetComponent<Character>());
        string Label(Transform panel, string child) => panel.Find(child).GetComponent<TMP_Text>().text;
        Assert.True(Find<Transform>("PanelParent").gameObject.activeSelf);
        // While the board is up, the cursor is free and both the player's and the weapon's input
        // are off.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Local.GetComponent<Player>().EnableInput);
        Assert.False(Local.GetComponent<SC_WeaponManager>().selectedWeapon.PlayerInput);
        Assert.Equal((Color.magenta, "Vous"), (own.GetComponent<Image>().color, Label(own, "PlayerVote/Text")));
        Transform panel = board.Panels[other].transform;
        Assert.Equal((bots[0].GetComponent<PlayerDataSync>().PlayerName, "0", "0", "Bot"), (Label(panel, "NomPlayer"), Label(panel, "Kill"), Label(panel, "Death"), Label(panel, "PlayerVote/Text")));
        // Panels are indexed from 0 but named from Panel1, hence other + 1; each click toggles the
        // vote label between Bot and Joueur.
        Run($"click Panel{other + 1}/PlayerVote");
        Assert.Equal("Joueur", Label(panel, "PlayerVote/Text"));
        Run($"click Panel{other + 1}/PlayerVote");
        Assert.Equal("Bot", Label(panel, "PlayerVote/Text"));
        Run("key Tab");
        // Find sees only active objects, so null here means the second Tab hid PanelParent again.
        Assert.Null(Find<Transform>("PanelParent"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(Local.GetComponent<Player>().EnableInput);
    }

    [Fact]
    public void At300SecondsTheMatchEndsOnceJudgesTheVotesAndStopsTheHost()
    {
        Host();
        int gameOvers = 0;
        GameEndManager.GameOverHandler count = winner => gameOvers++;
        // OnGameOver is static, so the handler is removed right after the wait; otherwise it would
        // stay attached in later tests.
        GameEndManager.OnGameOver += count;
        // Waiting past 300 s must end the match exactly once, not once for every later frame.
        Run("wait 301");
        GameEndManager.OnGameOver -= count;
        Assert.Equal(1, gameOvers);
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Log: Game Over! Winner: "));
        // The three verdict lines match the three bots that Host keeps, with every vote left at
        // its Bot default.
        Assert.Equal(3, log.ToString().Split('\n').Count(l => l.Contains("est bien un bot, le joueur a fait le bon choix !")));
        Assert.False(NetworkServer.active);
        // The end of the match stops the host, and hosting again from the same scene starts it
        // once more.
        Run("click Host", "wait 0.1");
        Assert.True(NetworkServer.active);
    }

    [Fact]
    public void TheDropdownSampleShowsBothValuesOrAnErrorWithoutAChoice()
    {
        // DropdownWithPlaceholder starts with no choice, which gives the error. Picking option 2
        // lists both values: 0, then the picked 2.
        Run("load Dropdown Sample", "click Button");
        Assert.Equal("Error: Please make a selection", Text("Text"));
        Run("pick DropdownWithPlaceholder 2", "click Button");
        Assert.Equal("Selected values:\n0 - 2", Text("Text"));
    }
}
