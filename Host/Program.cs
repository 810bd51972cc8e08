// The host's start: loads a scene (Loading unless another is named), runs frames and reads commands from standard
// input, one a line: click PATH, type PATH TEXT, key NAME, call PATH Component.Method [args], wait SECONDS,
// show [PATH] (the texts of Texts and InputFields), quit. PATH is an object's path from the scene root, e.g. Canvas/TopPanel/SettingPanel/Exit,
// where NAME#N is the N-th of the same-named children;
// Component.field.Method calls a method of what a component holds, e.g. `call Canvas/Fight StartBattle.player.AddExp 500`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private static bool quit;

    public static int Main(string[] args)
    {
        Scenes.Setup(args.Length > 1 ? args[1] : "save");
        // CCDK keeps its records in this folder, taken relative to the working folder.
        System.IO.Directory.CreateDirectory("F:/MainGodSp2018/MainGodSp/Assets/WebPlayerTemplates/XML");
        Application.quitting += () => quit = true;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Loading");
        EngineLoop.Run(1);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            EngineLoop.Frame();
        }
        return 0;
    }

    public static void Execute(string line)
    {
        var word = line.Split(' ')[0];
        var rest = line.Length > word.Length ? line.Substring(word.Length + 1) : string.Empty;
        switch (word)
        {
            case "":
                break;
            case "click":
                Click(Resolve(rest, out rest));
                break;
            case "type":
                Resolve(rest, out rest).GetComponent<InputField>().text = rest;
                break;
            case "key":
                Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "call":
                Call(Resolve(rest, out rest), rest);
                break;
            case "wait":
                EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(rest.Length > 0 ? Resolve(rest, out rest) : null);
                break;
            case "quit":
                quit = true;
                break;
            default:
                Console.WriteLine("unknown command: " + word);
                break;
        }
    }

    /// <summary>Selects the object, as the event system does on a click, and invokes its button's listeners.</summary>
    public static void Click(GameObject go)
    {
        // Outside the editor GoldFinger removes itself, and with it the only way to its panel.
        if (Path(go).StartsWith("Canvas/GoldFinger/") && UnityEngine.Object.FindObjectOfType<GoldFinger>() == null) throw new InvalidOperationException("the cheat panel is gone");
        EventSystem.current.SetSelectedGameObject(go);
        go.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The object at the longest leading part of text that is a path; the remaining words are handed back.</summary>
    public static GameObject Resolve(string text, out string rest)
    {
        var words = text.Split(' ');
        for (int n = words.Length; n > 0; n--)
        {
            var go = Lookup(string.Join(" ", words.Take(n)));
            if (go != null)
            {
                rest = string.Join(" ", words.Skip(n));
                return go;
            }
        }
        throw new ArgumentException("no object at " + text);
    }

    /// <summary>Walks existing objects only, active or not; NAME#N is the N-th child of that name.</summary>
    private static GameObject Lookup(string path)
    {
        var parts = path.Trim('/').Split('/');
        var go = Roots().FirstOrDefault(r => r.name == parts[0]);
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            var name = parts[i];
            int hash = name.LastIndexOf('#'), n;
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) n = 1;
            else name = name.Substring(0, hash);
            go = Children(go).Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
        }
        return go;
    }

    private static IEnumerable<GameObject> Roots()
    {
        return new[] { "Canvas", "GameObjectBU", "Main Camera" }.Select(GameObject.Find).Where(g => g != null);
    }

    private static IEnumerable<GameObject> Children(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++) yield return go.transform.GetChild(i).gameObject;
    }

    private static void Call(GameObject go, string text)
    {
        // The loading scene waits on the signature check; nothing may go past it from here.
        if (UnityEngine.Object.FindObjectOfType<Loading>() != null) throw new InvalidOperationException("the loading scene stops at the signature check");
        var words = text.Split(' ');
        var target = words[0].Split('.');
        object component = go.GetComponents<MonoBehaviour>().First(c => c.GetType().Name == target[0]);
        // Component.field.Method reaches an object the component holds, e.g. StartBattle.player.AddExp.
        for (int i = 1; i < target.Length - 1; i++)
        {
            component = component.GetType().GetField(target[i]).GetValue(component);
        }
        var given = words.Skip(1).Where(w => w.Length > 0).ToArray();
        var method = component.GetType().GetMethods().First(m => m.Name == target[target.Length - 1]
            && (m.GetParameters().Count(p => !p.IsOptional) <= given.Length && given.Length <= m.GetParameters().Length
                || m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string[])));
        var parameters = method.GetParameters();
        // A string[] parameter takes all the words; missing optional arguments take their defaults.
        var args = parameters.Length == 1 && parameters[0].ParameterType == typeof(string[]) ? new object[] { given }
            : parameters.Select((p, i) => i >= given.Length ? p.DefaultValue : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, given[i])
                : Convert.ChangeType(given[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(component, args);
        if (result != null) Console.WriteLine(result);
    }

    private static void Show(GameObject under)
    {
        foreach (var root in under != null ? new[] { under } : Roots())
        {
            Print(root, Path(root));
        }
    }

    private static void Print(GameObject go, string path)
    {
        if (!go.activeSelf) return;
        var text = go.GetComponents<Text>().Select(t => t.text).Concat(go.GetComponents<InputField>().Select(t => t.text)).FirstOrDefault();
        if (!string.IsNullOrEmpty(text)) Console.WriteLine(path + ": " + text);
        foreach (var child in Children(go)) Print(child, path + "/" + child.name);
    }

    private static string Path(GameObject go)
    {
        var names = new List<string>();
        for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }
}
