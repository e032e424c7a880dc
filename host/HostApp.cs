using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host that does the editor's part: builds the scenes and passes the player's clicks and typing
/// to the game's own handlers (commands of README.md).
/// </summary>
public static class HostApp
{
    public static void Start(string dataPath = null)
    {
        Engine.ResourcesPath = FindResources();
        Engine.DataPath = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "factory-game");
        Directory.CreateDirectory(Engine.DataPath);
        Engine.BuildScenes = new List<string> { "MainScene", "GameScene" };
        Engine.SceneBuilder = BuildScene;
        Engine.Boot();
        Engine.LoadScene("MainScene");
        Engine.Step();
    }

    static void BuildScene(string name)
    {
        if (name == "MainScene") MainScene.Build();
        else if (name == "GameScene") GameScene.Build();
        else throw new ArgumentException("unknown scene " + name);
    }

    static string FindResources()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(path)) return path;
            }
        }
        throw new DirectoryNotFoundException("src/Resources");
    }

    /// <summary>Runs one command line and returns what it printed besides the game's own log.</summary>
    public static string Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        try
        {
            switch (parts[0])
            {
                case "call":
                    {
                        int dot = parts[1].LastIndexOf('.');
                        Component target = Find(parts[1].Substring(0, dot));
                        string arg = parts.Length > 2 ? parts[2] : null;
                        string[] words = arg == null ? new string[0] : arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                            .Where(m => m.Name == parts[1].Substring(dot + 1) && (m.GetParameters().Length <= (arg == null ? 0 : 1)
                                || m.GetParameters().Length == words.Length))
                            .OrderByDescending(m => m.GetParameters().Length == words.Length ? 9 : m.GetParameters().Length).FirstOrDefault()
                            ?? throw new ArgumentException("no method " + parts[1]);
                        object[] args = method.GetParameters().Select((p, i) => Convert(method.GetParameters().Length > 1 ? words[i] : arg, p.ParameterType)).ToArray();
                        object result = method.Invoke(target, args);
                        Engine.Step();
                        return result == null ? "" : result.ToString();
                    }
                case "set":
                    {
                        int dot = parts[1].LastIndexOf('.');
                        Component target = Find(parts[1].Substring(0, dot));
                        SetValue(target, parts[1].Substring(dot + 1), parts.Length > 2 ? parts[2] : "");
                        Engine.Step();
                        return "";
                    }
                case "mouse":
                    {
                        string[] xy = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Input.SetMousePosition(new Vector3(Float(xy[1]), Float(xy[2]), 0));
                        if (xy.Length > 3) Input.SetMouseButton(0, xy[3] == "down");
                        Engine.Step();
                        return "";
                    }
                case "key":
                    {
                        string[] key = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), key[1]);
                        Input.SetKey(code, key.Length < 3 || key[2] == "down");
                        Engine.Step();
                        if (key.Length < 3)
                        {
                            Input.SetKey(code, false);
                            Engine.Step();
                        }
                        return "";
                    }
                case "touch":
                    {
                        string[] touch = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Input.ClearTouches();
                        TouchPhase phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), touch[3], true);
                        Input.AddTouch(new Touch { position = new Vector2(Float(touch[1]), Float(touch[2])), phase = phase });
                        if (touch.Length > 6) Input.AddTouch(new Touch { fingerId = 1, position = new Vector2(Float(touch[4]), Float(touch[5])), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), touch[6], true) });
                        Engine.Step();
                        if (phase == TouchPhase.Ended) Input.ClearTouches();
                        return "";
                    }
                case "wait":
                    Engine.Run(Float(parts[1]));
                    return "";
                case "show":
                    return Show(Find(parts[1]));
                case "list":
                    {
                        StringBuilder sb = new StringBuilder();
                        List<Component> all = Live(parts[1]);
                        for (int i = 0; i < all.Count; i++)
                            sb.AppendLine(parts[1] + "#" + i + " " + all[i].gameObject.name + (all[i].gameObject.activeInHierarchy ? "" : " (inactive)"));
                        return sb.ToString().TrimEnd();
                    }
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
                default:
                    return "unknown command: " + parts[0];
            }
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return "error: " + e.Message;
        }
    }

    static float Float(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static Type ComponentType(string name)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
            if (type != null) return type;
        }
        throw new ArgumentException("no component type " + name);
    }

    static List<Component> Live(string typeName)
    {
        Type type = ComponentType(typeName);
        return Engine.SceneObjects().SelectMany(go => go.GetComponents<Component>()).Where(type.IsInstanceOfType).ToList();
    }

    /// <summary>"Type" or "Type#n": the n-th live instance, active ones first.</summary>
    public static Component Find(string reference)
    {
        string[] parts = reference.Split('#');
        List<Component> all = Live(parts[0]).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToList();
        int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        if (index >= all.Count) throw new ArgumentException("no " + reference);
        return all[index];
    }

    static object Convert(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (typeof(Component).IsAssignableFrom(type)) return Find(text);
        if (type == typeof(GameObject)) return Find(text).gameObject;
        if (type == typeof(UnityEngine.EventSystems.PointerEventData)) return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(bool)) return text == "1" || text.ToLower() == "true";
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void SetValue(Component target, string name, string text)
    {
        Type type = target.GetType();
        FieldInfo field = null;
        for (Type t = type; t != null && field == null; t = t.BaseType)
            field = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        object current = field != null ? field.GetValue(target) : type.GetProperty(name)?.GetValue(target);
        switch (current)
        {
            case InputField input:
                input.text = text;
                input.onEndEdit.Invoke(text);
                return;
            case Slider slider: slider.value = Float(text); return;
            case Toggle toggle: toggle.isOn = (bool)Convert(text, typeof(bool)); return;
            case Dropdown dropdown: dropdown.value = int.Parse(text); return;
        }
        if (field != null) field.SetValue(target, Convert(text, field.FieldType));
        else
        {
            PropertyInfo property = type.GetProperty(name) ?? throw new ArgumentException("no field " + name);
            property.SetValue(target, Convert(text, property.PropertyType));
        }
    }

    /// <summary>The component's screen: its texts, inputs, values and active state.</summary>
    static string Show(Component target)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(target.gameObject.name + (target.gameObject.activeInHierarchy ? " (active)" : " (inactive)"));
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (field.Name.Contains("<")) continue;
                string value = Describe(field.GetValue(target), field.FieldType);
                if (value != null) sb.AppendLine("  " + field.Name + ": " + value);
            }
            foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (property.GetIndexParameters().Length > 0 || property.GetMethod == null) continue;
                try
                {
                    string value = Describe(property.GetValue(target), property.PropertyType);
                    if (value != null) sb.AppendLine("  " + property.Name + ": " + value);
                }
                catch (Exception) { }
            }
        }
        return sb.ToString().TrimEnd();
    }

    static string Describe(object value, Type type)
    {
        switch (value)
        {
            case Text text: return "\"" + text.text + "\"" + (text.gameObject.activeInHierarchy ? "" : " (hidden)");
            case InputField input: return "[" + input.text + "]";
            case Slider slider: return slider.value.ToString(CultureInfo.InvariantCulture);
            case Toggle toggle: return toggle.isOn ? "on" : "off";
            case Dropdown dropdown: return "#" + dropdown.value;
            case GameObject go: return go.activeInHierarchy ? "active" : "inactive";
            case string s: return "\"" + s + "\"";
            case IList list when !(value is Array a && a.Rank > 1): return "(" + list.Count + " items)";
        }
        if (value != null && (type.IsPrimitive || type.IsEnum || type == typeof(DateTime)))
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        return null;
    }
}
