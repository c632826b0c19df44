/*
 * Drives a scene from a script of text commands, one a line. Run reads lines until the input ends
 * or the game quits. Execute splits each line with Split and dispatches on the first word to host
 * and engine calls: loading scenes, stepping frames, setting the mouse and keys, raising contacts
 * and clicking. Objects are looked up by name through Find, which reports a miss itself, so the
 * commands just skip that case. The show and list commands walk the transform tree, and Members
 * with Format turns each component's readable fields and properties into name=value text through
 * reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads the example's commands, one a line, and plays the engine's part for each: frames,
/// input, contacts, clicks, and printing what show and list ask for.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Invariant culture, so numbers in commands and in printed values always use a dot, whatever
    /// the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Run(TextReader input, bool echo)
    {
        bool quit = false;
        // When a command leads the game to call Application.Quit, the quitting event sets this
        // flag during Execute. The loop then stops before reading the next line, and later lines
        // are left unread.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                if (echo)
                    Console.WriteLine("> " + line);
                Execute(line);
            }
        }
        finally
        {
            // Removed even when Execute throws, so repeated Run calls leave no handlers that set
            // the flags of finished loops.
            Application.quitting -= onQuit;
        }
    }

    /// <summary>
    /// Words of a line; a name with spaces goes in double quotes.
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i]))
            {
                i++;
                continue;
            }
            // A quoted word ends at the next quote and an unquoted one at a space or tab; with no
            // closing quote the word runs to the end of the line. Tracing a "b c" gives a with end
            // 1, then from the quote at 2 the closing quote at 6, so Substring(3, 3) yields b c.
            int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOfAny(new[] { ' ', '\t' }, i);
            if (end < 0)
                end = line.Length;
            words.Add(line[i] == '"' ? line.Substring(i + 1, Math.Max(0, end - i - 1)) : line.Substring(i, end - i));
            // Skips the separator or the closing quote, so text right after a closing quote starts
            // a new word.
            i = end + 1;
        }
        return words;
    }

    public static void Execute(string line)
    {
        var w = Split(line);
        // Blank lines and lines whose first word begins with # do nothing.
        if (w.Count == 0 || w[0].StartsWith("#"))
            return;
        try
        {
            switch (w[0])
            {
                case "load": SceneManager.LoadScene(w[1]); break;
                case "frames": Host.Frames(int.Parse(w[1], Inv)); break;
                // Seconds become frames at the fixed step: wait 0.5 gives 0.5 / 0.02 = 25 frames.
                case "wait": Host.Frames((int)Math.Round(float.Parse(w[1], Inv) / Time.deltaTime)); break;
                case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
                case "down": Host.Press(Key(w[1])); break;
                case "up": Host.Release(Key(w[1])); break;
                // Press, one frame, release, so the key is held for exactly one stepped frame.
                case "key":
                    Host.Press(Key(w[1]));
                    Host.Frame();
                    Host.Release(Key(w[1]));
                    break;
                case "click": Click(w[1]); break;
                case "type":
                    var field = Find(w[1]);
                    // An object found without an InputField is reported here. A missing object was
                    // already reported by Find, so that case is silent.
                    if (field != null && field.GetComponent<InputField>() == null)
                        Console.WriteLine("no input field named " + w[1]);
                    else if (field != null)
                        field.GetComponent<InputField>().text = Rest(line, 2);
                    break;
                case "send":
                    var target = Find(w[1]);
                    if (target != null)
                        target.SendMessage(w[2], w.Count > 3 ? Arg(w[3]) : null);
                    break;
                case "touch":
                case "part":
                    var a = Find(w[1]);
                    var b = Find(w[2]);
                    if (a != null && b != null)
                    {
                        if (w[0] == "touch")
                            Host.Touch(a, b);
                        else
                            Host.Part(a, b);
                    }
                    break;
                case "move":
                    var moved = Find(w[1]);
                    if (moved != null)
                        moved.transform.position = new Vector3(Number(w[2]), Number(w[3]), moved.transform.position.z);
                    break;
                case "show":
                    var shown = Find(w[1]);
                    if (shown != null)
                        Show(shown, "");
                    break;
                case "list":
                    // Only root objects start a walk; List prints each one's children below it.
                    foreach (var go in Host.Objects.Where(g => g.transform.parent == null))
                        List(go, "");
                    Console.WriteLine("cursor: " + (Host.CursorTexture == null ? "none" : Host.CursorTexture.name));
                    break;
                default:
                    Console.WriteLine("unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("cannot read: " + line);
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, Inv);
    }

    static KeyCode Key(string s)
    {
        // Case-insensitive, so escape and ESCAPE both give KeyCode.Escape.
        return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
    }

    static object Arg(string s)
    {
        bool b;
        float f;
        // Bool is tried before float so true stays a bool; anything that is neither is passed on
        // as the string.
        if (bool.TryParse(s, out b))
            return b;
        if (float.TryParse(s, NumberStyles.Float, Inv, out f))
            return f;
        return s;
    }

    /// <summary>
    /// The line from its n-th word on, unquoted.
    /// </summary>
    static string Rest(string line, int n)
    {
        string rest = line.TrimStart();
        for (int i = 0; i < n; i++)
        {
            // For type "Stamp Type" hello world with n = 2, the first pass cuts at the space after
            // type. The second cuts at index 12, just past the closing quote, leaving hello world.
            // A missing space or closing quote makes end -1 or 0, and the rest becomes empty.
            int end = rest[0] == '"' ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
            rest = end <= 0 ? "" : rest.Substring(end).TrimStart();
        }
        // One pair of enclosing quotes is removed, so a quoted text keeps leading spaces that
        // TrimStart would otherwise drop.
        return rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"' ? rest.Substring(1, rest.Length - 2) : rest;
    }

    /// <summary>
    /// An object by name, NAME#2 being the second of that name in creation order.
    /// </summary>
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        int n = 1;
        // TryParse sets n to 0 when it fails, hence the else: A#b keeps its whole name with n = 1,
        // and a name that starts with # is never split. Wheel#2 becomes Wheel with n = 2, and
        // Skip(1) passes over the first Wheel.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
            name = name.Substring(0, hash);
        else
            n = 1;
        // With n of 0 or less, Skip drops nothing and the first match is returned.
        var found = Host.Objects.Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
        if (found == null)
            Console.WriteLine("no object named " + name + (n > 1 ? "#" + n : ""));
        return found;
    }

    /// <summary>
    /// A pointer presses only a button that is shown. What its listeners throw is logged, as the
    /// event system does, and the run goes on.
    /// </summary>
    static void Click(string name)
    {
        // Only objects active in the hierarchy are searched. A button matches by its object's name
        // or by the text of the first Text on it or its active children, and the first match in
        // Host.Objects order wins.
        var button = Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null &&
            (b.name == name || b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == name));
        if (button == null)
        {
            Console.WriteLine("no button named " + name);
            return;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // Printed through Debug.LogError as Error: type: message (class.method), naming the
            // method where the exception was thrown.
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")");
        }
    }

    static void List(GameObject go, string indent)
    {
        // Only an object that is switched off itself is marked; children under an inactive parent
        // show no mark. Each level is indented two more spaces.
        Console.WriteLine(indent + go.name + (go.activeSelf ? "" : " (inactive)"));
        for (int i = 0; i < go.transform.childCount; i++)
            List(go.transform.GetChild(i).gameObject, indent + "  ");
    }

    static void Show(GameObject go, string indent)
    {
        var t = go.transform;
        // Only the z angle is shown, with up to two decimals; position uses Vector3's own text.
        Console.WriteLine(string.Format(Inv, "{0}{1}: active {2}, position {3}, angle {4:0.##}, layer {5}, tag {6}",
            indent, go.name, go.activeSelf, t.position, t.eulerAngles.z, go.layer, go.tag));
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            Console.WriteLine(indent + "  " + c.GetType().Name + Members(c));
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// The component's fields and public properties that print plainly.
    /// </summary>
    static string Members(Component c)
    {
        var text = new StringBuilder();
        // The member walk below stops at Behaviour, so enabled is added here for every Behaviour.
        if (c is Behaviour)
            text.Append(" enabled=" + Format(((Behaviour)c).enabled));
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Walks from the concrete type up through its base types, stopping before MonoBehaviour,
        // Behaviour or Component. DeclaredOnly lists each member once, at the level that declares
        // it; for a SpriteRenderer that is SpriteRenderer and then Renderer.
        for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
        {
            // Compiler-made backing fields, whose names contain <, are skipped. Engine types show
            // only public fields, while script types show private ones too.
            foreach (var f in type.GetFields(flags).Where(f => !f.Name.Contains("<") && (f.IsPublic || type.Assembly != typeof(Component).Assembly)))
                Append(text, f.Name, () => f.GetValue(c));
            // Only properties with a public getter and no index parameters, so indexers are never
            // called.
            foreach (var p in type.GetProperties(flags).Where(p => p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0))
                Append(text, p.Name, () => p.GetValue(c));
        }
        return text.ToString();
    }

    static void Append(StringBuilder text, string name, Func<object> get)
    {
        string value;
        try
        {
            // A getter that throws reaches here wrapped in TargetInvocationException, and the
            // member is left out. A value that Format cannot print comes back null and is also
            // left out.
            value = Format(get());
        }
        catch (TargetInvocationException)
        {
            return;
        }
        if (value != null)
            text.Append(" " + name + "=" + value);
    }

    static string Format(object value)
    {
        // A null value prints as the word null; a null return instead means the value is left out.
        if (value == null)
            return "null";
        if (value is string)
            return "\"" + ((string)value).Replace("\n", "\\n") + "\"";
        // The assembly check applies only to ValueType, since && binds tighter than ||. Engine
        // structs such as Vector3 print with their own ToString, while value types from scripts
        // fall through.
        if (value is bool || value is Enum || value is Material || value is ValueType && value.GetType().Assembly == typeof(Component).Assembly)
            return value.ToString();
        // Other primitive numbers get at most three decimals: 1.23456 prints as 1.235 and 5 as 5.
        if (value is IFormattable && value.GetType().IsPrimitive)
            return ((IFormattable)value).ToString("0.###", Inv);
        if (value is UnityEngine.Object)
            return (UnityEngine.Object)value == null ? "null" : ((UnityEngine.Object)value).name;
        if (value is IEnumerable && !(value is IDictionary))
        {
            var items = ((IEnumerable)value).Cast<object>().Select(Format).ToList();
            // Strings were handled above, so this covers arrays and lists. A belt's frames print
            // as [Belt 1, Belt 2, Belt 3], and one unprintable item leaves the whole member out.
            return items.Contains(null) ? null : "[" + string.Join(", ", items) + "]";
        }
        // Any other class value, such as a container holding a reference, is left out.
        return null;
    }
}
