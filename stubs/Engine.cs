// Stand-in for Unity's API, written for this project: the engine's own side (frames, trigger
// messages, scenes), and Time, Input, Debug, Application and SceneManager as the scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side, for the example and tests that play the engine: runs frames, delivers trigger
    /// messages and builds scenes by name.
    /// </summary>
    public static class Engine
    {
        public static string scene;
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static int frame;
        static double time;

        public static void Register(string _scene, Action _builder)
        {
            builders[_scene] = _builder;
        }

        /// <summary>
        /// One frame of 0.02 s × timeScale with these keys held, in Unity's order: Start, FixedUpdate
        /// and the physics step, Update, the coroutines, LateUpdate, then a pending scene load, whose
        /// behaviours are started at once so that no command reaches them unstarted.
        /// </summary>
        public static void Frame(params KeyCode[] _held)
        {
            Input.Hold(_held);
            frame++;
            Time.deltaTime = 0.02f * Time.timeScale;
            time += Time.deltaTime;
            StartNew();
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                foreach (Rigidbody2D _body in objects.Where(_o => _o.activeInHierarchy).SelectMany(_o => _o.components).OfType<Rigidbody2D>())
                {
                    if (_body.free)
                        _body.transform.position += (Vector3)(_body.velocity * Time.deltaTime);
                }
            }
            Broadcast("Update");
            // A little slack, so that a wait of 0.3 s ends after 15 frames of 0.02 s despite rounding.
            foreach (Coroutine _coroutine in coroutines.ToArray())
            {
                if (!_coroutine.done && _coroutine.frame < frame && time + 1e-4 >= _coroutine.resumeAt)
                    Step(_coroutine);
            }
            coroutines.RemoveAll(_c => _c.done);
            Broadcast("LateUpdate");
            if (pendingScene != null)
            {
                objects.Clear();
                coroutines.Clear();
                scene = pendingScene;
                pendingScene = null;
                builders[scene]();
                StartNew();
            }
        }

        /// <summary>
        /// The physics engine's trigger message between two colliders, sent to the behaviours on each
        /// one's object with the other as argument, while both are enabled and active.
        /// </summary>
        public static void Trigger(Collider2D _a, Collider2D _b, bool _enter)
        {
            if (!_a.enabled || !_b.enabled || !_a.gameObject.activeInHierarchy || !_b.gameObject.activeInHierarchy)
                return;
            string _message = _enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            foreach (MonoBehaviour _behaviour in _a.gameObject.components.OfType<MonoBehaviour>().Where(Live).ToArray())
                Send(_behaviour, _message, _b);
            foreach (MonoBehaviour _behaviour in _b.gameObject.components.OfType<MonoBehaviour>().Where(Live).ToArray())
                Send(_behaviour, _message, _a);
        }

        /// <summary>
        /// Resumes a coroutine up to its next yield and notes when it may go on.
        /// </summary>
        internal static void Step(Coroutine _coroutine)
        {
            _coroutine.frame = frame;
            if (!_coroutine.routine.MoveNext())
                _coroutine.done = true;
            else
                _coroutine.resumeAt = _coroutine.routine.Current is WaitForSeconds _wait ? time + _wait.seconds : 0;
        }

        static void StartNew()
        {
            foreach (MonoBehaviour _behaviour in Behaviours().Where(_b => !_b.started))
            {
                _behaviour.started = true;
                Send(_behaviour, "Start");
            }
        }

        static bool Live(MonoBehaviour _behaviour) => _behaviour.enabled && _behaviour.gameObject.activeInHierarchy;

        static MonoBehaviour[] Behaviours() => objects.SelectMany(_o => _o.components).OfType<MonoBehaviour>().Where(Live).ToArray();

        static void Broadcast(string _message)
        {
            foreach (MonoBehaviour _behaviour in Behaviours())
            {
                if (_behaviour.started && Live(_behaviour))
                    Send(_behaviour, _message);
            }
        }

        static void Send(MonoBehaviour _behaviour, string _message, params object[] _args)
        {
            MethodInfo _method = _behaviour.GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            _method?.Invoke(_behaviour, BindingFlags.DoNotWrapExceptions, null, _args, null);
        }
    }

    public enum KeyCode
    {
        W, A, S, D, UpArrow, LeftArrow, DownArrow, RightArrow, LeftShift, Space, U, P, Escape, Mouse0
    }

    /// <summary>
    /// Keys held in this frame and the last; axes come from ProjectSettings/InputManager.asset.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>();
        static Dictionary<string, KeyCode[]> axes;

        internal static void Hold(KeyCode[] _keys)
        {
            last = held;
            held = new HashSet<KeyCode>(_keys);
        }

        public static bool anyKeyDown => held.Any(_key => !last.Contains(_key));

        public static bool GetKey(KeyCode _key) => held.Contains(_key);

        public static bool GetKeyDown(KeyCode _key) => held.Contains(_key) && !last.Contains(_key);

        public static bool GetKeyDown(string _name) => GetKeyDown(Key(_name));

        public static bool GetMouseButtonDown(int _button) => _button == 0 && GetKeyDown(KeyCode.Mouse0);

        /// <summary>
        /// −1, 0 or 1 from the axis' negative and positive buttons.
        /// </summary>
        public static float GetAxis(string _name)
        {
            axes ??= ReadAxes();
            return (GetKey(axes[_name][1]) ? 1 : 0) - (GetKey(axes[_name][0]) ? 1 : 0);
        }

        /// <summary>
        /// Unity's key name ("a", "escape", "left") as a KeyCode.
        /// </summary>
        static KeyCode Key(string _name)
        {
            return Enum.TryParse(_name, true, out KeyCode _key) ? _key : Enum.Parse<KeyCode>(_name + "Arrow", true);
        }

        static Dictionary<string, KeyCode[]> ReadAxes()
        {
            Dictionary<string, KeyCode[]> _axes = new Dictionary<string, KeyCode[]>();
            string _axis = null;
            string _negative = null;
            foreach (string _line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.asset")))
            {
                string[] _field = _line.Split(':');
                string _value = _field.Length > 1 ? _field[1].Trim() : null;
                switch (_field[0].Trim(' ', '-'))
                {
                    case "m_Name":
                        _axis = _value;
                        break;
                    case "negativeButton":
                        _negative = _value;
                        break;
                    case "positiveButton":
                        _axes[_axis] = new[] { Key(_negative), Key(_value) };
                        break;
                }
            }
            return _axes;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object _message) => Console.WriteLine(_message);

        public static void DrawLine(Vector3 _start, Vector3 _end, Color _color)
        {
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of this frame every object is dropped and the named scene is built anew.
        /// </summary>
        public static void LoadScene(string _scene) => Engine.pendingScene = _scene;
    }
}
