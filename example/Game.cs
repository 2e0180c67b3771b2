// The host: it plays the engine's part for the scripts in src/, and no more. It builds the assets and the
// scenes that they expect (missing art is a blank placeholder), loads S_MainMenu first and turns each
// command typed on standard input into the player's input, frame by frame, through the stand-ins in stubs/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Object = UnityEngine.Object;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Setup makes the shared prefabs once and gives SceneManager one builder per scene name, so each
// load rebuilds its scene from scratch. Run splits each line into a command word and an argument.
// It then sets input, text or dropdown values, or clicks a button found by the end of its
// hierarchy path, and steps frames where game code must react. The loop stops at the end of
// standard input or once Application.Quit has been called.
Game.Setup();
Game.Run("load S_MainMenu");
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    Game.Run(line);
}

public static class Game
{
    /// <summary>
    /// Built once by Setup and shared by all scene builders; skins being non-null marks that Setup
    /// has already run.
    /// </summary>
    static CharacterSkinData skins;
    static GameObject bulletPrefab, playerPrefab;

    // The assets come before the first scene: no scene holds them and they get no messages.
    public static void Setup()
    {
        if (skins != null) return;
        skins = ScriptableObject.CreateInstance<CharacterSkinData>();
        skins.Skin = new[] { Skin("Soldier"), Skin("Scout"), Skin("Heavy") };
        skins.DefaultSkin = skins.Skin[0];
        // The index comes from the project's layer list, so Show can print it back by name; a name
        // not in that list gives -1.
        bulletPrefab = new GameObject("Bullet") { layer = LayerMask.NameToLayer("Bullet") };
        // When SC_Bullet hits, it switches off GetComponent<Collider>(), which is this sphere, the
        // prefab's only collider.
        bulletPrefab.AddComponent<SphereCollider>().radius = 0.05f;
        bulletPrefab.AddComponent<SC_hited>().Bullet = bulletPrefab.AddComponent<SC_Bullet>();
        Child(bulletPrefab, "ImpactSphere");
        // Built with no waypoints, so it gets the player's Menu; Map1 hands it to the
        // NetworkManager, and both StartHost and the join command instantiate it.
        playerPrefab = Character("Player", null);
        // Each key must match the name given to LoadScene exactly, since an unknown name only logs
        // an error.
        SceneManager.builders["S_MainMenu"] = MainMenuScene;
        SceneManager.builders["SelectionSkinCharacter"] = SelectionScene;
        SceneManager.builders["Map1"] = Map1Scene;
        SceneManager.builders["Dropdown Sample"] = DropdownScene;
    }

    // A skin is a placeholder whose small collider stands in for its mesh, so that the screen shows it.
    static GameObject Skin(string name)
    {
        var skin = new GameObject(name);
        skin.AddComponent<SphereCollider>().radius = 0.3f;
        return skin;
    }

    /// <summary>
    /// A null parent leaves the object at the scene root. Otherwise (x, y, z) is relative to the
    /// parent: (0, 3, -4) puts the death camera 3 above and 4 behind its character.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent?.transform, false);
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
        Child(parent, name, x, y, z).AddComponent<T>();

    /// <summary>
    /// The Image gives the button a Graphic, so Show lists it; a null onClick registers no
    /// listener.
    /// </summary>
    static Button Button(GameObject parent, string name, UnityAction onClick)
    {
        var button = Add<Button>(parent, name);
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // What the scene sets in a private [SerializeField].
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // The character, built one way for the player prefab (no waypoints) and for the bots.
    static GameObject Character(string name, Transform[] waypoints)
    {
        // In Map1 the NetworkIdentity makes the scene load leave each bot inactive until StartHost
        // spawns it.
        var root = new GameObject(name);
        root.AddComponent<NetworkIdentity>();
        var character = root.AddComponent<Character>();
        var player = root.AddComponent<Player>();
        var setup = root.AddComponent<SC_PlayerSetup>();
        root.AddComponent<PlayerDataSync>();
        var death = root.AddComponent<SC_DeathPlayerManager>();
        var weapons = root.AddComponent<SC_WeaponManager>();
        root.AddComponent<Rigidbody>();
        root.AddComponent<SphereCollider>();
        root.AddComponent<SC_LayerApplicant>();
        root.AddComponent<SC_TagApplicant>();
        death.CharacterPrefab = Child(root, "Body");
        death.CharacterPrefab.AddComponent<SC_RespawnPlayer>().DeathCamera = Add<Camera>(root, "DeathCamera", 0, 3, -4);
        setup.CharacterBaseLocation = Child(root, "CharacterBaseLocation");
        setup.characterSkinData = skins;
        var head = Child(root, "Camera");
        var camera = head.AddComponent<Camera>();
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(ScriptableObject.CreateInstance<Vignette>());
        head.AddComponent<PostProcessVolume>().sharedProfile = profile;
        head.AddComponent<SC_TakeDmg>().character = character;
        player.PlayerCamera = head.transform;
        // Rifle: 25 damage, 30 rounds; Pistol: 10 damage, 12 rounds. Because they hang under the
        // head, bullets start at the head's position and facing, and the shooter SC_Weapon
        // records, transform.root, is this character.
        weapons.primaryWeapon = Weapon(head, "Rifle", 25, 30);
        weapons.secondaryWeapon = Weapon(head, "Pistol", 10, 12);
        var localOnly = new List<Behaviour> { player, camera };
        // Null waypoints selects the player build. Any array builds a bot tagged npc, whose
        // AIController gets the waypoints and head camera.
        if (waypoints == null)
        {
            var menu = root.AddComponent<Menu>();
            menu.Player = root;
            localOnly.Add(menu);
        }
        else
        {
            root.tag = "npc";
            var ai = root.AddComponent<AIController>();
            ai.waypoints = waypoints;
            ai.playercamera = camera;
            root.AddComponent<NavMeshAgent>();
        }
        Set(setup, "componentsToDisable", localOnly.ToArray());
        return root;
    }

    static SC_Weapon Weapon(GameObject head, string name, float damage, int magazine)
    {
        var weapon = Add<SC_Weapon>(head, name);
        weapon.weaponDamage = damage;
        weapon.bulletsPerMagazineDefault = magazine;
        weapon.weaponIcon = new Sprite { name = name + "Icon" };
        weapon.bulletPrefab = bulletPrefab;
        weapon.gameObject.AddComponent<SC_WeaponRecoil>().weapon = weapon;
        return weapon;
    }

    static void MainMenuScene()
    {
        var canvas = new GameObject("Canvas");
        var menu = canvas.AddComponent<Mainmenu>();
        menu.PlayerNameText = Add<Text>(canvas, "PlayerName");
        menu.StarterSkin = skins.GetDefaultSkin();
        menu.Skinpos = new GameObject("Skinpos");
        menu.Skinpos.AddComponent<SC_RotationScene>();
        var spawn = menu.Skinpos.AddComponent<SC_Spawn>();
        spawn.Player = menu.Skinpos;
        spawn.SpawnPoint = new[] { Child(null, "SpawnPoint1", -1, 0, 5), Child(null, "SpawnPoint2", 1, 0, 5) };
        Button(canvas, "Play", menu.Play);
        Button(canvas, "Custom", menu.Custom);
        Button(canvas, "Quit", menu.Quit);
        var cameras = new GameObject("Cameras").AddComponent<CameraSwitch>();
        cameras.cameras = new[] { Add<Camera>(cameras.gameObject, "Camera1", 0, 1, 0), Add<Camera>(cameras.gameObject, "Camera2", 3, 1, 2), Add<Camera>(cameras.gameObject, "Camera3", -3, 1, 2) };
        // Only Camera1 is tagged, so Camera.main is Camera1 while it is enabled and null
        // otherwise.
        cameras.cameras[0].gameObject.tag = "MainCamera";
    }

    static void SelectionScene()
    {
        var canvas = new GameObject("Canvas");
        var menu = canvas.AddComponent<Selection_Character_menu>();
        menu.buttonNextCharacter = Button(canvas, "Next", null);
        menu.buttonConfirmSelection = Button(canvas, "Confirm", null);
        menu.Title = Add<Text>(canvas, "Title");
        menu.SkinNbText = Add<Text>(canvas, "SkinNb");
        // The text sits on a child named Text, so "type NameField/Text Ace" fills it.
        menu.PlayerNameWrite = Add<Text>(Child(canvas, "NameField"), "Text");
        menu.CSkin = skins;
        menu.characterDisplayLocation = Child(null, "CharacterDisplay", 0, 0, 5).transform;
        Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
    }

    static void Map1Scene()
    {
        // The floor is 40×1×40 and centred at y -1.5, so its top is at y -1. Each wall is 4 high
        // and centred at y 1, so it spans y -1 to 3. The walls at ±20 enclose the floor's square.
        foreach (var (name, x, z, width, depth) in new[] { ("Floor", 0, 0, 40, 40), ("WallNorth", 0, 20, 40, 1), ("WallSouth", 0, -20, 40, 1), ("WallEast", 20, 0, 1, 40), ("WallWest", -20, 0, 1, 40) })
        {
            var box = Add<BoxCollider>(null, name, x, name == "Floor" ? -1.5f : 1, z);
            box.size = new Vector3(width, name == "Floor" ? 1 : 4, depth);
            box.gameObject.tag = "Map";
        }
        Add<Camera>(null, "Main Camera", 0, 10, -15).gameObject.tag = "MainCamera";
        var manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        manager.playerPrefab = playerPrefab;
        var canvas = new GameObject("Canvas");
        Button(canvas, "Host", manager.StartHost); // as Mirror's HUD does
        // Corners of a 16-unit square: i = 0 gives (-8, 0, -8), 1 gives (8, 0, -8), 2 gives (-8,
        // 0, 8) and 3 gives (8, 0, 8).
        for (int i = 0; i < 4; i++)
        {
            Add<NetworkStartPosition>(null, "StartPosition" + (i + 1), i % 2 == 0 ? -8 : 8, 0, i < 2 ? -8 : 8);
        }
        var waypoints = new[] { Child(null, "Waypoint1", -5, 0, -5).transform, Child(null, "Waypoint2", 5, 0, -5).transform, Child(null, "Waypoint3", 5, 0, 5).transform, Child(null, "Waypoint4", -5, 0, 5).transform };
        for (int i = 1; i <= 3; i++)
        {
            Character("Bot" + i, waypoints);
        }

        var hud = new GameObject("HUD").AddComponent<SC_UiManager>();
        var ui = Child(hud.gameObject, "UI");
        // While inactive, the UI, its SC_Ui and its SC_Crosshair get no engine messages.
        ui.SetActive(false);
        var texts = ui.AddComponent<SC_Ui>();
        // Each public SC_Ui field typed exactly TMP_Text or Image gets a new component on a child
        // named after the field; fields of other types stay unset.
        foreach (FieldInfo f in typeof(SC_Ui).GetFields())
        {
            if (f.FieldType == typeof(TMP_Text)) f.SetValue(texts, Add<TextMeshProUGUI>(ui, f.Name));
            if (f.FieldType == typeof(Image)) f.SetValue(texts, Add<Image>(ui, f.Name));
        }
        ui.AddComponent<SC_Crosshair>();

        var board = new GameObject("ScoreBoard").AddComponent<ScoreBoard>();
        board.PanelParent = Child(board.gameObject, "PanelParent");
        for (int i = 1; i <= 12; i++)
        {
            var panel = Child(board.PanelParent, "Panel" + i);
            panel.AddComponent<Image>();
            foreach (string text in new[] { "NomPlayer", "Kill", "Death" }) Add<TextMeshProUGUI>(panel, text);
            Add<TextMeshProUGUI>(Button(panel, "PlayerVote", null).gameObject, "Text");
        }
        // This object stays inactive after the load until StartHost spawns it, though SC_Ui and
        // VoteData already point to it.
        var end = new GameObject("GameEndManager");
        end.AddComponent<NetworkIdentity>();
        texts.GameEndManager = end.AddComponent<GameEndManager>();
        texts.GameEndManager.VoteData = board;
    }

    static void DropdownScene()
    {
        var canvas = new GameObject("Canvas");
        var sample = canvas.AddComponent<DropdownSample>();
        Set(sample, "text", Add<TextMeshProUGUI>(canvas, "Text"));
        Set(sample, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>(canvas, "Dropdown"));
        var withPlaceholder = Add<TMP_Dropdown>(canvas, "DropdownWithPlaceholder");
        withPlaceholder.value = -1;
        Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        Button(canvas, "Button", sample.OnButtonClick);
    }

    // One command a line; a line it can't read is said and skipped.
    public static void Run(string line)
    {
        // A trimmed line splits at its first space: "hold Horizontal 1" gives command "hold" and
        // rest "Horizontal 1"; with no space, rest stays empty.
        string command = line.Trim(), rest = "";
        int space = command.IndexOf(' ');
        if (space > 0)
        {
            rest = command[(space + 1)..].Trim();
            command = command[..space];
        }
        // type splits rest at its first space, hold and pick at its last: in "Horizontal 1", last
        // is 10. With no space both are -1, so the slice throws ArgumentOutOfRangeException and
        // the line counts as unreadable.
        int first = rest.IndexOf(' '), last = rest.LastIndexOf(' ');
        try
        {
            switch (command)
            {
                case "": break;
                // LoadScene only queues the scene. The first Step ends by building and waking it,
                // and the second gives it its first Start and Update.
                case "load": SceneManager.LoadScene(rest); Engine.Step(); Engine.Step(); break;
                case "wait":
                    // Seconds round to whole frames: "wait 0.5" at 1/60 s steps 30 frames. It
                    // stops early once Quit has been called.
                    for (int i = (int)Math.Round(float.Parse(rest) / Time.deltaTime); i > 0 && !Application.quitRequested; i--) Engine.Step();
                    break;
                // The key is down only during the one frame stepped here, because Step clears
                // pressed keys at its end; an unknown name throws ArgumentException.
                case "key": Input.Press(Enum.Parse<KeyCode>(rest)); Engine.Step(); break;
                // No frame is stepped; the axis keeps this value until another hold, e.g. "hold
                // Vertical 0".
                case "hold": Input.Hold(rest[..last], float.Parse(rest[(last + 1)..])); break;
                case "click": Click(rest); break;
                // Everything after the first space becomes the text, spaces included. A path that
                // finds nothing throws NullReferenceException and is reported.
                case "type": Find<Text>(rest[..first]).text = rest[(first + 1)..]; break;
                case "pick": Find<TMP_Dropdown>(rest[..last]).value = int.Parse(rest[(last + 1)..]); break;
                // With no active server the guard fails and the line falls to default, so join
                // before Host is unreadable. The extra player is spawned but never becomes
                // NetworkClient.localPlayer.
                case "join" when NetworkServer.active: NetworkServer.Spawn(Object.Instantiate(NetworkManager.singleton.playerPrefab)); break;
                case "screen": Show(); break;
                default: throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException or ArgumentException or NullReferenceException)
        {
            Console.WriteLine("Can't read: " + line);
        }
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // The active T whose path in the scene ends with the given one.
    static T Find<T>(string path) where T : Component =>
        Object.FindObjectsOfType<T>().FirstOrDefault(c => ("/" + Path(c.transform)).EndsWith("/" + path));

    static void Click(string path)
    {
        Button button = Find<Button>(path);
        if (button == null || !button.enabled || !button.interactable)
        {
            Console.WriteLine("No button to click at " + path);
            return;
        }
        button.onClick.Invoke();
        // This frame lets the listeners' effects reach Update; a LoadScene called by a listener is
        // carried out at its end.
        Engine.Step();
        // A click that loaded another scene runs its first frame too.
        if (button == null) Engine.Step();
    }

    // What a player would see.
    static void Show()
    {
        // The vignette part appears only for a camera with a volume whose vignette is enabled: an
        // intensity of 0.35 prints " vignette 0.35".
        foreach (Camera c in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
        {
            Vignette vignette = null;
            c.GetComponent<PostProcessVolume>()?.profile.TryGetSettings(out vignette);
            Console.WriteLine("camera " + Path(c.transform) + " facing " + c.transform.eulerAngles + (vignette != null && vignette.enabled.value ? " vignette " + vignette.intensity.value.ToString("F2") : ""));
        }
        Console.WriteLine("cursor " + Cursor.lockState + (Cursor.visible ? " visible" : " hidden"));
        foreach (Graphic g in Object.FindObjectsOfType<Graphic>().Where(g => g.enabled))
        {
            // An Image prints its sprite's name or "no sprite". Any other Graphic prints its text
            // in quotes, with line breaks written as \n, so each graphic takes one output line.
            string what = g is Image image ? "image " + Path(g.transform) + " " + (image.sprite ? image.sprite.name : "no sprite")
                : "text " + Path(g.transform) + " \"" + (g is Text text ? text.text : ((TMP_Text)g).text)?.Replace("\n", "\\n") + "\"";
            Console.WriteLine(what + " " + g.color);
        }
        // drawn is cleared just before each frame's OnGUI, so this is what the last stepped frame
        // drew.
        foreach (var (color, position) in GUI.drawn) Console.WriteLine("gui " + position + " " + color);
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
            Console.WriteLine("object " + Path(c.transform) + " layer " + LayerMask.LayerToName(c.gameObject.layer) + " at " + c.transform.position + " facing " + c.transform.eulerAngles
                + " holding [" + string.Join(", ", c.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)) + "]");
    }
}
