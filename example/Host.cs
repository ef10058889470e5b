using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part and no more: gives the stand-in the scenes in build order, loads scene 0,
/// runs frames of 0.02 s and turns typed commands into input.
/// </summary>
public static class Host
{
    public const float FrameTime = 0.02f;

    public static void Start(int seed = 1)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame(FrameTime);
    }

    public static void Run(float seconds)
    {
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame(FrameTime);
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>The active object named so that carries a T.</summary>
    static T Find<T>(string name) where T : Component
    {
        return Engine.objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "click":
                Button button = Engine.objects.Where(g => g.name == arg && g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                    .FirstOrDefault(b => b != null && b.enabled && b.interactable);
                if (button == null) return "no clickable button " + arg + "\n";
                button.onClick.Invoke();
                return string.Empty;
            case "type":
                InputField field = Find<InputField>(arg);
                if (field == null) return "no input field " + arg + "\n";
                field.text = string.Join(" ", words.Skip(2));
                return string.Empty;
            case "slide":
                Slider slider = Find<Slider>(arg);
                if (slider == null || words.Length < 3) return "no slider " + arg + "\n";
                slider.value = Number(words[2]);
                return string.Empty;
            case "axis":
                if (words.Length < 3) return "axis needs a name and a value\n";
                Engine.axes[arg] = Number(words[2]);
                return string.Empty;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, out key)) return "no key " + arg + "\n";
                Engine.PressKey(key);
                return string.Empty;
            case "pads":
                Engine.joysticks = Enumerable.Range(1, (int)Number(arg)).Select(i => "Pad " + i).ToArray();
                return string.Empty;
            case "mouse":
                if (words.Length < 3) return "mouse needs x and y\n";
                Engine.mousePosition = new Vector3(Number(arg), Number(words[2]), 0);
                return string.Empty;
            case "run":
                Run(Number(arg));
                return Engine.quit ? "the game quit\n" : string.Empty;
            case "show":
                return Show();
            case "where":
                return Where(string.Join(" ", words.Skip(1)));
            case "quit":
                Engine.quit = true;
                return string.Empty;
            default:
                return "unknown command " + words[0] + "\n";
        }
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    static string ColorName(Color c)
    {
        if (c == Color.white) return "white";
        if (c == Color.red) return "red";
        if (c == Color.green) return "green";
        if (c == Color.black) return "black";
        return c.ToString();
    }

    static string Show()
    {
        var text = new StringBuilder();
        Scene scene = SceneManager.GetActiveScene();
        text.AppendLine("scene " + scene.buildIndex + " " + scene.name);
        foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy).ToList())
        {
            string path = Path(go.transform);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text t) text.AppendLine("Text " + path + " \"" + t.text.Replace("\n", "|") + "\" " + ColorName(t.color));
                else if (c is Image i) text.AppendLine("Image " + path + (i.enabled ? " enabled" : " disabled") + " alpha " + i.color.a.ToString("0.00") + " " + ColorName(i.color));
                else if (c is Slider s) text.AppendLine("Slider " + path + " " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
                else if (c is Button b) text.AppendLine("Button " + path + (b.enabled ? "" : " disabled") + (b.interactable ? " interactable" : " not interactable"));
                else if (c is InputField f) text.AppendLine("InputField " + path + " \"" + f.text + "\"");
            }
        }
        EventSystem es = UnityEngine.Object.FindObjectOfType<EventSystem>();
        GameObject selected = es == null ? null : es.currentSelectedGameObject;
        text.AppendLine("selected " + (selected == null ? "none" : Path(selected.transform)));
        text.AppendLine("sounds " + (Engine.played.Count == 0 ? "none" : string.Join(", ", Engine.played)));
        Engine.played.Clear();
        return text.ToString();
    }

    static string Where(string name)
    {
        var text = new StringBuilder();
        foreach (GameObject go in Engine.objects.Where(g => g.name == name))
        {
            Renderer r = go.GetComponent<Renderer>();
            SpriteRenderer sr = r as SpriteRenderer;
            Camera cam = go.GetComponent<Camera>();
            text.AppendLine(Path(go.transform) + " " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive")
                + (r == null ? "" : " " + r.sortingLayerName + " " + r.sortingOrder)
                + " z " + go.transform.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture)
                + (sr == null ? "" : " sprite " + (sr.sprite == null ? "none" : sr.sprite.name) + " alpha " + sr.color.a.ToString("0.00", CultureInfo.InvariantCulture)
                    + (sr.flipX ? " flipX" : "") + (sr.enabled ? "" : " hidden"))
                + (cam == null ? "" : " fieldOfView " + cam.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture)));
        }
        return text.Length == 0 ? "nothing named " + name + "\n" : text.ToString();
    }
}
