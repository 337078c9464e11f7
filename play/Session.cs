/*
 * Hosts one game run on EngineHost. The constructor resets the engine, sets the time scale, data
 * path and random seed, builds the managers, loads scene 0 and steps one frame. Run splits a typed
 * line into words, turns each command into EngineHost input followed by stepped frames, and then
 * prints StateLine. Frames steps one frame at a time and compares the names of opened
 * MenuScreenBase objects with m_OpenScreens, which StateLine also prints. Find, Call and Show
 * locate objects by name path, reach members by reflection and print the visible UI tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using LorvaTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// One run of the game as Unity would host it: builds the managers and scene 0, runs the frames and turns
    /// typed commands into input. Everything it prints goes to the console.
    /// </summary>
    public class Session
    {
        //===================

        const int k_FramesPerSecond = 50;
        /// <summary>
        /// Measured along z from the car: StateLine lists at most three road objects closer than
        /// 80.
        /// </summary>
        const float k_AheadDistance = 80;

        /// <summary>
        /// Names of the screens open after the last stepped frame; only Frames replaces it.
        /// </summary>
        HashSet<string> m_OpenScreens = new HashSet<string>();

        //===================

        public GlobalManagers Global => Singleton<Managers>.Instance.Global;

        public Session(string i_DataPath, int i_Seed)
        {
            EngineHost.Reset();
            Time.timeScale = 1;
            Application.persistentDataPath = i_DataPath;
            // Save data goes under i_DataPath, which is created if missing;
            // Directory.CreateDirectory does nothing when it already exists.
            System.IO.Directory.CreateDirectory(i_DataPath);
            // The same seed gives the same random sequence, so runs with an equal --seed repeat.
            UnityEngine.Random.InitState(i_Seed);

            // The managers are built before scene 0 is registered and loaded, since BuildScene
            // reads the Managers singleton.
            EngineHost.Build(SceneBuilder.BuildManagers);
            EngineHost.RegisterScene(0, SceneBuilder.BuildScene);
            SceneManager.LoadScene(0);
            // One frame runs so m_OpenScreens already holds the screens open when the first state
            // line is printed.
            Frames(1);
        }

        #region Commands

        /// <summary>
        /// Runs one typed command and prints the state line; returns false on quit.
        /// </summary>
        public bool Run(string i_Line)
        {
            string[] words = Split(i_Line);
            if (words.Length == 0)
            {
                // A blank line runs nothing and prints nothing.
                return true;
            }

            // Because quoted text stays one word, rest keeps a path with spaces: click "Gift
            // Button" gives rest "Gift Button".
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Wait(Seconds(words));
                    break;
                case "tap":
                    // Press and release are a frame apart, so the input button is down for exactly
                    // one frame.
                    EngineHost.PointerDown(InputButton());
                    Frames(1);
                    EngineHost.PointerUp(InputButton());
                    Frames(1);
                    break;
                case "hold":
                    // For example, hold 0.5 keeps the button down for 25 frames, then runs one
                    // more frame after release.
                    EngineHost.PointerDown(InputButton());
                    Wait(Seconds(words));
                    EngineHost.PointerUp(InputButton());
                    Frames(1);
                    break;
                case "key":
                    // Needs a key name, which is matched to KeyCode ignoring case.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Frames(1);
                    break;
                case "click":
                    // Only active objects can be clicked.
                    GameObject target = Find(rest, false);
                    if (target == null)
                    {
                        Console.WriteLine("no button " + rest);
                        break;
                    }
                    EngineHost.Click(target);
                    Frames(1);
                    break;
                case "call":
                    // One frame runs after the call so its effects show in the state line.
                    Call(words);
                    Frames(1);
                    break;
                case "show":
                    Show(words.Length > 1 ? rest : null);
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }

            // Every handled command, unknown ones included, ends with the state line.
            Console.WriteLine(StateLine());
            return true;
        }

        public void Wait(float i_Seconds)
        {
            // At 50 frames a second, 0.3 s becomes 15 frames.
            Frames(Mathf.RoundToInt(i_Seconds * k_FramesPerSecond));
        }

        static float Seconds(string[] i_Words)
        {
            // Without a number the wait is 1 second.
            return i_Words.Length > 1 ? float.Parse(i_Words[1], CultureInfo.InvariantCulture) : 1;
        }

        /// <summary>
        /// Splits on spaces, keeping "quoted text" as one word.
        /// </summary>
        static string[] Split(string i_Line)
        {
            List<string> words = new List<string>();
            // Splitting on quotes puts quoted text at odd indexes. For example, wait "a b" c gives
            // parts "wait ", "a b" and " c", and so the words wait, a b and c. Text after an
            // unclosed quote is also kept whole.
            string[] parts = i_Line.Trim().Split('"');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i % 2 == 1)
                {
                    words.Add(parts[i]);
                }
                else
                {
                    words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
            }
            return words.ToArray();
        }

        GameObject InputButton()
        {
            return Global.HUD.HUDRefs.InputButton.gameObject;
        }

        /// <summary>
        /// Runs frames, printing the screens that open and close.
        /// </summary>
        public void Frames(int i_Count)
        {
            for (int i = 0; i < i_Count; i++)
            {
                EngineHost.Step();

                // The open set is rebuilt after every frame, and each difference from the previous
                // frame prints one line.
                HashSet<string> open = new HashSet<string>(Screens().Where(s => s.IsOpened).Select(s => s.name));
                foreach (string name in open.Except(m_OpenScreens))
                {
                    Console.WriteLine("screen opened " + name);
                }
                foreach (string name in m_OpenScreens.Except(open))
                {
                    Console.WriteLine("screen closed " + name);
                }
                m_OpenScreens = open;
            }
        }

        static IEnumerable<MenuScreenBase> Screens()
        {
            return EngineHost.AllObjects.Select(o => o.GetComponent<MenuScreenBase>()).Where(s => s != null);
        }

        /// <summary>
        /// Finds an object by name, or by "Parent/Child" where names repeat; inactive ones only when asked.
        /// </summary>
        public static GameObject Find(string i_Path, bool i_IncludeInactive)
        {
            string[] names = i_Path.Split('/');
            foreach (GameObject go in EngineHost.AllObjects)
            {
                // Only the last name has to match the object itself.
                if (go.name != names[names.Length - 1] || (!i_IncludeInactive && !go.activeInHierarchy))
                {
                    continue;
                }

                Transform parent = go.transform.parent;
                int i = names.Length - 2;
                // Walks up the ancestors, consuming path names right to left when a parent matches
                // and skipping those that do not, so levels may be left out: "Screen_Pause/Close
                // Button" matches even though "Screen" lies between them.
                for (; i >= 0 && parent != null; parent = parent.parent)
                {
                    if (parent.name == names[i])
                    {
                        i--;
                    }
                }
                // With every name consumed, the first matching object in AllObjects order is
                // returned.
                if (i < 0)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls a public method of a component on the object, as an inspector binding or an editor button
        /// would, or sets a public field of that name. A callback parameter prints what it is given.
        /// </summary>
        void Call(string[] i_Words)
        {
            // Needs at least object and method words; inactive objects are searched too.
            GameObject go = i_Words.Length > 2 ? Find(i_Words[1], true) : null;
            if (go == null)
            {
                Console.WriteLine("usage: call OBJECT METHOD [ARGS]");
                return;
            }

            string[] args = i_Words.Skip(3).ToArray();
            foreach (Component component in go.GetComponents<Component>())
            {
                Type type = component.GetType();
                FieldInfo field = type.GetField(i_Words[2]);
                // A public field of that name with exactly one argument is set instead, and no
                // method is tried on that component.
                if (field != null && args.Length == 1)
                {
                    field.SetValue(component, Convert(args[0], field.FieldType));
                    return;
                }

                foreach (MethodInfo method in type.GetMethods().Where(m => m.Name == i_Words[2]))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    // An overload fits when its count of non-delegate parameters equals the
                    // argument count; the first fit found, component by component, is invoked.
                    if (parameters.Count(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType)) != args.Length)
                    {
                        continue;
                    }

                    object[] values = new object[parameters.Length];
                    for (int i = 0, a = 0; i < parameters.Length; i++)
                    {
                        // Delegate parameters take no argument word; each receives an
                        // Action<string> that prints callback lines.
                        values[i] = typeof(Delegate).IsAssignableFrom(parameters[i].ParameterType)
                            ? new Action<string>(text => Console.WriteLine("callback " + text))
                            : Convert(args[a++], parameters[i].ParameterType);
                    }
                    object result = method.Invoke(component, values);
                    // A non-null return value is printed, so void methods print nothing.
                    if (result != null)
                    {
                        Console.WriteLine(result);
                    }
                    return;
                }
            }
            // Reached when no component had a matching field or method.
            Console.WriteLine("no method " + i_Words[2] + " on " + i_Words[1]);
        }

        static object Convert(string i_Value, Type i_Type)
        {
            // Enums parse by name ignoring case; other types go through ChangeType with the
            // invariant culture, so "1.5" becomes 1.5 whatever the machine's locale.
            if (i_Type.IsEnum)
            {
                return Enum.Parse(i_Type, i_Value, true);
            }
            return System.Convert.ChangeType(i_Value, i_Type, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Output

        /// <summary>
        /// Texts, images and buttons under the path (the HUD and the open screens by default), as a person
        /// would read them.
        /// </summary>
        void Show(string i_Path)
        {
            List<GameObject> roots = new List<GameObject>();
            if (i_Path != null)
            {
                // A path that matches no active object adds null, which the loop below drops.
                roots.Add(Find(i_Path, false));
            }
            else
            {
                roots.Add(Global.HUD.HUDRefs.gameObject);
                roots.AddRange(Screens().Where(s => s.IsOpened).Select(s => s.gameObject));
            }

            foreach (GameObject root in roots.Where(r => r != null))
            {
                Console.WriteLine("[" + root.name + "]");
                ShowTree(root.transform, "  ");
            }
        }

        static void ShowTree(Transform i_Transform, string i_Indent)
        {
            for (int i = 0; i < i_Transform.childCount; i++)
            {
                Transform child = i_Transform.GetChild(i);
                // An inactive child is skipped along with its whole subtree.
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                StringBuilder line = new StringBuilder();
                Text text = child.GetComponent<Text>();
                Image image = child.GetComponent<Image>();
                Button button = child.GetComponent<Button>();
                // One line may combine a text, an image and a button found on the same object.
                if (text != null)
                {
                    line.Append(child.name + ": \"" + text.text + "\"");
                }
                if (image != null && image.enabled)
                {
                    // The fill shows only when below 1; for example, 0.25 prints "fill 0.25".
                    line.Append("(image " + child.name + (image.sprite != null ? " " + image.sprite.name : "") +
                        (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + ") ");
                }
                if (button != null)
                {
                    line.Append("[" + child.name + (button.interactable ? "" : " (dimmed)") + "]");
                }
                if (line.Length > 0)
                {
                    Console.WriteLine(i_Indent + line);
                }
                // Children are walked two spaces deeper even when this object printed nothing.
                ShowTree(child, i_Indent + "  ");
            }
        }

        /// <summary>
        /// Time, game state, level, distance and objective, diamonds, selected car, open screens, and what lies
        /// on the road just ahead of the car.
        /// </summary>
        public string StateLine()
        {
            StorageData data = Global.Storage.StorageData;
            // Refs can be missing, and then no lane or objects ahead are printed.
            CarBehaviour car = Global.Game.Refs != null ? Global.Game.Refs.Car : null;
            StringBuilder line = new StringBuilder();
            // Level is shown 1-based, and time is unscaled, so it keeps advancing while timeScale
            // is 0.
            line.AppendFormat(CultureInfo.InvariantCulture, "t={0:0.00}s {1} level {2} {3:0}/{4:0}m diamonds {5} car {6} screens [{7}]",
                Time.unscaledTime, Global.Game.GameState, data.CurrentLevel + 1, Global.Level.CurrentDistance,
                Global.Level.CurrLevelDistanceObjective, data.Diamonds, data.SelectedCar, string.Join(",", m_OpenScreens));

            if (car != null)
            {
                Vector3 position = car.transform.position;
                line.Append(" in lane " + Lane(position.x));
                // Keeps active objects of a known kind lying between 0 and 80 ahead along z,
                // nearest first, at most three.
                var ahead = EngineHost.AllObjects.Where(o => o.activeInHierarchy)
                    .Select(o => new { Object = o, Kind = Kind(o), Distance = o.transform.position.z - position.z })
                    .Where(a => a.Kind != null && a.Distance > 0 && a.Distance < k_AheadDistance)
                    .OrderBy(a => a.Distance).Take(3);
                line.Append(" ahead:");
                foreach (var item in ahead)
                {
                    line.AppendFormat(CultureInfo.InvariantCulture, " {0} {1} {2:0}m", item.Kind, Lane(item.Object.transform.position.x), item.Distance);
                }
            }
            return line.ToString();
        }

        static string Lane(float i_X)
        {
            // Lane boundaries are at x ±1, and x of exactly -1 or 1 counts as centre.
            return i_X < -1 ? "left" : i_X > 1 ? "right" : "centre";
        }

        /// <summary>
        /// What a road object is: an obstacle, a ramp or a visible collectible; null for anything else.
        /// </summary>
        static string Kind(GameObject i_Object)
        {
            Collectible collectible = i_Object.GetComponent<Collectible>();
            if (collectible != null)
            {
                // A collectible counts only while its mesh renderer is enabled.
                return collectible.MeshRenderer.enabled ? collectible.CollectibleType.ToString() : null;
            }
            if (i_Object.GetComponent<ObstacleBehaviour>() != null)
            {
                return "Obstacle";
            }
            // Ramps are recognised as root objects with "Ramp" in the name: "Long Ramp(Clone)"
            // becomes "LongRamp".
            bool isRamp = i_Object.transform.parent == null && i_Object.name.Contains("Ramp");
            return isRamp ? i_Object.name.Replace("(Clone)", "").Replace(" ", "") : null;
        }

        #endregion
    }
}
