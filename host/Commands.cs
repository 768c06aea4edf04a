// The player's input as typed commands, and what the host prints back. The tests drive the game through it too.
using System.Collections;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each Run call reads one typed line and either drives input and frames or reaches a game member
/// by reflection; the reply is the text to print, empty for commands that only act.
/// </summary>
public static class Commands
{
    // Registers every scene in build order and builds the first one
    public static void Start(string scene)
    {
        Engine.Reset();
        Engine.SceneLoaded += name => System.Console.WriteLine("scene: " + name);
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    public static string Run(string line)
    {
        // Everything from the first '#' on is dropped, so "tap Space # jump" runs as "tap Space",
        // and a line that is only a remark returns empty.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // Splits into at most two parts, the command and the rest: "mouse 10 20" gives "mouse" and
        // "10 20", so commands that read several words split the rest themselves.
        string[] words = line.Trim().Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames":
                Engine.Frames(int.Parse(rest));
                return "";
            case "hold":
            case "release":
                Input.SetKey(Key(rest), words[0] == "hold");
                return "";
            case "tap":
                // The key is down for exactly one frame; the release is set after that frame, so
                // only the next frame that runs sees it.
                Input.SetKey(Key(rest), true);
                Engine.Frame();
                Input.SetKey(Key(rest), false);
                return "";
            case "mouse":
                string[] xy = rest.Split(' ');
                Input.SetMousePosition(Number(xy[0]), Number(xy[1]));
                return "";
            case "scroll":
                Input.Scroll(Number(rest));
                Engine.Frame();
                return "";
            case "ui":
                // Only the word on turns it on; off or any other word turns it off.
                EventSystem.PointerOverUI = rest.Trim() == "on";
                return "";
            case "call":
                return Call(rest);
            case "type":
                return Type(rest);
            case "set":
                return Set(rest);
            case "touch":
                return Touch(rest);
            case "get":
                return Get(rest);
            case "show":
                return Show();
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>
    /// Case is ignored, so space and Space name the same key; an unknown name makes Enum.Parse
    /// throw.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)System.Enum.Parse(typeof(KeyCode), name.Trim(), true);

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A type of the game's scripts or of the engine, by its name
    static System.Type FindType(string name)
    {
        // The game's scripts are searched before the engine and the path library, and the first
        // type whose short or full name matches wins, so a short name found in two places resolves
        // to the earlier assembly.
        foreach (Assembly a in new[] { typeof(LevelEditor).Assembly, typeof(Object).Assembly, typeof(PathCreation.PathCreator).Assembly })
        {
            foreach (System.Type t in a.GetTypes())
            {
                if (t.Name == name || t.FullName == name) return t;
            }
        }
        throw new System.ArgumentException("no type " + name);
    }

    // "Type.member rest" into the type, the first active component of it (null for a static), the member and the rest
    static (System.Type type, object target, string member, string rest) Target(string text)
    {
        string[] words = text.Trim().Split(' ', 2);
        // The last dot splits type from member, so "A.B.c" gives type A.B and member c; the first
        // word must hold a dot.
        int dot = words[0].LastIndexOf('.');
        System.Type type = FindType(words[0].Substring(0, dot));
        // Only components are looked up, and FindObjectOfType with false skips inactive objects,
        // so the prefabs under the inactive holder in Scenes are never the target; for a type that
        // is not a component the target stays null and only static members work.
        object target = typeof(Component).IsAssignableFrom(type) ? Object.FindObjectOfType(type, false) : null;
        return (type, target, words[0].Substring(dot + 1), words.Length > 1 ? words[1] : "");
    }

    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

    /// <summary>
    /// Strings are kept untrimmed, enum names ignore case, and the rest go through
    /// Convert.ChangeType, so "3" fits an int and "1.5" a float.
    /// </summary>
    static object Parse(string text, System.Type type)
    {
        if (type == typeof(string)) return text;
        if (type.IsEnum) return System.Enum.Parse(type, text, true);
        return System.Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
    }

    static string Call(string text)
    {
        var (type, target, member, rest) = Target(text);
        // Takes the first method of that name that can run: a static, or an instance method when a
        // component was found; with overloads it is the first that reflection lists.
        MethodInfo method = type.GetMethods(Members).First(m => m.Name == member && (m.IsStatic || target != null));
        ParameterInfo[] parameters = method.GetParameters();
        // Only the first parameter is filled, from the whole rest; a method without parameters
        // ignores the rest.
        object[] args = parameters.Length == 0 ? null : new[] { Parse(rest, parameters[0].ParameterType) };
        object result = method.Invoke(method.IsStatic ? null : target, args);
        // A returned IEnumerator is started as a coroutine on the found component, so its steps
        // run in later frames rather than now.
        if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        return "";
    }

    static object Value(System.Type type, object target, string member)
    {
        FieldInfo field = type.GetField(member, Members);
        if (field != null) return field.GetValue(field.IsStatic ? null : target);
        PropertyInfo property = type.GetProperty(member, Members);
        return property.GetValue(property.GetMethod.IsStatic ? null : target);
    }

    static string Type(string text)
    {
        var (type, target, member, rest) = Target(text);
        // The field's text is selected and typed over
        var field = (TMP_InputField)Value(type, target, member);
        field.text = "";
        field.Type(rest);
        return "";
    }

    static string Set(string text)
    {
        var (type, target, member, rest) = Target(text);
        FieldInfo field = type.GetField(member, Members);
        object held = field.GetValue(field.IsStatic ? null : target);
        // A field holding a slider, toggle or dropdown keeps its control and only the control's
        // own value changes (a number, true or false, an index); any other field gets a new value
        // parsed to its type.
        if (held is Slider slider) slider.value = Number(rest);
        else if (held is Toggle toggle) toggle.isOn = bool.Parse(rest);
        else if (held is TMP_Dropdown dropdown) dropdown.value = int.Parse(rest);
        else field.SetValue(field.IsStatic ? null : target, Parse(rest, field.FieldType));
        return "";
    }

    static string Touch(string text)
    {
        // The last word is the event and the words before it the object's name, so "touch Play
        // Button down" touches the object named Play Button.
        string[] words = text.Trim().Split(' ');
        string name = string.Join(" ", words.Take(words.Length - 1));
        GameObject go = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == name);
        var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = go } };
        // Every behaviour on that object that handles the event gets it; handlers on its parents
        // are not called, and a last word other than down, up or exit reaches none.
        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
        {
            if (words[^1] == "down") (b as IPointerDownHandler)?.OnPointerDown(data);
            if (words[^1] == "up") (b as IPointerUpHandler)?.OnPointerUp(data);
            if (words[^1] == "exit") (b as IPointerExitHandler)?.OnPointerExit(data);
        }
        return "";
    }

    static string Get(string text)
    {
        var (type, target, member, _) = Target(text);
        return Format(Value(type, target, member));
    }

    static string Format(object value)
    {
        // A two-dimensional int array prints one line per first index, with numbers split by
        // spaces: a 2 by 3 grid of 1 to 6 gives "1 2 3" then "4 5 6", and a grid with no rows
        // prints (empty).
        if (value is int[,] grid)
        {
            var rows = new StringBuilder();
            for (int i = 0; i < grid.GetLength(0); i++)
            {
                if (i > 0) rows.AppendLine();
                for (int j = 0; j < grid.GetLength(1); j++) rows.Append(j > 0 ? " " : "").Append(grid[i, j]);
            }
            return rows.Length == 0 ? "(empty)" : rows.ToString();
        }
        // Other collections, but not strings, print their items through Format joined by commas,
        // so a list of 1 and 2 gives "1, 2".
        if (value is IEnumerable list && !(value is string)) return string.Join(", ", list.Cast<object>().Select(Format));
        return System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
    }

    static string Show()
    {
        var text = new StringBuilder("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (TextMeshProUGUI t in Object.FindObjectsOfType<TextMeshProUGUI>()) text.Append("\ntext ").Append(t.name).Append(": ").Append(t.text);
        foreach (TMP_InputField f in Object.FindObjectsOfType<TMP_InputField>()) text.Append("\ninput ").Append(f.name).Append(": ").Append(f.text);
        foreach (Slider s in Object.FindObjectsOfType<Slider>()) text.Append("\nslider ").Append(s.name).Append(": ").Append(Format(s.value));
        foreach (Toggle t in Object.FindObjectsOfType<Toggle>()) text.Append("\ntoggle ").Append(t.name).Append(": ").Append(t.isOn);
        return text.ToString();
    }
}
