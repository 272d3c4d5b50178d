// The example's engine side: sets the engine up from the options, registers the scene builders and
// applies the typed commands between frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Fusion;
using IngameDebugConsole;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class Game
    {
        public const float FrameTime = 1f / 60f;

        private readonly Dictionary<GameObject, PointerEventData> _pressed = new Dictionary<GameObject, PointerEventData>();
        private readonly List<(PlayerRef player, string token)> _joining = new List<(PlayerRef, string)>();

        public Game(Options options)
        {
            Options = options;
            Application.isBatchMode = options.BatchMode;
            Time.fixedDeltaTime = FrameTime;
            if (options.DataPath != null)
            {
                PlayerPrefs.DataPath = options.DataPath;
            }

            Scenes.Register(options);
            Engine.Start();
            SceneManager.LoadScene(options.Scene);
        }

        public Options Options { get; }

        /// <summary>
        /// The lines printed by show, pos and the like, also written to the console.
        /// </summary>
        public List<string> Output { get; } = new List<string>();

        public void Frame()
        {
            Engine.Frame(FrameTime);
            DeliverTokens();
        }

        /// <summary>
        /// Applies one typed command; returns the seconds to wait before the next one.
        /// </summary>
        public float Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return 0;
            }

            string Rest(int from) => string.Join(' ', words.Skip(from));
            switch (words[0])
            {
                case "wait":
                    return float.Parse(words[1], CultureInfo.InvariantCulture);
                case "click":
                    Click(Find(words[1], TakesPointer));
                    break;
                case "press":
                    Press(Find(words[1]));
                    break;
                case "release":
                    Release(Find(words[1]));
                    break;
                case "drag":
                    Drag(Find(words[1]), new Vector2(Number(words[2]), Number(words[3])));
                    break;
                case "type":
                    Find(words[1]).GetComponent<TMP_InputField>().text = Rest(2);
                    break;
                case "pick":
                    Find(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                    break;
                case "key":
                    Input.SetKey(Enum.Parse<KeyCode>(words[1], true), words[2] == "down");
                    break;
                case "mouse":
                    Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                    break;
                case "show":
                    Show();
                    break;
                case "pos":
                    Print($"{words[1]}: {Find(words[1]).transform.position}");
                    break;
                case "console":
                    DebugLogConsole.ExecuteCommand(Rest(1));
                    break;
                case "menu":
                    Menu(Find(words[1]), Rest(2));
                    break;
                case "join":
                    _joining.Add((Runner.AddPeer(), words[1]));
                    break;
                case "leave":
                    Runner.RemovePeer(Runner.ActivePlayers.First(p => p.PlayerId == int.Parse(words[1])));
                    break;
                case "shutdown":
                    Runner.Shutdown(true, words.Length > 1 ? Enum.Parse<ShutdownReason>(words[1]) : ShutdownReason.Ok);
                    break;
                case "focus":
                    Engine.Send("OnApplicationFocus", words[1] == "on");
                    break;
                case "pause":
                    Engine.Send("OnApplicationPause", words[1] == "on");
                    break;
                default:
                    Print($"Unknown command: {line}");
                    break;
            }

            return 0;
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        private static NetworkRunner Runner => UnityEngine.Object.FindObjectOfType<NetworkRunner>() ?? throw new InvalidOperationException("No session is running.");

        private void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// An object's path, or the end of it; the first active match.
        /// </summary>
        public static GameObject Find(string name, Func<GameObject, bool> accepts = null)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && (Path(go) == name || Path(go).EndsWith("/" + name)) && (accepts == null || accepts(go)))
                ?? throw new ArgumentException($"No active object {name}");
        }

        /// <summary>
        /// A pointer reaches only what takes raycasts: a text with raycastTarget off lets the click through.
        /// </summary>
        private static bool TakesPointer(GameObject go) => go.GetComponent<TMP_Text>()?.raycastTarget ?? true;

        public static string Path(GameObject go)
        {
            return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }

        private static void Click(GameObject target)
        {
            var data = new PointerEventData { position = target.transform.position };
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(data);
            }
        }

        private void Press(GameObject target)
        {
            var data = new PointerEventData { position = target.transform.position, pressPosition = target.transform.position };
            _pressed[target] = data;
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
        }

        private void Drag(GameObject target, Vector2 offset)
        {
            PointerEventData data = _pressed[target];
            data.position = data.pressPosition + offset;
            foreach (IDragHandler handler in target.GetComponents<IDragHandler>())
            {
                handler.OnDrag(data);
            }
        }

        private void Release(GameObject target)
        {
            PointerEventData data = _pressed.GetValueOrDefault(target) ?? new PointerEventData { position = target.transform.position };
            _pressed.Remove(target);
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
        }

        /// <summary>
        /// Each active text under an enabled canvas, with its path.
        /// </summary>
        private void Show()
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                var text = go.GetComponent<TMP_Text>();
                Canvas canvas = go.GetComponentInParent<Canvas>();
                if (text != null && go.activeInHierarchy && text.enabled && canvas != null && canvas.enabled && !string.IsNullOrEmpty(text.text))
                {
                    Print($"{Path(go)}: {text.text}");
                }
            }
        }

        private static void Menu(GameObject target, string item)
        {
            foreach (Component component in target.GetComponents<Component>())
            {
                MethodInfo method = component.GetType()
                    .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item);
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }

            throw new ArgumentException($"No context menu item {item} on {target.name}");
        }

        /// <summary>
        /// Plays the network for a joined peer: once the session has spawned its token object, the peer's
        /// client sends its login token.
        /// </summary>
        private void DeliverTokens()
        {
            foreach (var joining in _joining.ToList())
            {
                PlayerData.PlayerFusionInitToken token = UnityEngine.Object.FindObjectsOfType<PlayerData.PlayerFusionInitToken>()
                    .FirstOrDefault(t => t.Object != null && t.Object.InputAuthority == joining.player);
                if (token != null)
                {
                    _joining.Remove(joining);
                    NetworkRunner.InvokeRpc(token, "RPC_SetToken", (NetworkString<_64>)joining.token);
                }
            }
        }
    }
}
