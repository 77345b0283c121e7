// The start: loads level 0, turns each typed line into the player's input, runs the frames and prints the screen as text.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static int logShown;

    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--width") UnityEngine.Screen.width = int.Parse(args[++i]);
            if (args[i] == "--test-mode") Scenes.testMode = true;
        }
        Load(0);
        Console.Write(Show(false));
        string line;
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null && Do(line)) { }
        PlayerPrefs.Save();
    }

    public static void Load(int level)
    {
        Scenes.Register();
        Application.LoadLevel(level);
        Host.LoadPending();
        Host.Frame();
    }

    // One typed line: the input it stands for, then its frames; false on quit.
    public static bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        KeyCode key;
        Enum.TryParse(arg, true, out key);
        int frames = 1;
        switch (words[0])
        {
            case "click": frames = Fire(arg, EventTriggerType.PointerClick) ? 1 : 0; break;
            case "press": frames = Fire(arg, EventTriggerType.PointerDown) ? 1 : 0; break;
            case "release": frames = Fire(arg, EventTriggerType.PointerUp) ? 1 : 0; break;
            case "key": Input.pressed.Add(key); break;
            case "hold": Input.held.Add(key); Input.pressed.Add(key); break;
            case "let": Input.held.Remove(key); break;
            case "touch": Input.touches = new[] { new Touch { position = new Vector2(Number(arg), UnityEngine.Screen.height / 2) } }; break;
            case "untouch": Input.touches = new Touch[0]; break;
            case "tilt": Input.acceleration = new Vector3(Number(arg), 0, 0); break;
            case "tap": Input.mouseDown = true; break;
            case "wait": frames = (int)Math.Round(Number(arg) * 60); break;
            case "look": frames = 0; break;
            case "quit": return false;
            default: Console.WriteLine("commands: click, press, release NAME; key, hold, let KEY; touch X; untouch; tilt X; tap; wait SECONDS; look; quit"); return true;
        }
        bool loaded = false;
        for (int i = 0; i < frames && !Host.QuitCalled; i++) loaded = Host.Frame();
        // A level loaded at the end of the last frame shows once its first frame has run.
        if (loaded) Host.Frame();
        Console.Write(Show(words[0] == "look"));
        return !Host.QuitCalled;
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    // A click goes to the active Button on the object so named, else to its EventTrigger, as a touch would.
    static bool Fire(string name, EventTriggerType id)
    {
        foreach (GameObject go in Host.objects.ToArray())
        {
            if (go.name != name || !go.activeInHierarchy) continue;
            Button button = go.GetComponent<Button>();
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            if (id == EventTriggerType.PointerClick && button != null) button.onClick.Invoke();
            else if (trigger != null) trigger.Fire(id);
            else continue;
            return true;
        }
        Console.WriteLine("nothing to " + (id == EventTriggerType.PointerClick ? "click" : "press") + " named " + name);
        return false;
    }

    // The screen as text: labels, sliders, buttons and images that show; with look, the other objects and where they are; then the log.
    public static string Show(bool look)
    {
        var screen = new StringBuilder("== level " + Application.loadedLevel + " ==\n");
        foreach (GameObject go in Host.objects)
        {
            if (!go.activeInHierarchy) continue;
            Text text = go.GetComponent<Text>();
            Slider slider = go.GetComponent<Slider>();
            Button button = go.GetComponent<Button>();
            RawImage image = go.GetComponent<RawImage>();
            Image plain = go.GetComponent<Image>();
            // A text faded under 5% can't be read; one fading shows its alpha.
            if (text != null && text.color.a >= 0.05f && text.text != "")
                screen.AppendLine("  " + go.name + ": " + text.text + (text.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " (alpha {0:0.##})", text.color.a) : ""));
            if (slider != null) screen.AppendLine("  " + go.name + " slider: " + slider.value);
            if (button != null)
            {
                float scale = 1;
                for (Transform t = go.transform; t != null; t = t.parent) scale *= t.localScale.x;
                screen.AppendLine("  [" + go.name + "]" + (button.image.color.Equals(Color.white) ? "" : " " + button.image.color)
                    + (Math.Abs(scale - 1) < 1e-4 ? "" : " scale " + scale.ToString("0.###", CultureInfo.InvariantCulture)));
            }
            if (image != null && image.color.a > 0) screen.AppendLine("  " + go.name + " image: " + (image.texture == null ? "none" : image.texture.name));
            if (plain != null && button == null) screen.AppendLine("  " + go.name + " image");
            if (look && !(go.transform is RectTransform))
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:0.##}, {2:0.##})", go.name, go.transform.position.x, go.transform.position.y));
        }
        for (; logShown < Host.Log.Count; logShown++) screen.AppendLine("  > " + Host.Log[logShown]);
        return screen.ToString();
    }
}
