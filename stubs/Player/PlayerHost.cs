// Stand-in for the Unity player: boots the first scene with the game's start class, runs frames and plays typed commands.
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Player;

/// <summary>
/// This tells the typed commands `tap`, `hold`, `type`, `back`, `wait`, `focus`, `open`, `show` and
/// `quit` from a real Unity player, which has no command loop. Unlike that player, this host also
/// stops running frames during Settle.
/// </summary>
public sealed class PlayerHost
{
    private readonly TextWriter m_Out;

    public PlayerHost(TextWriter output)
    {
        m_Out = output;
    }

    /// <summary>The game called Application.Quit, or `quit` was typed.</summary>
    public bool Quitted => EngineLoop.QuitRequested;

    /// <summary>Installs the build's StreamingAssets, makes the first scene with the start class and runs its first frames.</summary>
    public void Boot()
    {
        CopyStreamingAssets();
        // The Unity player loads the build's first scene with the objects saved in it. Here the
        // first scene is just one new object that carries GameStart.
        new GameObject("GameStart").AddComponent<GameStart>();
        Settle();
    }

    private static void CopyStreamingAssets()
    {
        string from = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        if (!Directory.Exists(from)) return;
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(Application.streamingAssetsPath, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
    }

    /// <summary>Runs frames until no request is pending, then one more simulated second (waiting again for any request sent in it).</summary>
    public void Settle()
    {
        var limit = DateTime.UtcNow.AddSeconds(60);
        float quiet = 0f;
        // The Unity player keeps running frames until it quits. This loop instead stops after one
        // simulated second with no pending UnityWebRequest, after 60 seconds of wall time, or on
        // quit. A pending request resets the quiet count, so with a frame time of 0.1 s it takes
        // ten quiet frames in a row.
        while (quiet < 1f && DateTime.UtcNow < limit && !Quitted)
        {
            EngineLoop.Frame();
            if (UnityWebRequest.PendingCount > 0)
            {
                quiet = 0f;
                Thread.Sleep(1);
            }
            else
            {
                quiet += EngineLoop.FrameTime;
            }
        }
    }

    public void RunAll(IEnumerable<string> lines)
    {
        foreach (string line in lines)
        {
            Run(line);
            if (Quitted) break;
        }
    }

    /// <summary>Plays one typed command. A game script's exception is logged and the frames go on, as in Unity.</summary>
    public void Run(string line)
    {
        try
        {
            Play(line);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Settle();
        }
    }

    private void Play(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "tap":
                GameObject target = FindActive(arg);
                if (target == null) { m_Out.WriteLine("no active object " + arg); return; }
                EventSystem.Tap(target);
                break;
            case "hold":
                GameObject held = FindActive(arg);
                if (held == null) { m_Out.WriteLine("no active object " + arg); return; }
                PointerEventData press = EventSystem.Press(held);
                EngineLoop.Run(float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                EventSystem.Release(held, press);
                break;
            case "type":
                GameObject field = FindActive(arg);
                InputField input = field != null ? field.GetComponentsInChildren<InputField>().FirstOrDefault() : null;
                if (input == null) { m_Out.WriteLine("no input field " + arg); return; }
                string[] typed = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                input.Type(typed.Length > 2 ? typed[2] : "");
                break;
            case "back":
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                EngineLoop.Run(arg != null ? float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) : 1f);
                break;
            case "focus":
                EngineLoop.SetFocus(arg == "on");
                break;
            case "open":
                Open(arg, words.Skip(2).Select(OpenArg).ToArray());
                break;
            case "show":
                m_Out.Write(Show());
                break;
            case "quit":
                EngineLoop.Quit();
                return;
            default:
                m_Out.WriteLine("unknown command " + words[0]);
                return;
        }
        Settle();
    }

    private void Open(string name, object[] args)
    {
        if (Enum.TryParse(name, out ENUM.GamePanelType panel))
        {
            if (args.Length > 0) PanelManager.Instance.SetPanelInfo(panel, ENUM.PanelType.Main, args);
            PanelManager.Instance.ShowPanel(panel);
        }
        else if (Enum.TryParse(name, out ENUM.PopPanelType pop))
        {
            if (args.Length > 0) PanelManager.Instance.SetPopPanelInfo(pop, args);
            PanelManager.Instance.ShowPopPanel(pop);
        }
        else
        {
            m_Out.WriteLine("no panel " + name);
        }
    }

    /// <summary>An argument of `open`: a whole number as an int, ENUMTYPE.MEMBER as that enum value (as a caller would pass), else the text.</summary>
    private static object OpenArg(string word)
    {
        if (int.TryParse(word, out int number) && number.ToString() == word) return number;
        int dot = word.LastIndexOf('.');
        if (dot > 0)
        {
            Type type = typeof(GamePanel).Assembly.GetTypes().FirstOrDefault(t => t.IsEnum && t.Name == word.Substring(0, dot));
            if (type != null && Enum.TryParse(type, word.Substring(dot + 1), out object value)) return value;
        }
        return word;
    }

    /// <summary>Active objects in tree order.</summary>
    private static IEnumerable<GameObject> ActiveObjects()
    {
        foreach (GameObject root in EngineLoop.Roots().ToList())
            foreach (GameObject go in Walk(root))
                yield return go;
    }

    private static IEnumerable<GameObject> Walk(GameObject go)
    {
        if (go == null || !go.activeSelf) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Walk(go.transform.GetChild(i).gameObject))
                yield return child;
    }

    /// <summary>NAME, A/B for a path, NAME@N for the Nth match.</summary>
    public static GameObject FindActive(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        int nth = 1;
        int at = name.LastIndexOf('@');
        if (at > 0 && int.TryParse(name.Substring(at + 1), out int n)) { nth = n; name = name.Substring(0, at); }
        string[] parts = name.Split('/');
        foreach (GameObject go in ActiveObjects())
        {
            if (Matches(go.transform, parts) && --nth == 0) return go;
        }
        return null;
    }

    private static bool Matches(Transform t, string[] parts)
    {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.name != parts[i]) return false;
        }
        return true;
    }

    /// <summary>The open panels: each active text with its path, input fields and buttons.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject go in ActiveObjects())
        {
            if (!Has<GamePanel>(go)) continue;
            sb.Append("[").Append(go.name).AppendLine("]");
            foreach (GameObject child in Walk(go, go))
            {
                string path = PathOf(child.transform, go.transform);
                InputField input = Has<InputField>(child) ? child.GetComponents<InputField>()[0] : null;
                Text text = Has<Text>(child) ? child.GetComponents<Text>()[0] : null;
                if (input != null) sb.Append("  [input] ").Append(path).Append(" = \"").Append(input.text).AppendLine("\"");
                else if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append("  ").Append(path).Append(": ").AppendLine(text.text);
                if (Has<EventListener>(child) || Has<Button>(child)) sb.Append("  [button] ").AppendLine(path);
            }
        }
        return sb.ToString();
    }

    /// <summary>Looks without adding: GetComponent on a placeholder would add a blank one.</summary>
    private static bool Has<T>(GameObject go)
    {
        return go.GetComponents<T>().Length > 0;
    }

    /// <summary>The active objects under a panel, leaving out the panels nested in it.</summary>
    private static IEnumerable<GameObject> Walk(GameObject go, GameObject panel)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (!child.activeSelf || Has<GamePanel>(child)) continue;
            yield return child;
            foreach (GameObject inner in Walk(child, panel))
                yield return inner;
        }
    }

    private static string PathOf(Transform t, Transform root)
    {
        var names = new List<string>();
        for (; t != null && t != root; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }
}
