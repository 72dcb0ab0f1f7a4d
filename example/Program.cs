// The host: starts in scene 0 with character N (1-5) and runs one typed command per line.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from standard input, one command per line. press, hold, release, click and send
/// each advance one frame, wait advances many, scene advances two, and the other commands only set
/// input or print.
/// </summary>
public static class Program {
    const string Usage = "commands: scene N | wait S | press KEY | hold Mouse0 | release Mouse0 | axis NAME V | mouse X Y"
        + " | click NAME [K] | send NAME MESSAGE | screen | inspect [NAME [K]]";

    public static void Main(string[] args) {
        int character;
        // A missing, unparsable or out-of-range argument picks character 1.
        if (args.Length == 0 || !int.TryParse(args[0], out character) || character < 1 || character > 5) character = 1;
        Engine.Reset();
        Scenes.Register(character);
        Load(0);
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    public static void Command(string line) {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try {
            switch (w[0]) {
                case "scene": Load(int.Parse(w[1])); break;
                case "wait": Engine.Run(F(w[1])); break;
                case "press": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Frame(); break;
                case "hold":
                // Takes the button number after the first five characters, so Mouse0 gives button
                // 0.
                case "release": Input.SetMouseButton(int.Parse(w[1].Substring(5)), w[0] == "hold"); Engine.Frame(); break;
                case "axis": Input.SetAxis(w[1], F(w[2])); break;
                case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); break;
                // K reads an optional 1-based index among same-named objects, so "click BuyCheap
                // 2" takes the second active BuyCheap.
                case "click": Find(w[1], K(w), true).GetComponent<Button>().onClick.Invoke(); Engine.Frame(); break;
                case "send": Find(w[1], 1, true).SendMessage(w[2]); Engine.Frame(); break;
                case "screen": ShowScreen(); break;
                // With no name every object is listed. With a name, inactive objects count too,
                // since active is false.
                case "inspect": if (w.Length == 1) List(); else Inspect(Find(w[1], K(w), false)); break;
                default: Console.WriteLine(Usage); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
            Console.WriteLine(Usage);
        }
        catch (Exception e) {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static void Load(int scene) {
        SceneManager.LoadScene(scene);
        // LoadScene only marks the scene as pending. The first frame builds it at its end, and the
        // second runs the new objects' Start and first Update.
        Engine.Frame();
        Engine.Frame();
    }

    static float F(string s) {
        // Invariant culture, so 0.5 parses the same under any locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static int K(string[] w) {
        return w.Length > 2 ? int.Parse(w[2]) : 1;
    }

    static GameObject Find(string name, int k, bool active) {
        // Skip counts only matches, and a k of 0 or below skips nothing, so it acts as 1.
        GameObject go = Engine.SceneObjects.Where(o => o != null && o.name == name && (!active || o.activeInHierarchy)).Skip(k - 1).FirstOrDefault();
        if (go == null) throw new Exception("no " + (active ? "active " : "") + "object " + name + (k > 1 ? " #" + k : ""));
        return go;
    }

    static void ShowScreen() {
        foreach (GameObject o in Engine.SceneObjects) {
            Text t = o != null && o.activeInHierarchy ? o.GetComponent<Text>() : null;
            if (t != null) Console.WriteLine(o.name + ": " + t.text);
        }
        foreach (string label in GUI.Labels) Console.WriteLine("label: " + label);
    }

    static string State(GameObject o) {
        // "inactive (parent)" means the object itself is on but an ancestor is off.
        return o.activeInHierarchy ? "active" : o.activeSelf ? "inactive (parent)" : "inactive";
    }

    static void List() {
        foreach (GameObject o in Engine.SceneObjects.Where(o => o != null)) Console.WriteLine(o.name + " " + Fmt(o.transform.position) + " " + State(o));
    }

    static void Inspect(GameObject go) {
        Console.WriteLine(go.name + " position " + Fmt(go.transform.position) + " activeSelf " + go.activeSelf + " activeInHierarchy " + go.activeInHierarchy);
        foreach (Component c in go.GetComponents<Component>()) {
            Console.WriteLine("  " + c.GetType().Name);
            // Walks up from the concrete type, printing each class's own fields, and stops before
            // the engine's base classes.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Auto-property backing fields are named <Name>k__BackingField, and stripping
                    // leaves Name.
                    Console.WriteLine("    " + f.Name.Replace("k__BackingField", "").Trim('<', '>') + " = " + Fmt(f.GetValue(c)));
                }
            }
        }
    }

    static string Fmt(object v, bool deep = true) {
        if (v == null) return "null";
        // Destroyed engine objects equal null through the overloaded operator, so they print null
        // rather than a name.
        if (v is Object o) return o == null ? "null" : o.name;
        // Checked before IEnumerable, which a string also is, so it prints whole instead of as
        // characters.
        if (v is string s) return s;
        if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(x => Fmt(x, false))) + "]";
        Type t = v.GetType();
        // Only classes from the game's own assembly are opened up, and only at the top level:
        // fields and list items are formatted with deep false.
        if (deep && t.IsClass && t.Assembly == typeof(Attributes).Assembly) {
            return "{" + string.Join(", ", t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(f => f.Name + "=" + Fmt(f.GetValue(v), false))) + "}";
        }
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
