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

        public void Start()
        {
            EngineLoop.Reset();
            Application.DataFolder = settings.DataFolder;
            Application.NetworkReachable = settings.Network;
            Application.OnQuit = () => Quit = true;
            Facebook.Unity.FB.LocalUser = settings.FbUser;
            Heyzap.HeyzapAds.AdsAvailable = settings.Ads;
            Scenes.Register();
            SceneManager.Load(0, LoadSceneMode.Single);
        }

        /// Runs one command line; see README, "The host's commands".
        public void Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "wait": EngineLoop.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "press": Press(rest); break;
                    case "type": TypeText(rest); break;
                    case "click": Click(rest); break;
                    case "slide": Slide(rest); break;
                    case "select": Select(rest); break;
                    case "axis": SetAxis(rest); break;
                    case "screen": Screen(); break;
                    case "network": Application.NetworkReachable = rest != "off"; break;
                    case "other": OtherPlayers.Run(rest, output); break;
                    case "quit": Quit = true; break;
                    default: output.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            EngineLoop.FlushDestroy();
        }

        static IEnumerable<Component> ActiveComponents()
        {
            return EngineLoop.Roots().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Component>());
        }

        static bool IsGameType(Type t) { return t.Assembly.GetName().Name == "MazeMilitia"; }

        void Press(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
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
            for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            output.WriteLine("pressed " + typeName + "." + method);
            m.Invoke(target, values);
        }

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

        /// Clicks an active, interactable button by its object name, running what its On Click was given.
        void Click(string name)
        {
            var button = ActiveComponents().OfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == name && b.interactable);
            if (button == null) { output.WriteLine("no button " + name); return; }
            output.WriteLine("clicked " + name);
            button.onClick.Invoke();
        }

        /// Moves an active slider to a value, as the player dragging it.
        void Slide(string rest)
        {
            string[] words = rest.Split(' ');
            var slider = ActiveComponents().OfType<UnityEngine.UI.Slider>().FirstOrDefault(x => x.name == words[0]);
            if (slider == null) { output.WriteLine("no slider " + words[0]); return; }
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

        void TypeText(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2);
            var field = ActiveComponents().OfType<UnityEngine.UI.InputField>().FirstOrDefault(f => f.name == words[0]);
            if (field == null) { output.WriteLine("no input field " + words[0]); return; }
            field.text = words.Length > 1 ? words[1] : "";
        }

        void SetAxis(string rest)
        {
            string[] words = rest.Split(' ');
            Input.Axes[words[0]] = float.Parse(words[1], CultureInfo.InvariantCulture);
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        void Screen()
        {
            output.WriteLine("== screen: " + SceneManager.GetActiveScene().name + " ==");
            foreach (Component c in ActiveComponents())
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (IsGameType(c.GetType())) output.WriteLine("panel " + c.GetType().Name + " at " + PathOf(c.transform));
                else if (c is UnityEngine.UI.Text text && text.text.Length > 0) output.WriteLine("text " + PathOf(c.transform) + ": " + text.text);
                else if (c is UnityEngine.UI.InputField field) output.WriteLine("input " + PathOf(c.transform) + ": " + field.text);
            }
        }
    }
}
