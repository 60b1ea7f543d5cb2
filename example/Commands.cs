// The start's commands: what a player types, fed to the host as Unity's input and UI events would be.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// The printed help; each command named here is a case in Run's switch.
    /// </summary>
    public const string Usage = "commands: click NAME METHOD | press ACTION | release ACTION | value ACTION X Y | wait SECONDS | show | quit";

    /// <summary>A new start: the scenes registered and Menu loaded.</summary>
    public static void Start()
    {
        // Host is reset first so scenes register into a fresh host; LoadScene("Menu") works
        // because Register has just mapped that name to its builder.
        Host.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // Two frames are stepped after the load, before Program prints the first Show.
        Host.Frame();
        Host.Frame();
    }

    /// <summary>Runs one typed command and returns what it prints; input and clicks take one frame.</summary>
    public static string Run(string line, bool paced = false)
    {
        // Dropping empty entries lets words be separated by several spaces; an empty line leaves
        // no words, so words[0] throws and the catch answers with Usage.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A missing argument throws IndexOutOfRangeException and a bad number FormatException;
            // both reach the catch, which returns the message and Usage, and no frame is stepped.
            switch (words[0])
            {
                case "click": Click(words[1], words[2]); break;
                case "press": Host.Press(words[1]); break;
                case "release": Host.Release(words[1]); break;
                case "value": Host.SetValue(words[1], new Vector2(Number(words[2]), Number(words[3]))); break;
                // wait steps the host itself for that many seconds, paced when Program asks, so it
                // returns before the extra frame below.
                case "wait": Host.Run(Number(words[1]), paced); return "";
                // show returns without stepping a frame, so looking at the game never advances it.
                case "show": return Show();
                default: return Usage + "\n";
            }
        }
        catch (Exception e)
        {
            return e.Message + "\n" + Usage + "\n";
        }
        // Only click, press, release and value reach this point, and each is followed by one
        // frame.
        Host.Frame();
        return "";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>A button's onClick: the public method on the components of the active object of that name
    /// (NAME#2 for the second one).</summary>
    static void Click(string target, string method)
    {
        // "Door#2" splits into "Door" and "2", giving index 1, the second active Door in
        // Host.Objects order; "Door#0" gives index -1, where ElementAtOrDefault returns null and
        // the throw below fires.
        string[] parts = target.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        GameObject go = Host.Objects().Where(o => o.activeInHierarchy && o.name == parts[0]).ElementAtOrDefault(index)
            ?? throw new ArgumentException("no active object " + target);
        // Only public, parameterless instance methods match, and every component on the object
        // that has one is called, so two components with the same method name both run.
        var handlers = go.GetComponents<Component>().Select(c => (c, c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)))
            .Where(h => h.Item2 != null).ToList();
        if (handlers.Count == 0) throw new ArgumentException(target + " has no method " + method);
        foreach (var (component, handler) in handlers)
            handler.Invoke(component, null);
    }

    public static string Show()
    {
        var screen = new StringBuilder();
        // With no camera found, every screen position is printed as 0 0.
        Camera camera = UnityEngine.Object.FindAnyObjectByType<Camera>();
        screen.Append($"scene {Host.scene}, time scale {Time.timeScale}, view {(FlipManager.flipped ? "flipped" : "normal")}, level {LevelManager.CurrentLevel}");
        screen.AppendLine(camera != null ? $", camera {camera.name}" : "");
        foreach (GameObject go in Host.Objects().Where(o => o.activeInHierarchy))
        {
            // RectTransform objects are read as UI; other objects are listed only when tagged
            // other than Untagged or MeshDisplay, which leaves out the floor and block tiles.
            if (go.transform is RectTransform)
            {
                // The first of label text, slider value or sprite name is printed; a slider at 0.5
                // shows as 0.50.
                string value = go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<Slider>()?.value.ToString("F2", CultureInfo.InvariantCulture)
                    ?? go.GetComponent<Image>()?.sprite?.name;
                screen.AppendLine($"  [{go.name}] {value}");
            }
            else if (go.tag != "Untagged" && go.tag != "MeshDisplay")
            {
                MeshRenderer renderer = go.GetComponentInChildren<MeshRenderer>();
                // WorldToScreenPoint gives pixels from the screen's bottom-left, and F0 rounds
                // them to whole numbers.
                Vector3 pixel = camera != null ? camera.WorldToScreenPoint(go.transform.position) : Vector3.zero;
                screen.AppendLine($"  {go.name} ({go.tag}) at {go.transform.position}, screen {pixel.x:F0} {pixel.y:F0}{(renderer != null && !renderer.enabled ? ", hidden" : "")}");
            }
        }
        PlayerHit player = UnityEngine.Object.FindAnyObjectByType<PlayerHit>();
        if (player != null)
        {
            // Cast<Transform> walks only the player's direct children; the first active one whose
            // name ends in " in hand" is the staff being shown.
            Transform hand = player.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf && t.name.EndsWith(" in hand"));
            screen.AppendLine($"player: health {player.health:F1}, mana {player.GetComponent<PlayerController>().mana:F1}, staff {player.GetComponent<PlayerAttack>().primary?.itemName ?? "none"}, shown {hand?.name ?? "nothing"}");
        }
        return screen.ToString();
    }
}
