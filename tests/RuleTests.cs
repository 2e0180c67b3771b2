/*
 * Integration tests that start a hosted match through Host, optionally with bots, and drive it
 * with scripted Run commands such as waits, key presses, joins and clicks. Each test positions
 * characters with Place and checks outcomes through component state, Fired and the captured log
 * text. Timing matters throughout, because every assertion depends on how long the preceding Run
 * waited.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void TookDmgHoldsForOneFrameAfterAHitAndARespawnDoesNotRaiseIt()
    {
        Host(0);
        var character = Local.GetComponent<Character>();
        character.ApplyDamage(10);
        // Two 0.02 s waits bracket the flag: it is true after the first wait and false after the
        // second, so it lasts only about one frame.
        Run("wait 0.02");
        Assert.True(character.GetTookDmg());
        Run("wait 0.02");
        Assert.False(character.GetTookDmg());
        // Resetting through SetDefaults must not raise the flag, unlike ApplyDamage.
        character.SetDefaults();
        Run("wait 0.02");
        Assert.False(character.GetTookDmg());
    }

    [Fact]
    public void ABotSeesNothingBehindItBeyondTenUnitsOrBehindAWall()
    {
        GameObject bot = Host(1)[0];
        // Each pair is (bot z, target z): the target 5 units behind, 12 ahead, and 5 ahead at
        // 17→22, which per the test name puts a wall between them.
        foreach (var (botZ, targetZ) in new[] { (0f, -5f), (0f, 12f), (17f, 22f) })
        {
            Place(bot, 0, botZ);
            Place(Local, 0, targetZ);
            Run("wait 0.1");
            Assert.False(Fired(bot));
        }
    }

    [Fact]
    public void AKillIsCreditedOnceABulletSparesItsShooterAndAnEmptyMagazineFiresNothing()
    {
        GameObject bot = Host(1)[0];
        Place(Local, 0, 0);
        Place(bot, 0, 5);
        // Taking 80 damage leaves the bot one shot from death, so the second click checks that the
        // kill is not counted twice.
        bot.GetComponent<Character>().ApplyDamage(80);
        Run("key Mouse0", "wait 1", "key Mouse0", "wait 1");
        Assert.Equal(1, Local.GetComponent<PlayerDataSync>().KillCount);
        Run("key Mouse0");
        // Stepping to z 3 puts the shooter in front of its own bullet; the bullet registers a hit
        // yet the shooter keeps 100 HP.
        Place(Local, 0, 3);
        Run("wait 0.2");
        Assert.True(Object.FindObjectsOfType<SC_Bullet>().Single().HasHit);
        Assert.Equal(100, Local.GetComponent<Character>().GetCurrentHp());
        Run("wait 1");
        // An empty magazine must block the next click from firing.
        Local.GetComponent<SC_WeaponManager>().selectedWeapon.bulletsPerMagazine = 0;
        Run("key Mouse0");
        Assert.False(Fired(Local));
    }

    [Fact]
    public void AnOutOfRangeSkinIndexFallsBackToTheFirstSkin()
    {
        // Index 7 is past the available skins, so setup uses index 0.
        Mainmenu.SelectedSkinIndex = 7;
        Host(0);
        Assert.Equal(0, Local.GetComponent<SC_PlayerSetup>().CharacterSkinIndex);
        Assert.Equal("Soldier(Clone)", Local.transform.Find("CharacterBaseLocation").GetChild(0).name);
    }

    [Fact]
    public void BotNamesAreDrawnWithoutRepeatThenUnnamedBot()
    {
        var names = Enumerable.Range(0, 5).Select(i => PlayerData.GetRandomBotName()).ToList();
        // The first four draws may come in any order, so they are sorted before comparing; the
        // fifth comes after the pool is used up.
        Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Delta" }, names.Take(4).OrderBy(n => n));
        Assert.Equal("Unnamed Bot", names[4]);
    }

    [Fact]
    public void TwentyFiveKillsEndTheMatchWithThatPlayerAsWinner()
    {
        GameObject bot = Host()[1];
        bot.GetComponent<PlayerDataSync>().KillCount = 25;
        Run("wait 0.1");
        Assert.Contains("Game Over! Winner: " + bot.GetComponent<PlayerDataSync>().PlayerName + "\n", log.ToString());
        // Reaching 25 kills also stops the server.
        Assert.False(NetworkServer.active);
    }

    [Fact]
    public void EachVoteOnARemotePlayerIsJudgedForBotsAndPeopleWhicheverPanelTheyMovedTo()
    {
        GameObject[] bots = Host();
        bots[0].SetActive(false); // its registry slot goes to the next joiner, so the panels after it shift
        // Tab opens the scoreboard before two more people join.
        Run("key Tab", "join", "join", "wait 0.1");
        Character[] people = GameManager.GetAllPlayers().Where(p => !p.CompareTag("npc") && p.gameObject != Local).ToArray();
        var board = Object.FindObjectsOfType<ScoreBoard>().Single();
        Assert.Equal(Color.blue, board.Panels[board.GetPanelIndex(bots[2].GetComponent<Character>())].GetComponent<Image>().color);
        // Panel names count from 1 while GetPanelIndex counts from 0.
        Run($"click Panel{board.GetPanelIndex(bots[2].GetComponent<Character>()) + 1}/PlayerVote", $"click Panel{board.GetPanelIndex(people[0]) + 1}/PlayerVote");
        // Ending the match is what triggers the logged verdicts.
        Local.GetComponent<PlayerDataSync>().KillCount = 25;
        Run("wait 0.1");
        Assert.Contains(bots[1].GetComponent<Character>() + " est bien un bot, le joueur a fait le bon choix !", log.ToString());
        Assert.Contains(bots[2].GetComponent<Character>() + " n'est pas un bot, le joueur a fait une erreur.", log.ToString());
        Assert.Contains(people[0] + " est bien un joueur, le joueur a fait le bon choix !", log.ToString());
        Assert.Contains(people[1] + " n'est pas un joueur, le joueur a fait une erreur.", log.ToString());
    }

    [Fact]
    public void ADeadBotStaysStillAndSilentUntilItRespawnsThenPatrolsAgain()
    {
        GameObject bot = Host(1)[0];
        Place(bot, 0, 0);
        Place(Local, 0, 5);
        bot.GetComponent<Character>().ApplyDamage(100);
        Run("wait 0.1");
        Vector3 at = bot.transform.position;
        // Four seconds after death the bot has neither moved nor fired.
        Run("wait 4");
        Assert.Equal(at, bot.transform.position);
        Assert.False(Fired(bot));
        // By 5.6 s it has respawned and moves again.
        Run("wait 1.5");
        at = bot.transform.position;
        Run("wait 0.5");
        Assert.NotEqual(at, bot.transform.position);
    }

    [Fact]
    public void ABotWalksAgainAfterAnAttack()
    {
        GameObject bot = Host(1)[0];
        Place(bot, 0, 0);
        Place(Local, 0, 5);
        Run("wait 0.1");
        Assert.True(Fired(bot));
        // Moving the target to (30, 30) takes it out of sight so the bot resumes walking.
        Place(Local, 30, 30);
        Run("wait 0.1");
        Vector3 at = bot.transform.position;
        Run("wait 0.5");
        Assert.NotEqual(at, bot.transform.position);
    }

    [Fact]
    public void ARespawnedBotDoesNotTakeTheHostsMovement()
    {
        GameObject bot = Host(1)[0];
        bot.GetComponent<Character>().ApplyDamage(100);
        Run("wait 5.2");
        Assert.True(bot.transform.Find("Body").gameObject.activeSelf);
        // An active Body shows the bot respawned, and its Player component must stay off.
        Assert.False(bot.GetComponent<Player>().enabled);
    }
}
