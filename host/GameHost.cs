/*
 * The host's part, which Unity plays on a device: it puts a GameObject with GameLoader into the
 * scene (as the first scene holds it), puts InfinFailUI on the fail screen's infinEnd (as its prefab
 * holds it), runs frames, and reads typed lines as the player's input until "quit" or the end of
 * input. The engine itself is the stand-in in stubs/.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using EvriDor.Managers;
using EvriDor.UI;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    public const string Usage = "commands: click NAME | call SCRIPT METHOD [ARG] | touch | back | trigger TAG | collide TAG | wait SECONDS | show | quit";

    public GameHost()
    {
        new GameObject("GameLoader").AddComponent<GameLoader>();
        // The first frame starts GameLoader, the second the screens it shows.
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        // The fail screen's prefab: InfinFailUI on infinEnd, its scoreTxt the fail screen's score.
        FailUI fail = GlobalManager.Instance.resMgr.failUIGO.GetComponent<FailUI>();
        fail.score = PlayerLoop.CreateChild(fail.transform, "score", false).gameObject.AddComponent<Text>();
        fail.infinEnd = PlayerLoop.CreateChild(fail.transform, "infinEnd", false).gameObject;
        fail.infinEnd.AddComponent<InfinFailUI>().scoreTxt = fail.score;
    }

    public static void Main()
    {
        var host = new GameHost();
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(host.Execute(line));
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one typed line; returns what it prints. An input takes a frame.</summary>
    public string Execute(string line)
    {
        string output = Perform(line);
        if (line.Trim() != "show" && !line.TrimStart().StartsWith("wait") && !PlayerLoop.QuitRequested)
            PlayerLoop.RunFrame();
        return output;
    }

    string Perform(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        string argument = words.Length > 1 ? words[1] : null;
        switch (command)
        {
            case "click" when argument != null:
                PlayerLoop.RunPendingStarts();
                return Click(argument);
            case "call" when argument != null && words.Length > 2:
                PlayerLoop.RunPendingStarts();
                return Call(argument, words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
            case "touch":
                Input.PressMouseButton(0);
                return string.Empty;
            case "back":
                Input.PressKey(KeyCode.Escape);
                return string.Empty;
            case "trigger" when argument != null:
            case "collide" when argument != null:
                return Meet(command == "trigger", argument);
            case "wait" when argument != null && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Math.Round(seconds * 60) && !PlayerLoop.QuitRequested; i++)
                    PlayerLoop.RunFrame();
                return string.Empty;
            case "show":
                return Show();
            case "":
                return string.Empty;
            default:
                return Usage + "\n";
        }
    }

    static string Click(string name)
    {
        Button button = PlayerLoop.SceneObjects()
            .Where(go => go.activeInHierarchy && (go.name == name || PlayerLoop.PathOf(go).EndsWith("/" + name)))
            .Select(go => go.GetComponent<Button>())
            .FirstOrDefault(b => b != null);
        if (button == null)
            return "no active button " + name + "\n";
        if (!button.interactable)
            return name + " is not interactable\n";
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return string.Empty;
    }

    static string Call(string script, string method, string argument)
    {
        MonoBehaviour target = PlayerLoop.SceneObjects()
            .Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<MonoBehaviour>())
            .FirstOrDefault(mb => mb.GetType().Name == script);
        if (target == null)
            return "no active " + script + "\n";
        PlayerLoop.CallByName(target, method, argument);
        return string.Empty;
    }

    /// <summary>The player ball, the object with a Rigidbody, meets a collider tagged TAG.</summary>
    static string Meet(bool trigger, string tag)
    {
        GameObject ball = PlayerLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.GetComponents<Rigidbody>().Length > 0);
        if (ball == null)
            return "no player ball\n";
        GameObject other = PlayerLoop.CreateBlank(tag);
        other.tag = tag;
        other.transform.position = ball.transform.position;
        var collider = other.GetComponent<SphereCollider>();
        if (trigger)
            PlayerLoop.SendMessage(ball, "OnTriggerEnter", collider);
        else
            PlayerLoop.SendMessage(ball, "OnCollisionEnter", new Collision(collider, ball.transform.position));
        UnityEngine.Object.Destroy(other);
        return string.Empty;
    }

    /// <summary>Each active Text's and InputField's object name and text, and each active button.</summary>
    static string Show()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in PlayerLoop.SceneObjects().Where(g => g.activeInHierarchy))
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text)
                    screen.Append("Text ").Append(go.name).Append(": ").Append(text.text).Append('\n');
                else if (c is InputField input)
                    screen.Append("InputField ").Append(go.name).Append(": ").Append(input.text).Append('\n');
                else if (c is Button button)
                    screen.Append("Button ").Append(go.name).Append(button.interactable ? string.Empty : " (not interactable)").Append('\n');
            }
        }
        return screen.ToString();
    }
}
