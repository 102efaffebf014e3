/*
 * Drives the game from text commands. Main builds the scene through Scene.Start, then reads
 * standard input line by line, drops anything after '#' and hands each non-empty line to Run. Run
 * splits the line with Words, locates objects through Find and acts on them through key and axis
 * input, reflection (Click, SetMember) or a printout (Show), stepping Engine frames after every
 * command except show. Each step runs inside Print, which captures console output and writes it
 * back with runs of equal lines collapsed. Typed numbers go through Parse with the invariant
 * culture, so "0.5" reads the same under any system locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xamin;

/// <summary>
/// The start: builds the scene, then reads commands from standard input, one a line, and after each
/// prints what the game printed. See README.md for the commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The scene's startup output goes through Print as well, so its repeated lines are
        // collapsed like those of any command.
        Print(() => Scene.Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Everything from the first '#' on is dropped, so "wait 5 # settle" becomes "wait 5";
            // this happens before Words sees quotes, so a '#' inside quotes is cut too.
            line = line.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // The lambda reads line while Print runs it, before the next ReadLine, so it always
            // sees this iteration's command.
            Print(() => Run(line));
        }
    }

    /// <summary>Runs the action and prints its output, a run of equal lines as one with its count.</summary>
    static void Print(Action action)
    {
        // The game's writes go to a StringWriter so they can be post-processed; the finally puts
        // the real writer back even when the action throws.
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Out still points at the capture buffer here, so an error message appears in order
            // with the other output and the read loop carries on.
            Console.WriteLine(e.Message);
        }
        finally
        {
            Console.SetOut(original);
        }
        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // i advances by the length of each run: lines "a", "a", "a", "b" print "a (x3)" and then
        // "b".
        for (int i = 0; i < lines.Length;)
        {
            int n = 1;
            while (i + n < lines.Length && lines[i + n] == lines[i]) n++;
            Console.WriteLine(n > 1 ? $"{lines[i]} (x{n})" : lines[i]);
            i += n;
        }
    }

    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>Runs one command: key, hold, release, axis, wait, click, set, select or show.</summary>
    public static void Run(string line)
    {
        var words = Words(line);
        // Reads an optional frame count at the given word, defaulting to 1: "wait" steps one
        // frame, "wait 30" steps thirty.
        int Count(int index) => words.Count > index ? int.Parse(words[index], Invariant) : 1;
        switch (words[0])
        {
            // Holds the key for Count(2) frames, then releases it and steps one more frame so the
            // release is seen; "key Space 3" holds Space for three frames.
            case "key":
                Input.Hold(Key(words[1]), true);
                Engine.Step(Count(2));
                Input.Hold(Key(words[1]), false);
                Engine.Step();
                break;
            // The key stays in the new state for later commands; only one frame is stepped.
            case "hold":
            case "release":
                Input.Hold(Key(words[1]), words[0] == "hold");
                Engine.Step();
                break;
            // The axis keeps its value for Count(3) frames and is then zeroed without a further
            // step.
            case "axis":
                Input.SetAxis(words[1], float.Parse(words[2], Invariant));
                Engine.Step(Count(3));
                Input.SetAxis(words[1], 0);
                break;
            case "wait":
                Engine.Step(Count(1));
                break;
            case "click":
                // Without a fourth word Click looks only for parameterless methods; with one, only
                // for single-parameter methods.
                Click(Find(words[1]), words[2], words.Count > 3 ? words[3] : null);
                Engine.Step();
                break;
            case "set":
                SetMember(Find(words[1]), words[2], words[3]);
                Engine.Step();
                break;
            case "select":
                // Invokes the chosen button's action directly, whether or not the menu is open.
                Find(words[1]).GetComponent<CircleSelector>().Buttons[int.Parse(words[2], Invariant)].GetComponent<Xamin.Button>().action.Invoke();
                Engine.Step();
                break;
            case "show":
                Show(Find(words[1]));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Splits on spaces, skipping runs of them; a word that starts with a double quote runs to the
    /// next quote, so `set X name "a b"` yields four words, the last "a b". An unclosed quote runs
    /// to the end of the line.
    /// </summary>
    static List<string> Words(string line)
    {
        var words = new List<string>();
        for (int i = 0; i < line.Length;)
        {
            if (line[i] == ' ') { i++; continue; }
            char end = line[i] == '"' ? '"' : ' ';
            int start = end == '"' ? i + 1 : i;
            int stop = line.IndexOf(end, start);
            if (stop < 0) stop = line.Length;
            words.Add(line.Substring(start, stop - start));
            // Skips the space or closing quote that ended the word; `"a"b` therefore gives "a" and
            // then "b".
            i = stop + 1;
        }
        return words;
    }

    static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode key) ? key : throw new ArgumentException("unknown key: " + name);

    /// <summary>A GameObject by name, or a path of names such as WomenCapsule(Clone)/_AllManager; inactive ones too.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // Several objects can share the first name; each is tried in Engine.Objects order, and the
        // first whose whole path resolves wins.
        foreach (var go in Engine.Objects.Where(o => o.name == names[0]))
        {
            var t = go.transform;
            for (int i = 1; i < names.Length && t != null; i++)
                t = Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == names[i]);
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object named " + path);
    }

    static void Click(GameObject go, string method, string arg)
    {
        int arity = arg == null ? 0 : 1;
        foreach (var c in go.GetComponents<Component>())
        {
            // Components are tried in order, and within one the first public method with this name
            // and parameter count is used.
            var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == arity);
            if (m == null) continue;
            try
            {
                m.Invoke(c, arity == 0 ? null : new[] { Parse(arg, m.GetParameters()[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                // Exceptions thrown inside the called method arrive wrapped, so the inner one is
                // printed; a Parse failure is not caught here and reaches Print's handler.
                Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
            // Returns after the first match even when it threw, so only one component's method is
            // ever called.
            return;
        }
        throw new ArgumentException($"{go.name} has no method {method}");
    }

    static void SetMember(GameObject go, string member, string value)
    {
        foreach (var c in go.GetComponents<Component>())
        {
            // Per component, a public field is tried before a writable property; a read-only
            // property falls through to the next component.
            if (c.GetType().GetField(member) is FieldInfo f)
            {
                f.SetValue(c, Parse(value, f.FieldType));
                return;
            }
            if (c.GetType().GetProperty(member) is PropertyInfo p && p.CanWrite)
            {
                p.SetValue(c, Parse(value, p.PropertyType));
                return;
            }
        }
        throw new ArgumentException($"{go.name} has no member {member}");
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text, Invariant);
        if (type == typeof(float)) return float.Parse(text, Invariant);
        // Other types are read as comma-separated floats: "1,0,0" as a Color is opaque red with
        // alpha 1, and "1,0,0,0.5" sets alpha 0.5. Non-numeric text throws a FormatException here,
        // before the type checks.
        var n = text.Split(',').Select(s => float.Parse(s, Invariant)).ToArray();
        if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
        if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
        throw new ArgumentException($"cannot read {text} as {type.Name}");
    }

    static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Material) || t == typeof(Material[]);

    /// <summary>
    /// Material arrays are joined with ", "; other values use the invariant culture, so floats
    /// print with '.'.
    /// </summary>
    static string Text(object value) => value is Material[] list ? string.Join(", ", list.Select(m => m.ToString())) : Convert.ToString(value, Invariant);

    /// <summary>Prints the object, its children and each component's public values of simple types.</summary>
    static void Show(GameObject go)
    {
        var t = go.transform;
        Console.WriteLine($"{go.name}: active {go.activeInHierarchy} (self {go.activeSelf}), tag {go.tag}, parent {(t.parent == null ? "none" : t.parent.name)}, "
            + $"position {t.position}, local position {t.localPosition}, euler angles {t.eulerAngles}");
        if (t.childCount > 0) Console.WriteLine("  children: " + string.Join(", ", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name)));
        foreach (var c in go.GetComponents<Component>())
        {
            // The Transform is skipped because the header line already prints its values.
            if (c is Transform) continue;
            var values = new List<string>();
            var flags = BindingFlags.Instance | BindingFlags.Public;
            foreach (var f in c.GetType().GetFields(flags).Where(f => Simple(f.FieldType)))
                values.Add($"{f.Name}={Text(f.GetValue(c))}");
            // Properties declared on UnityEngine.Object or Component themselves, such as name and
            // tag, are left out because the header already shows them.
            foreach (var p in c.GetType().GetProperties(flags).Where(p => Simple(p.PropertyType) && p.DeclaringType != typeof(UnityEngine.Object) && p.DeclaringType != typeof(Component)))
                values.Add($"{p.Name}={Text(p.GetValue(c))}");
            Console.WriteLine($"  {c.GetType().Name}: {string.Join(", ", values)}");
        }
    }
}
