// The host's part, as Unity's player on a device: it holds the scene table, starts BootingScene, runs frames and
// takes device commands, one a line, from standard input (see README). It ends at the end of input or when the
// game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each frame advances the game by 1/30 s, so a time in seconds becomes a frame count by
    /// dividing by this. For example, "wait 1" gives Round(1 / (1/30)) = 30 steps, and the step
    /// after every command makes it 31.
    /// </summary>
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// Boot must run before the first command. Commands then run one per input line until input
    /// ends or a scene sets Host.hasQuit.
    /// </summary>
    static void Main()
    {
        Boot();
        string line;
        while (!Host.hasQuit && (line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>
    /// Each entry is a factory that makes a GameObject carrying that scene's component, except
    /// ReplaceScene, which creates nothing. The table is filled before the first load, so any scene
    /// that BootingScene loads by name is already registered.
    /// </summary>
    public static void Boot()
    {
        Host.scenes["BootingScene"] = () => new GameObject("BootingScene").AddComponent<BootingScene>();
        Host.scenes["ReplaceScene"] = () => { };
        Host.scenes["PlayingScene"] = () => new GameObject("PlayingScene").AddComponent<PlayingScene>();
        Host.scenes["QuitingScene"] = () => new GameObject("QuitingScene").AddComponent<QuitingScene>();
        Host.LoadScene("BootingScene");
    }

    // Runs one device command, then a frame.
    public static void Command(string line)
    {
        // Splitting with RemoveEmptyEntries keeps repeated spaces from giving empty words. A blank
        // line returns here, with no echo and no frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "wait":
                // The loop stops early if the game quits mid-wait, so no frames run after the
                // quit.
                for (int i = (int)Math.Round(Number(words[1]) / FrameTime); i > 0 && !Host.hasQuit; --i)
                    Host.Step(FrameTime);
                break;
            case "click":
                // Press down, press up and then click all reach the object within one frame, in
                // that order.
                Send(words[1], go =>
                {
                    go.SendMessage("OnPress", true);
                    go.SendMessage("OnPress", false);
                    go.SendMessage("OnClick");
                });
                break;
            case "press":
            case "release":
                // Press sends OnPress(true) and release sends OnPress(false), so a hold lasts for
                // the frames between two separate commands.
                Send(words[1], go => go.SendMessage("OnPress", words[0] == "press"));
                break;
            case "drag":
                Send(words[1], go => go.SendMessage("OnDrag", new Vector2(Number(words[2]), Number(words[3]))));
                break;
            case "key":
                // Only "escape" is mapped; any other key name is ignored without a message.
                if (words[1] == "escape")
                    Input.PressKey(KeyCode.Escape);
                break;
            case "shake":
                // Held for S seconds of frames when S is given, else for one frame.
                for (int i = words.Length > 1 ? (int)Math.Round(Number(words[1]) / FrameTime) : 1; i > 1 && !Host.hasQuit; --i)
                {
                    // For "shake 0.5", Round(0.5 × 30) = 15, so this loop shakes and steps 14
                    // times. The 15th shake below is stepped by the frame that ends every command.
                    // With no S the loop doesn't run, and there is a single shake.
                    Input.Shake(new Vector3(2f, 2f, -2f));
                    Host.Step(FrameTime);
                }
                Input.Shake(new Vector3(2f, 2f, -2f));
                break;
            case "screen":
                // A label prints its text, a toggle prints "[x]" or "[ ]", and a bar prints its
                // value with two decimals in invariant culture (0.5 gives "0.50"). Widgets with no
                // text, or of other types, are skipped.
                foreach (var widget in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                {
                    string text = widget is UILabel label ? label.text : widget is UIToggle toggle ? (toggle.value ? "[x]" : "[ ]")
                        : widget is UIProgressBar bar ? bar.value.ToString("0.00", CultureInfo.InvariantCulture) : null;
                    if (!string.IsNullOrEmpty(text))
                        Console.WriteLine(PathOf(widget.transform) + ": " + text);
                }
                break;
            default:
                Console.WriteLine("[Device] unknown command " + words[0]);
                break;
        }
        // Every handled command, including "screen" and unknown ones, ends with one frame, unless
        // the game has quit.
        if (!Host.hasQuit)
            Host.Step(FrameTime);
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way whatever the machine's locale is.
    /// </summary>
    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An object that exists but is inactive in the hierarchy gets the same message as one that
    /// isn't found, and the action isn't run.
    /// </summary>
    static void Send(string path, Action<GameObject> action)
    {
        Transform target = Resolve(path);
        if (target != null && target.gameObject.activeInHierarchy)
            action(target.gameObject);
        else
            Console.WriteLine("[Device] nothing active at " + path);
    }

    // A path names objects from a root down; "Name[2]" is the third sibling of that name.
    static string PathOf(Transform t)
    {
        var siblings = t.parent == null ? Host.roots.Select(g => g.transform) : t.parent.Cast<Transform>();
        // The index counts the earlier siblings with the same name. With children A, B, A, A, the
        // last one has two earlier A's and gets "A[2]", while the first gets a plain "A".
        int index = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name);
        string part = index == 0 ? t.name : t.name + "[" + index + "]";
        return t.parent == null ? part : PathOf(t.parent) + "/" + part;
    }

    /// <summary>
    /// Resolve reverses PathOf. It starts among Host.roots and descends one part at a time,
    /// skipping index same-named siblings, and returns null at the first part that matches nothing.
    /// </summary>
    static Transform Resolve(string path)
    {
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            if (part.EndsWith("]"))
            {
                name = part.Substring(0, part.LastIndexOf('['));
                // For "Button[1]", LastIndexOf('[') is 6, so the name is "Button" and the digits
                // are Substring(7, 9 − 6 − 2 = 1), which is "1".
                index = int.Parse(part.Substring(name.Length + 1, part.Length - name.Length - 2));
            }
            var siblings = found == null ? Host.roots.Select(g => g.transform) : found.Cast<Transform>();
            found = siblings.Where(s => s.name == name).Skip(index).FirstOrDefault();
            if (found == null)
                return null;
        }
        return found;
    }
}
