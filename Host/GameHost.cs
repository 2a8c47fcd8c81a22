// The Unity player's part: loads the first scene, runs the frame loop, and takes the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MazeMilitia.Host
{
    /// <summary>
    /// Drives the running game from text commands: Start loads the first scene, then each Execute
    /// line acts on the live UI the way a player's touch would and writes what happened to output.
    /// </summary>
    public sealed class GameHost
    {
        readonly HostSettings settings;
        readonly TextWriter output;
        public bool Quit { get; private set; }

        public GameHost(HostSettings settings, TextWriter output)
        {
            this.settings = settings;
            this.output = output;
        }

        /// <summary>
        /// Call once before any Execute. Register runs before Load(0) so that scene 0 has a
        /// definition when it loads.
        /// </summary>
        public void Start()
        {
            EngineLoop.Reset();
            // With no fixed seed, the clock's tick count (a long) is cast to int, so each launch
            // plays differently.
            UnityEngine.Random.InitState(settings.Seed ?? (int)DateTime.UtcNow.Ticks);
            Application.DataFolder = settings.DataFolder;
            Application.NetworkReachable = settings.Network;
            Application.OnQuit = () => Quit = true;
            Facebook.Unity.FB.LocalUser = settings.FbUser;
            Facebook.Unity.FB.Friends = settings.FbFriends;
            Heyzap.HeyzapAds.AdsAvailable = settings.Ads;
            Scenes.Register();
            SceneManager.Load(0, LoadSceneMode.Single);
        }

        /// Runs one command line; see README, "The host's commands".
        public void Execute(string line)
        {
            // The line splits into at most two parts: the command word and everything after it.
            // The remainder can keep leading spaces when words are separated by several spaces, so
            // it is trimmed below.
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line does nothing, and does not flush destroyed objects either.
            if (parts.Length == 0) return;
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    // Numbers are parsed with the invariant culture, so "0.5" works whatever the
                    // machine's locale.
                    case "wait": EngineLoop.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "press": Press(rest); break;
                    case "type": TypeText(rest); break;
                    case "click": Click(rest); break;
                    case "slide": Slide(rest); break;
                    case "select": Select(rest); break;
                    case "drag": Drag(rest); break;
                    case "axis": SetAxis(rest); break;
                    case "screen": Screen(); break;
                    // Only the exact word "off" cuts the network; any other value, including none,
                    // makes it reachable.
                    case "network": Application.NetworkReachable = rest != "off"; break;
                    case "other": OtherPlayers.Run(rest, output); break;
                    case "quit": Quit = true; break;
                    default: output.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                // Invoke wraps the game's own exceptions in a TargetInvocationException, so the
                // inner one is unwrapped to show the game's message. An error ends only this
                // command, not the host.
                output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            // Objects the command destroyed are flushed after every non-blank line, including one
            // that failed.
            EngineLoop.FlushDestroy();
        }

        /// <summary>
        /// Inactive roots are skipped, and GetComponentsInChildren without includeInactive also
        /// skips inactive children.
        /// </summary>
        static IEnumerable<Component> ActiveComponents()
        {
            return EngineLoop.Roots().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Component>());
        }

        /// <summary>
        /// The game's own scripts are told apart from Unity's by their assembly's name.
        /// </summary>
        static bool IsGameType(Type t) { return t.Assembly.GetName().Name == "MazeMilitia"; }

        void Press(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // The text after the last dot is the method, so "press MainMenuManager.OnPlay Easy"
            // calls OnPlay("Easy"). With no dot, Substring throws, and Execute reports it as an
            // error.
            int dot = words[0].LastIndexOf('.');
            string typeName = words[0].Substring(0, dot), method = words[0].Substring(dot + 1);
            string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
            // As a scene button's On Click, the target may be on an inactive object; an active one is preferred.
            Component target = ActiveComponents().FirstOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour b) || b.enabled))
                ?? EngineLoop.Roots().SelectMany(g => g.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => c.GetType().Name == typeName);
            if (target == null) { output.WriteLine("no active " + typeName); return; }
            // Parameters with default values may be left out, as a button's On Click leaves them.
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method && x.GetParameters().Length >= args.Length && x.GetParameters().Count(p => !p.HasDefaultValue) <= args.Length)
                .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m == null) { output.WriteLine("no method " + method + " with " + args.Length + " arguments on " + typeName); return; }
            ParameterInfo[] ps = m.GetParameters();
            var values = new object[ps.Length];
            // Trailing parameters the line left out take their declared defaults.
            for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            output.WriteLine("pressed " + typeName + "." + method);
            m.Invoke(target, values);
        }

        /// <summary>
        /// Strings pass through unchanged, enums parse by member name, and primitives parse with
        /// the invariant culture. Any other type is looked up as a scene object with that name,
        /// inactive ones included, then given as the GameObject or as its component of the wanted
        /// type.
        /// </summary>
        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            GameObject go = EngineLoop.Roots().SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).FirstOrDefault(g => g.name == text);
            if (go == null) throw new ArgumentException("no object named " + text);
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        /// Clicks an active, interactable button by its object name or its path as `screen` prints it, running what its
        /// On Click was given; a number after it picks the nth button of that name or path (a list's cards), in screen order.
        void Click(string name)
        {
            // A trailing number picks the nth match. "CardButton 3" looks for "CardButton" and
            // skips the first two. A name whose last word is not a number stays whole and picks
            // the first match.
            int space = name.LastIndexOf(' '), nth;
            if (space > 0 && int.TryParse(name.Substring(space + 1), out nth)) name = name.Substring(0, space);
            else nth = 1;
            var button = ActiveComponents().OfType<UnityEngine.UI.Button>().Where(b => (b.name == name || PathOf(b.transform) == name) && b.interactable).Skip(nth - 1).FirstOrDefault();
            // Toggles are tried only when no button matched, and the nth number does not apply to
            // them.
            if (button == null && Tick(name)) return;
            if (button == null) { output.WriteLine("no button " + name); return; }
            output.WriteLine("clicked " + name);
            button.onClick.Invoke();
        }

        /// Ticks or unticks an active, interactable toggle by its object name, as the player tapping it.
        bool Tick(string name)
        {
            // Only the first matching toggle is used.
            var toggle = ActiveComponents().OfType<UnityEngine.UI.Toggle>().FirstOrDefault(t => t.name == name && t.interactable);
            if (toggle == null) return false;
            output.WriteLine((toggle.isOn ? "unticked " : "ticked ") + name);
            // Setting isOn fires the toggle's onValueChanged, as a tap would.
            toggle.isOn = !toggle.isOn;
            return true;
        }

        /// Moves an active slider to a value, as the player dragging it.
        void Slide(string rest)
        {
            string[] words = rest.Split(' ');
            var slider = ActiveComponents().OfType<UnityEngine.UI.Slider>().FirstOrDefault(x => x.name == words[0]);
            if (slider == null) { output.WriteLine("no slider " + words[0]); return; }
            // For example, "slide Volume 0.5". The slider's setter clamps the value to its range
            // and fires onValueChanged.
            slider.value = float.Parse(words[1], CultureInfo.InvariantCulture);
        }

        /// Picks an option of an active dropdown by its index, as the player choosing it.
        void Select(string rest)
        {
            string[] words = rest.Split(' ');
            var dropdown = ActiveComponents().OfType<UnityEngine.UI.Dropdown>().FirstOrDefault(x => x.name == words[0]);
            if (dropdown == null) { output.WriteLine("no dropdown " + words[0]); return; }
            dropdown.value = int.Parse(words[1]);
        }

        /// Drags an active object by dx dy screen pixels as a touch does (down, begin drag, drag, end drag, up), and
        /// prints where it stands after.
        void Drag(string rest)
        {
            string[] words = rest.Split(' ');
            GameObject go = ActiveComponents().OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == words[0]);
            if (go == null) { output.WriteLine("no object " + words[0]); return; }
            // The touch starts at the object's transform position, and the press position matches
            // it, as for a finger put down on it.
            var touch = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = go.transform.position };
            touch.pressPosition = touch.position;
            Send<UnityEngine.EventSystems.IPointerDownHandler>(go, h => h.OnPointerDown(touch));
            Send<UnityEngine.EventSystems.IBeginDragHandler>(go, h => h.OnBeginDrag(touch));
            touch.delta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
            // The delta is applied before OnDrag, so handlers see both the move and the new
            // position.
            touch.position += touch.delta;
            Send<UnityEngine.EventSystems.IDragHandler>(go, h => h.OnDrag(touch));
            Send<UnityEngine.EventSystems.IEndDragHandler>(go, h => h.OnEndDrag(touch));
            Send<UnityEngine.EventSystems.IPointerUpHandler>(go, h => h.OnPointerUp(touch));
            output.WriteLine(go.name + " at " + go.transform.position);
        }

        /// Gives an event to the enabled handlers of the first object, from go up its parents, that has one, as Unity's
        /// event system does.
        static void Send<T>(GameObject go, Action<T> handle)
        {
            // For example, a card with no drag handler passes the drag to a parent ScrollRect. The
            // walk stops at the first object that has any enabled handler.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                // Components that are not Behaviours cannot be disabled, so they always count.
                T[] handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                foreach (T h in handlers) handle(h);
                if (handlers.Length > 0) return;
            }
        }

        void TypeText(string rest)
        {
            // Splitting into two parts keeps the typed text's inner spaces. "type NameField" alone
            // empties the field.
            string[] words = rest.Split(new[] { ' ' }, 2);
            var field = ActiveComponents().OfType<UnityEngine.UI.InputField>().FirstOrDefault(f => f.name == words[0]);
            if (field == null) { output.WriteLine("no input field " + words[0]); return; }
            field.text = words.Length > 1 ? words[1] : "";
        }

        void SetAxis(string rest)
        {
            string[] words = rest.Split(' ');
            // For example, "axis Horizontal -1" holds the stick fully left until another axis
            // command changes it.
            Input.Axes[words[0]] = float.Parse(words[1], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The path runs from the root down, for example "Canvas/Menu/PlayButton". This is the form
        /// Click accepts.
        /// </summary>
        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        void Screen()
        {
            output.WriteLine("== screen: " + SceneManager.GetActiveScene().name + " ==");
            foreach (Component c in ActiveComponents())
            {
                // Disabled behaviours are left out, so the listing shows only what the player
                // could see.
                if (c is Behaviour b && !b.enabled) continue;
                // Each enabled script of the game's own is listed as a panel. A Text is listed
                // only when it shows something.
                if (IsGameType(c.GetType())) output.WriteLine("panel " + c.GetType().Name + " at " + PathOf(c.transform));
                else if (c is UnityEngine.UI.Text text && text.text.Length > 0) output.WriteLine("text " + PathOf(c.transform) + ": " + text.text);
                else if (c is UnityEngine.UI.InputField field) output.WriteLine("input " + PathOf(c.transform) + ": " + field.text);
            }
        }
    }
}
