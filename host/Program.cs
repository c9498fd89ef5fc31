// The start: loads the game's scene on the engine stand-in, plays its frames on simulated time and takes a
// player's input as lines on standard input. Output is the game's Debug.Log lines plus what `show` prints.
//
//   tap NAME             tap a button (or any object taking pointer clicks) by its GameObject name
//   press X Y | press NAME   press the pointer at a screen point, or on a named object
//   move X Y | move NAME     move the held pointer to a point, or onto a named object
//   release              release the pointer
//   type NAME TEXT       type TEXT into the input field NAME and leave it
//   drag NAME DX         drag the scroll view NAME by DX pixels
//   key K                press key K for one frame
//   wait SECONDS         let the game run
//   show                 print the state and what the screen shows
//   quit
using System;
using System.IO;
using System.Linq;
using System.Text;
using HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static GameObject pressed;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        int i = Array.IndexOf(args, "--data");
        Application.persistentDataPath = System.IO.Path.GetFullPath(i >= 0 && i + 1 < args.Length ? args[i + 1] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        Boot();
        Console.WriteLine("> ready (type commands; 'show' prints the screen)");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Loads the scene and plays until the title shows (or five seconds pass).</summary>
    public static void Boot()
    {
        SceneBuilder.Build();
        for (int f = 0; f < 250 && !StateManager.Instance.NowStateIs(StateManager.Title); f++) EngineHost.Frame();
    }

    public static void Execute(string line)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0], arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : null;
        bool point = arg != null && float.TryParse(arg, out _);
        switch (cmd)
        {
            case "tap":
                var target = Find(arg);
                Send<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
                Send<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
                if (!Send<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e))) throw new Exception(arg + " takes no taps");
                break;
            case "press":
                if (point) Input.SetMouse(Point(arg, rest), true);
                else
                {
                    pressed = Find(arg);
                    Input.SetMouse(Input.mousePosition, true);
                    Send<IPointerDownHandler>(pressed, (h, e) => h.OnPointerDown(e));
                }
                break;
            case "move":
                if (point) Input.SetMouse(Point(arg, rest), Input.GetMouseButton(0));
                else
                {
                    var next = Find(arg);
                    if (pressed != null) Send<IPointerExitHandler>(pressed, (h, e) => h.OnPointerExit(e));
                    Send<IPointerEnterHandler>(next, (h, e) => h.OnPointerEnter(e));
                    pressed = next;
                }
                break;
            case "release":
                Input.SetMouse(Input.mousePosition, false);
                if (pressed != null && pressed) Send<IPointerUpHandler>(pressed, (h, e) => h.OnPointerUp(e));
                pressed = null;
                break;
            case "type":
                Find(arg).GetComponent<InputField>().Type(rest ?? "");
                break;
            case "drag":
                var view = Find(arg);
                var data = new PointerEventData { delta = new Vector2(float.Parse(rest), 0) };
                Send<IBeginDragHandler>(view, (h, e) => h.OnBeginDrag(data));
                Send<IDragHandler>(view, (h, e) => h.OnDrag(data));
                Send<IEndDragHandler>(view, (h, e) => h.OnEndDrag(data));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "wait":
                EngineHost.Run(float.Parse(arg));
                return;
            case "show":
                Console.WriteLine(Screenshot());
                return;
            default:
                throw new Exception("unknown command " + cmd);
        }
        EngineHost.Frame();
    }

    static Vector2 Point(string x, string y) => new Vector2(float.Parse(x), float.Parse(y ?? "0"));

    /// <summary>The active object of that name; NAME#N is the N-th of several with one name.</summary>
    static GameObject Find(string name)
    {
        var parts = (name ?? "").Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == parts[0]).Skip(n - 1).FirstOrDefault()
            ?? throw new Exception("nothing named " + name + " on screen");
    }

    static bool Send<T>(GameObject target, Action<T, PointerEventData> action) where T : IEventSystemHandler
        => ExecuteEvents.Execute<T>(target, new PointerEventData { pointerPress = target }, (h, e) => action(h, (PointerEventData)e));

    /// <summary>The current state and the active texts and buttons, as a person sees the screen.</summary>
    public static string Screenshot()
    {
        var sb = new StringBuilder();
        sb.AppendLine("[screen] state: " + State);
        var player = SingletonMonoBehaviour<GameRuleController>.Instance.Player;
        var model = player.GetComponentInChildren<Model>();
        sb.AppendLine($"[screen] player: {player.PlayerName} skin={model?.name} life={player.LifeCount} position={player.transform.position}");
        foreach (var enemy in SingletonMonoBehaviour<GameRuleController>.Instance.ActiveEnemies.Where(e => e.gameObject.activeInHierarchy))
            sb.AppendLine($"[screen] opponent: {enemy.PlayerName} at {enemy.transform.position} ball={enemy.heldBall?.Size:0.0}");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            sb.AppendLine($"[screen] text {Path(t.transform)}: {t.text}");
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
            sb.AppendLine($"[screen] image {Path(image.transform)}: {image.sprite.name}");
        foreach (var audio in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.mute))
            sb.AppendLine($"[screen] muted: {audio.name}");
        foreach (var shown in UnityEngine.Object.FindObjectsOfType<Model>().Where(m => m.transform.parent != null && (m.transform.parent.name.EndsWith("Holder") || m.transform.parent.name.EndsWith("Viewer") || m.transform.parent.name.EndsWith("Container"))))
            sb.AppendLine($"[screen] model {Path(shown.transform.parent)}: {shown.name}");
        foreach (var snap in UnityEngine.Object.FindObjectsOfType<ScrollSnap>().Where(s => s.content.childCount > s.hIndex))
            sb.AppendLine($"[screen] {snap.name} shows: {snap.content.GetChild(snap.hIndex).GetComponentInChildren<Model>()?.name}");
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).GroupBy(b => b.name)
            .Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
        sb.Append("[screen] buttons: " + string.Join(", ", buttons));
        return sb.ToString();
    }

    public static string State => typeof(StateManager).GetFields().Where(f => f.FieldType == typeof(StateManager.State))
        .Select(f => (StateManager.State)f.GetValue(null)).FirstOrDefault(s => StateManager.Instance.NowStateIs(s))?.Name;

    static string Path(Transform t) => t.parent == null || t.parent.name == "Canvas" ? t.name : Path(t.parent) + "/" + t.name;
}
