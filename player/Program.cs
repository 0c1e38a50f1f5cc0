/*
 * Drives the game from a line-based script. Main starts the game, then reads standard input one
 * line at a time, skipping blank lines and lines that start with '#'. It echoes each command and
 * hands it to Execute, which splits a verb from its argument, finds the target through Find or
 * FindActive, and acts on it. After most successful actions it runs frames for SettleSeconds, so
 * the UI can react before the next line is read. Errors print an "error:" line and the loop goes
 * on; quit, end of input or a quit requested while frames run ends it, and then PlayerPrefs are
 * saved.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The program's start: builds the main menu, runs frames, and takes one command a line from
    /// standard input, as the touch screen and keyboard.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Game time run at start and after most successful commands, so what an action started can
        /// take effect before the next command acts on the UI.
        /// </summary>
        const float SettleSeconds = 1f;

        public static int Main()
        {
            Start();
            Console.WriteLine("ready: tap PATH, press PATH, release PATH, key NAME, set PATH VALUE, drag PATH DX DY, wait SECONDS, show [PATH], debug NAME [VALUE], quit");
            string line;
            // The loop also ends when ReadLine returns null at end of input, so a piped script
            // without quit still saves prefs and prints bye.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                // An exception from one command is printed with its stack and the next line is
                // read, so one failing command does not stop the script.
                try
                {
                    if (!Execute(line))
                        break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                }
            }
            PlayerPrefs.Save();
            Console.WriteLine("bye");
            return 0;
        }

        /// <summary>Points the game at the stand-ins, then loads the main menu and runs its first frames.</summary>
        public static void Start()
        {
            Services.Start();
            SceneManager.SceneBuilder = Scenes.Build;
            SceneManager.BuildScenes = new System.Collections.Generic.List<string> { Scenes.MainMenu, Scenes.Loading, Scenes.Gameplay };
            SceneManager.LoadScene(Scenes.MainMenu);
            PlayerLoop.Run(SettleSeconds);
        }

        /// <summary>Runs one command; false ends the program.</summary>
        public static bool Execute(string line)
        {
            // Only the first space splits the verb from the argument: "set GUI/Panel/Slider 0.5"
            // gives verb "set" and argument "GUI/Panel/Slider 0.5". Set and drag then read their
            // values from the end, so paths may hold spaces.
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            GameObject target;
            switch (verb)
            {
                case "quit":
                    Application.Quit();
                    return false;
                case "wait":
                    float seconds;
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        return Error("wait takes seconds");
                    PlayerLoop.Run(seconds);
                    Console.WriteLine("waited " + seconds + " s");
                    // False here, when a quit was requested while the frames ran, ends Main's
                    // loop.
                    return !Application.quitRequested;
                case "show":
                    var sb = new StringBuilder();
                    // With no argument every root object is printed. For a path Find cannot
                    // resolve, Find has already printed the error, so nothing more is written and
                    // the script goes on.
                    if (arg.Length == 0)
                        foreach (var root in PlayerLoop.RootObjects)
                            Show(root.transform, 0, sb);
                    else if ((target = Find(arg)) != null)
                        Show(target.transform, 0, sb);
                    else
                        return true;
                    Console.Write(sb);
                    return true;
                case "key":
                    KeyCode key;
                    // The name is matched ignoring case, so "key escape" and "key Escape" give the
                    // same KeyCode.
                    if (!Enum.TryParse(arg, true, out key))
                        return Error("no key named " + arg);
                    Input.PressKey(key);
                    Console.WriteLine("pressed key " + key);
                    return Settle();
                case "tap":
                case "press":
                case "release":
                    // FindActive prints its own error, so a missing or hidden target moves on to
                    // the next line without running settle frames.
                    if ((target = FindActive(arg)) == null)
                        return true;
                    bool taken = verb == "tap" ? PointerInput.Click(target) : verb == "press" ? PointerInput.Press(target) : PointerInput.Release(target);
                    if (!taken)
                        return Error(arg + " takes no " + verb);
                    Console.WriteLine(verb + " " + arg);
                    return Settle();
                case "set":
                    // The value is the last word, so the path may contain spaces: "set GUI/Name
                    // Field Bob" sets path "GUI/Name Field" to "Bob". A value with a space in it
                    // cannot be given.
                    int cut = arg.LastIndexOf(' ');
                    if (cut < 0 || (target = FindActive(arg.Substring(0, cut))) == null)
                        return cut < 0 ? Error("set takes PATH VALUE") : true;
                    string value = arg.Substring(cut + 1);
                    if (!Set(target, value))
                        return Error(arg.Substring(0, cut) + " has no slider, input field or toggle that takes " + value);
                    Console.WriteLine("set " + arg.Substring(0, cut) + " to " + value);
                    return Settle();
                case "drag":
                    var words = arg.Split(' ');
                    float dx, dy;
                    // DX and DY are the last two words, read with the invariant culture so "1.5"
                    // parses on any system locale. Requiring three words leaves at least one word
                    // for the path.
                    if (words.Length < 3 || !float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                        return Error("drag takes PATH DX DY");
                    string dragPath = string.Join(" ", words, 0, words.Length - 2);
                    if ((target = FindActive(dragPath)) == null)
                        return true;
                    if (!PointerInput.Drag(target, new Vector2(dx, dy)))
                        return Error(dragPath + " takes no drag");
                    Console.WriteLine("dragged " + dragPath + " by " + dx + ", " + dy);
                    return Settle();
                case "debug":
                    return Debug(arg);
                default:
                    return Error("unknown command " + verb);
            }
        }

        /// <summary>
        /// The debug console's part: calls an SROptions method, or sets (or prints) a property, by name.
        /// </summary>
        static bool Debug(string arg)
        {
            // Split into at most two parts, so a value may contain spaces: "debug Name a b" sets
            // Name to "a b".
            var parts = arg.Split(new[] { ' ' }, 2);
            var type = typeof(SROptions);
            // Type.EmptyTypes limits the lookup to a public method that takes no arguments.
            var method = type.GetMethod(parts[0], Type.EmptyTypes);
            var property = type.GetProperty(parts[0]);
            if (method != null)
            {
                method.Invoke(SROptions.Current, null);
                Console.WriteLine("debug: called " + parts[0]);
            }
            else if (property != null && parts.Length > 1)
            {
                var t = property.PropertyType;
                // Enums are parsed by name, case-sensitively. Other types go through
                // Convert.ChangeType with the invariant culture, so "0.5" fits a float and "true"
                // fits a bool. A failed conversion throws and is printed by Main's catch.
                property.SetValue(SROptions.Current, t.IsEnum ? Enum.Parse(t, parts[1]) : Convert.ChangeType(parts[1], t, CultureInfo.InvariantCulture));
                Console.WriteLine("debug: " + parts[0] + " = " + property.GetValue(SROptions.Current));
            }
            else if (property != null)
                Console.WriteLine("debug: " + parts[0] + " is " + property.GetValue(SROptions.Current));
            else
                return Error("no debug option named " + parts[0]);
            // Settle frames run even when only a value was printed.
            return Settle();
        }

        static bool Settle()
        {
            PlayerLoop.Run(SettleSeconds);
            return !Application.quitRequested;
        }

        static bool Error(string message)
        {
            Console.WriteLine("error: " + message);
            // Always true, so a bad command is reported but never ends the program.
            return true;
        }

        static bool Set(GameObject target, string value)
        {
            float number;
            // The checks run in order. A slider takes only a number; an input field takes any
            // text; a toggle takes "true" or "false", in any case. On an object with both a slider
            // and an input field, a non-numeric value goes to the input field.
            bool isNumber = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            var slider = target.GetComponent<Slider>();
            if (slider != null && isNumber)
            {
                slider.value = number;
                return true;
            }
            var input = target.GetComponent<InputField>();
            if (input != null)
            {
                input.text = value;
                // Setting text does not raise onEndEdit, so it is invoked here for listeners that
                // act when editing ends.
                input.onEndEdit.Invoke(value);
                return true;
            }
            var toggle = target.GetComponent<Toggle>();
            bool on;
            if (toggle != null && bool.TryParse(value, out on))
            {
                toggle.isOn = on;
                return true;
            }
            return false;
        }

        /// <summary>The object at a hierarchy path such as "GUI/Panel Main Menu/buttonGarage".</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            // The first segment names a root object; when several share the name, the first is
            // used. Each later segment uses Transform.Find on the current object's children.
            // "GUI/Panel Main Menu/buttonGarage" goes from root GUI to its child "Panel Main
            // Menu", then to that object's child buttonGarage.
            var root = PlayerLoop.RootObjects.FirstOrDefault(r => r.name == parts[0]);
            Transform t = root != null ? root.transform : null;
            for (int i = 1; t != null && i < parts.Length; i++)
                t = t.Find(parts[i]);
            if (t == null)
                Console.WriteLine("error: nothing at " + path);
            return t != null ? t.gameObject : null;
        }

        static GameObject FindActive(string path)
        {
            var go = Find(path);
            // An object that is found but inactive, whether switched off itself or under an
            // inactive parent, is refused for input actions.
            if (go != null && !go.activeInHierarchy)
            {
                Console.WriteLine("error: " + path + " is not shown");
                return null;
            }
            return go;
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            var go = t.gameObject;
            // Inactive objects and those flagged HideInHierarchy, such as the object
            // TimeController creates, are skipped along with all their children.
            if (!go.activeInHierarchy || (go.hideFlags & HideFlags.HideInHierarchy) != 0)
                return;
            // Two spaces of indent per depth, then the name, the Text content, slider value,
            // toggle state, input text and "(disabled)" for a non-interactable button. At depth 2
            // a button with a text label prints as `    buttonGarage "Garage"`.
            sb.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null)
                sb.Append(" \"").Append(text.text).Append('"');
            var slider = go.GetComponent<Slider>();
            if (slider != null)
                sb.Append(" slider=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                sb.Append(toggle.isOn ? " [on]" : " [off]");
            var input = go.GetComponent<InputField>();
            if (input != null)
                sb.Append(" input=\"").Append(input.text).Append('"');
            var button = go.GetComponent<Button>();
            if (button != null && !button.interactable)
                sb.Append(" (disabled)");
            sb.AppendLine();
            foreach (Transform child in t)
                Show(child, depth + 1, sb);
        }
    }
}
