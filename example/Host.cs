// The host: does the Unity player's part for the game's scripts. It loads scenes by name (built by
// Scenes), runs frames on virtual time and turns typed lines into input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// dotnet run --project example -- [SCENE], then one command a line on standard input.
/// </summary>
public static class Host
{
    /// <summary>
    /// Frames per virtual second: each frame advances time by 1/30 s, so `wait 2` runs 60 frames.
    /// </summary>
    const int FramesPerSecond = 30;

    static void Main(string[] args)
    {
        // The data folder: DATA_PATH, or ./data.
        Application.persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("DATA_PATH") ?? "data");
        // PlayerPrefs writes its file into this folder, and File.WriteAllText fails when the
        // folder does not exist, so the folder is created first.
        Directory.CreateDirectory(Application.persistentDataPath);
        // Assigned before the first LoadScene; Scenes.Build is what turns a scene name into
        // objects.
        Engine.SceneBuilder = Scenes.Build;
        // With no argument the game starts at MainMenu.
        Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        // Reads until standard input ends, when ReadLine gives null and Main returns.
        while ((line = Console.ReadLine()) != null)
        {
            // A bad command stops only itself: a missing word (IndexOutOfRangeException), an
            // unparsable number or an unknown key name is printed as an error, and the next line
            // is read.
            try
            {
                // Runs of spaces are skipped; an empty or blank line gives an empty array, which
                // Execute ignores through its null case.
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    static void Execute(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Rounds seconds to whole frames: `wait 0.5` gives 15 frames, `wait 0.01` rounds
                // 0.3 down to 0 frames, and a negative time runs none.
                for (int i = (int)Math.Round(Number(words[1]) * FramesPerSecond); i > 0; i--)
                {
                    Engine.Frame(1f / FramesPerSecond);
                }
                break;
            case "send":
                // `send Panel OnClick 2 3` joins the rest into "2 3", which Argument keeps as
                // text; only active objects are found, and a failed lookup skips the call.
                Find(words[1], true)?.SendMessage(words[2], words.Length > 3 ? Argument(string.Join(" ", words.Skip(3))) : null);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "press":
            case "release":
                // A `release` that follows `press` also marks the button as just released, which
                // Input's EndFrame clears.
                Input.SetMouseButton(words[0] == "press");
                break;
            case "key":
                // Enum.Parse is case-sensitive here and accepts only names of KeyCode; any other
                // name throws and is reported by Main.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "enter":
            case "exit":
                GameObject trigger = Find(words[1], true);
                // The object receives its own Collider2D as the other collider; Scenes gives each
                // Mouth one.
                trigger?.SendMessage(words[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", trigger.GetComponent<Collider2D>());
                break;
            case "marker":
                // `marker show CARD` makes every marker with that tag visible; any word other than
                // "show" hides them.
                foreach (ARMarker marker in UnityEngine.Object.FindObjectsOfType<ARMarker>().Where(m => m.Tag == words[2]))
                {
                    marker.Visible = words[1] == "show";
                }
                break;
            case "show":
                // Unlike send and enter, show also finds inactive objects, so their state can be
                // read.
                Show(Find(words[1], false));
                break;
            case null:
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string word)
    {
        // Invariant culture, so "0.5" parses whatever the machine's locale; bad text throws.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A button or toggle's argument: a bool, a number or text.
    /// </summary>
    static object Argument(string word)
    {
        // bool.TryParse ignores case, so "True" and "false" both become bools.
        if (bool.TryParse(word, out bool flag))
        {
            return flag;
        }
        // A number becomes a float even when whole ("3" gives 3f); anything else, including text
        // with spaces, stays a string.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : word;
    }

    /// <summary>
    /// An object by name, or by a path of names ("Marker_CARD_01/Video").
    /// </summary>
    static GameObject Find(string path, bool activeOnly)
    {
        GameObject found = null;
        // Each later name must be a direct child of the object matched for the name before it; the
        // first name may match an object at any depth.
        foreach (string name in path.Split('/'))
        {
            Transform parent = found?.transform;
            // The first match in Engine.Objects wins; if it leads nowhere, another object of the
            // same name is not tried.
            found = Engine.Objects.FirstOrDefault(o => o.name == name && (parent == null || o.transform.parent == parent) && (!activeOnly || o.activeInHierarchy));
            if (found == null)
            {
                Console.WriteLine("No object " + path);
                return null;
            }
        }
        return found;
    }

    static void Show(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position);
        foreach (Component component in go.GetComponents<Component>())
        {
            string state = Describe(component);
            // Components that Describe does not know give null and are not listed.
            if (state != null)
            {
                Console.WriteLine("  " + component.GetType().Name + " " + state);
            }
        }
    }

    /// <summary>
    /// A text, its later lines indented under the component's line.
    /// </summary>
    static string Quote(string text)
    {
        // Later lines get four spaces, two deeper than the component line: "a\nb" becomes
        // text="a\n    b".
        return "text=\"" + text.Replace("\n", "\n    ") + "\"";
    }

    static string Describe(Component component)
    {
        switch (component)
        {
            case Text text:
                return Quote(text.text);
            case InputField field:
                return Quote(field.text);
            case Image image:
                // Up to three decimals without trailing zeros: 0.5 prints as 0.5, 1 as 1.
                return "fill=" + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture);
            case RawImage image:
                return "color=" + image.color;
            case SpriteRenderer sprite:
                return "color=" + sprite.color;
            case Toggle toggle:
                return "isOn=" + toggle.isOn;
            case AudioSource audio:
                // lastOneShot is null until a clip is played, which prints as nothing after
                // "lastOneShot=".
                return "playing=" + audio.isPlaying + " lastOneShot=" + audio.lastOneShot?.name;
            case ParticleSystem particles:
                return "playing=" + particles.isPlaying;
            case VideoPlayer video:
                return "url=" + video.url + " playing=" + video.isPlaying;
            case Animator animator:
                return "trigger=" + animator.lastTrigger;
            case ARMarker marker:
                return "tag=" + marker.Tag + " visible=" + marker.Visible;
            case SkeletonAnimation skeleton:
                Spine.AnimationState state = skeleton.AnimationState;
                // The queued animation is shown after "then" when one is set; the skin is made
                // from initialSkinName on first access.
                return "animation=" + state.current?.animationName + (state.next != null ? " then " + state.next.animationName : "") + " skin=" + skeleton.skeleton.skin.name;
            default:
                return null;
        }
    }
}
