/*
 * Drives the game scripts from console input in place of the engine. Main builds and prints the
 * first scene, then sends each non-blank line to Run and prints either Run's error or the new
 * State. Run turns a command into frames through Frames, into a button handler plus a frame
 * through Button, or into direct slider writes and trigger messages through Engine. State reads
 * the current scene's objects through the static fields that Scenes fills on each build.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: starts in "Main menu", runs frames from typed commands and prints the
/// state after each. End of input, or Application.Quit, ends it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Makes float.TryParse of slider values and the 0.00 formats in State use '.' whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        Console.WriteLine(State());
        string _line;
        // Quit is checked before each read, so input after Application.Quit is never consumed; a
        // null line (end of input) also ends the loop.
        while (!Engine.quit && (_line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped because Run indexes _words[0], which an empty split would
            // not have.
            if (_line.Trim() != "")
                Console.WriteLine(Run(_line) ?? State());
        }
    }

    /// <summary>
    /// Registers the two scenes and loads "Main menu".
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Main menu");
        // LoadScene only marks the scene as pending; this frame builds "Main menu" at its end and
        // starts its behaviours, so State can read Scenes.mainMenu right after.
        Engine.Frame();
    }

    /// <summary>
    /// Runs one typed command. Returns null once it has run, or the line saying it is not known.
    /// </summary>
    public static string Run(string _line)
    {
        string[] _words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // With no argument the count is "1", so "wait" runs one frame and "wait 15" runs fifteen.
        string _arg = _words.Length > 1 ? _words[1] : "1";
        bool _known = false;
        switch (_words[0])
        {
            case "wait":
                _known = Frames(_arg);
                break;
            case "click":
                // A key counts as down only if it was not held the frame before, so two clicks in
                // a row give one press unless a frame without Mouse0 (such as "wait") comes
                // between.
                _known = Frames("1", "Mouse0");
                break;
            case "button":
                _known = Button(_arg);
                break;
            case "slider":
                if (Engine.scene == "Game" && Scenes.manager.slider.activeInHierarchy && float.TryParse(_arg, out float _value))
                {
                    Scenes.manager.slider.GetComponent<Slider>().value = _value;
                    _known = true;
                }
                break;
            case "enter":
            case "exit":
                // Needs exactly two names from Scenes.colliders, e.g. "enter p1.antler p2.head";
                // one frame then runs so the handlers' effects show in the printed state.
                if (Engine.scene == "Game" && _words.Length == 3 && Scenes.colliders.TryGetValue(_words[1], out Collider2D _a) && Scenes.colliders.TryGetValue(_words[2], out Collider2D _b))
                {
                    Engine.Trigger(_a, _b, _words[0] == "enter");
                    _known = Frames("1");
                }
                break;
            default:
                // Any other word is a '+'-joined list of exact KeyCode names, e.g. "D+Space 10"
                // holds D and Space for ten frames.
                _known = Frames(_arg, _words[0].Split('+'));
                break;
        }
        return _known ? null : "unknown command or name: " + _line.Trim();
    }

    /// <summary>
    /// N frames with these KeyCode names held.
    /// </summary>
    static bool Frames(string _count, params string[] _keys)
    {
        // Every name is checked before any frame runs, so one bad name runs nothing; an empty key
        // list passes All and gives frames with nothing held.
        if (!int.TryParse(_count, out int _n) || !_keys.All(Enum.GetNames<KeyCode>().Contains))
            return false;
        KeyCode[] _held = _keys.Select(Enum.Parse<KeyCode>).ToArray();
        for (int i = 0; i < _n && !Engine.quit; i++)
            Engine.Frame(_held);
        return true;
    }

    /// <summary>
    /// A click on a shown button: the handler it calls, then one frame with Mouse0 down.
    /// </summary>
    static bool Button(string _name)
    {
        (Action, GameObject) _button = (Engine.scene, _name) switch
        {
            ("Main menu", "credits") => (Scenes.mainMenu.OnClickCredits, Scenes.mainMenu.mainMenuPanel),
            ("Main menu", "voltar") => (Scenes.mainMenu.OnClickVoltar, Scenes.mainMenu.creditsPanel),
            ("Main menu", "quit") => (Scenes.mainMenu.OnClickQuit, Scenes.mainMenu.mainMenuPanel),
            ("Game", "start") => (Scenes.manager.StartRound, Scenes.manager.upgradesPanel),
            ("Game", "leave") => (Scenes.pauseMenu.LeaveGame, Scenes.pauseMenu.pauseMenu),
            _ => (null, null)
        };
        // A button counts as shown only while its panel is active in the hierarchy; an unknown
        // scene and name pair yields a null panel and is reported as unknown.
        if (_button.Item2 == null || !_button.Item2.activeInHierarchy)
            return false;
        _button.Item1();
        return Frames("1", "Mouse0");
    }

    static string State()
    {
        if (Engine.scene == "Main menu")
            return "Main menu: " + (Scenes.mainMenu.creditsPanel.activeSelf ? "credits" : "main menu") + " panel" + (Engine.quit ? ", quit" : "");
        GM _gm = Scenes.gm;
        Manager _manager = Scenes.manager;
        string _state = $"Game: upgrade screen {Shown(_manager.upgradesPanel)}, map {Shown(_manager.map)}, pause {Shown(Scenes.pauseMenu.pauseMenu)}, \"{_gm.roundCount.text}\", \"{_manager.comecar_ronda_text.text}\", timeScale {Time.timeScale}";
        foreach (PlayerScript _p in new[] { _gm.player1, _gm.player2 })
        {
            // Picks player one's health bar and upgrade points, otherwise player two's.
            bool _one = _p == _gm.player1;
            _state += $"\n{_p.gameObject.name}: at {Show(_p.transform.position)} facing {Show(_p.transform.right)}, stamina {_p.stamina:0.0}/{_p.max_stamina}, bar {(_one ? _gm.P1_Health : _gm.P2_Health).value:0.00}, "
                + $"canMove {_p.canMove}, dashing {_p.dashing}, repelling {_p.repelling}, biting {_p.biting}, bitten {_p.bitten}, deaths {_p.numOfDeaths}, "
                + $"points {(_one ? _manager.upgradesScript.p1_points_available : _manager.upgradesScript.p2_points_available)}, antler {_p.antlerLeft.sprite?.name}";
        }
        return _state + $"\ncamera at {Show(Scenes.cameraBehaviour.transform.position)}, size {Scenes.cameraBehaviour._camera.orthographicSize:0.00}";
    }

    static string Shown(GameObject _object) => _object.activeSelf ? "shown" : "hidden";

    /// <summary>
    /// Prints x and y only; z is dropped.
    /// </summary>
    static string Show(Vector3 _v) => $"({_v.x:0.00}, {_v.y:0.00})";
}
