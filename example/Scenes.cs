/*
 * Builds each scene out of fresh GameObjects when the engine asks: Register hands Engine one
 * builder per scene name, and Engine runs it after dropping every object of the old scene. Each
 * build overwrites the static fields that Program reads, wiring the scripts' references the way
 * inspector fields would. BuildPlayer assembles a player from child parts through Part and Place
 * and records its colliders by name. The collider keys are fixed, so building Game again replaces
 * every entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes the scripts load out of GameObjects, wired as the scenes' inspector fields
/// would be, and keeps the objects that the commands and the printed state reach. Sprites are blank
/// placeholders named after their fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These keep the last build's objects; after a scene change the other scene's fields still
    /// refer to objects the engine has dropped.
    /// </summary>
    public static MainMenu mainMenu;
    public static GM gm;
    public static Manager manager;
    public static PauseMenu pauseMenu;
    public static CameraBehaviour cameraBehaviour;
    /// <summary>
    /// Keys are "map" and "p1." or "p2." followed by body, head or antler, the names the enter and
    /// exit commands take.
    /// </summary>
    public static readonly Dictionary<string, Collider2D> colliders = new Dictionary<string, Collider2D>();

    public static void Register()
    {
        Engine.Register("Main menu", BuildMainMenu);
        Engine.Register("Game", BuildGame);
    }

    static void BuildMainMenu()
    {
        mainMenu = new GameObject("MainMenu").AddComponent<MainMenu>();
        mainMenu.mainMenuPanel = new GameObject("mainMenuPanel");
        // The credits panel starts hidden, so State reports the main menu panel first.
        mainMenu.creditsPanel = Hidden("creditsPanel");
    }

    static void BuildGame()
    {
        gm = new GameObject("GM").AddComponent<GM>();
        gm.numOfRounds = 3;
        gm.roundCount = new GameObject("roundCount").AddComponent<TextMeshProUGUI>();
        gm.coyoteEffect = 0.15f;
        gm.impulseForce = 4;
        gm.P1_Spawn = Place(new GameObject("P1_Spawn"), null, -3);
        gm.P2_Spawn = Place(new GameObject("P2_Spawn"), null, 3);
        gm.P1_Health = new GameObject("P1_Health").AddComponent<Slider>();
        gm.P2_Health = new GameObject("P2_Health").AddComponent<Slider>();
        // Both health bars start full at 1.
        gm.P1_Health.value = gm.P2_Health.value = 1;
        gm.P1_Shakedown = Hidden("P1_Shakedown").AddComponent<Animator>();
        gm.P2_Shakedown = Hidden("P2_Shakedown").AddComponent<Animator>();

        manager = new GameObject("Manager").AddComponent<Manager>();
        // Manager must exist before the players, since BuildPlayer stores it on each player; built
        // later, the players would hold the previous build's Manager or null.
        gm.player1 = BuildPlayer("p1", PlayerScript.playerNum.Player_One, new Color(0.9f, 0.3f, 0.2f), 0, 0, 0);
        // Player two's strength, agility and endurance are 3, 2 and 1, against 0 for player one.
        gm.player2 = BuildPlayer("p2", PlayerScript.playerNum.Player_Two, new Color(0.2f, 0.5f, 0.9f), 3, 2, 1);

        // The map starts hidden, and Engine.Trigger skips inactive objects, so entering the map
        // trigger does nothing until something shows the map.
        manager.map = Hidden("map");
        colliders["map"] = manager.map.AddComponent<Collider2D>();
        colliders["map"].isTrigger = true;
        manager.map.AddComponent<MapBehaviour>()._GM = gm;

        GameObject _camera = new GameObject("Main Camera");
        // The camera sits at z −10; State prints only its x and y.
        _camera.transform.position = new Vector3(0, 0, -10);
        cameraBehaviour = _camera.AddComponent<CameraBehaviour>();
        cameraBehaviour._GM = gm;
        cameraBehaviour._camera = _camera.AddComponent<Camera>();
        cameraBehaviour.minZoom = 5;
        cameraBehaviour.maxZoom = 8;

        manager.upgradesPanel = new GameObject("upgradesPanel");
        manager.upgradesScript = manager.upgradesPanel.AddComponent<Upgrades>();
        manager.slider = new GameObject("slider");
        manager.slider.AddComponent<Slider>().value = 3;
        manager.comecar_ronda_text = new GameObject("comecar_ronda_text").AddComponent<TextMeshProUGUI>();
        manager.p1 = gm.player1.gameObject;
        manager.p2 = gm.player2.gameObject;

        pauseMenu = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        pauseMenu.pauseMenu = Hidden("pauseMenu");
    }

    /// <summary>
    /// A player facing left at angle 0: body, head, antlers with their trigger, legs, wings and a
    /// grab point in front of the head.
    /// </summary>
    static PlayerScript BuildPlayer(string _key, PlayerScript.playerNum _num, Color _color, int _strength, int _agility, int _endurance)
    {
        GameObject _root = new GameObject(_key);
        PlayerScript _player = _root.AddComponent<PlayerScript>();
        _root.AddComponent<Rigidbody2D>();
        _root.AddComponent<Animator>();
        _player.PlayerNum = _num;
        _player._color = _color;
        _player.strength = _strength;
        _player.agility = _agility;
        _player.endurance = _endurance;
        _player.speed = 2;
        _player.dash = 10;
        _player._GM = gm;
        _player.manager = manager;
        foreach (string _part in new[] { "body", "head", "antler", "bottomLeg", "midLeg", "topLeg" })
        {
            // Sets public fields such as body0 … body3 by name; a part name without all four
            // fields makes GetField return null and SetValue throw. Each sprite is named after its
            // field, which is what State prints for the antler.
            for (int i = 0; i < 4; i++)
                typeof(PlayerScript).GetField(_part + i).SetValue(_player, new Sprite { name = _part + i });
        }

        // Local x offsets put the head (−0.35), antlers (−0.45) and grab point (−0.7) on the
        // negative side, in front of a player that faces left.
        _player.body = Part(_root, "Body", 0);
        colliders[_key + ".body"] = _player.body.gameObject.AddComponent<Collider2D>();
        _player.body.gameObject.tag = "Body";
        _player.head = Part(_root, "Head", -0.35f);
        colliders[_key + ".head"] = _player.head.gameObject.AddComponent<Collider2D>();
        // The body collider is solid, while head and antler colliders are triggers.
        colliders[_key + ".head"].isTrigger = true;
        _player.head.gameObject.tag = "Head";

        GameObject _antlers = Place(new GameObject("Antlers"), _root.transform, -0.45f).gameObject;
        _player.antlerCollider = _antlers.AddComponent<CapsuleCollider2D>();
        _player.antlerCollider.isTrigger = true;
        _antlers.AddComponent<AntlerDetection>()._player = _player;
        colliders[_key + ".antler"] = _player.antlerCollider;
        // The antler sprites hang under the Antlers object, so they move and hide with its
        // trigger.
        _player.antlerLeft = Part(_antlers, "antlerLeft", 0);
        _player.antlerRight = Part(_antlers, "antlerRight", 0);

        _player.bottomLegs = new[] { Part(_root, "bottomLegLeft", 0.1f), Part(_root, "bottomLegRight", 0.1f) };
        _player.midLegs = new[] { Part(_root, "midLegLeft", 0), Part(_root, "midLegRight", 0) };
        _player.topLegs = new[] { Part(_root, "topLegLeft", -0.1f), Part(_root, "topLegRight", -0.1f) };
        _player.wingLeft = Part(_root, "wingLeft", 0.1f);
        _player.wingRight = Part(_root, "wingRight", 0.1f);
        _player.grabPoint = Place(new GameObject("GrabPoint"), _root.transform, -0.7f);
        return _player;
    }

    static SpriteRenderer Part(GameObject _parent, string _name, float _x)
    {
        return Place(new GameObject(_name), _parent.transform, _x).gameObject.AddComponent<SpriteRenderer>();
    }

    static Transform Place(GameObject _object, Transform _parent, float _x)
    {
        // The parent is set first so that the following localPosition is an offset from it; with a
        // null parent it is a world position.
        _object.transform.parent = _parent;
        _object.transform.localPosition = new Vector3(_x, 0, 0);
        return _object.transform;
    }

    static GameObject Hidden(string _name)
    {
        GameObject _object = new GameObject(_name);
        // Behaviours added to a hidden object are not started or updated by Engine until the
        // object is shown.
        _object.SetActive(false);
        return _object;
    }
}
