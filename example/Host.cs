// The host's part of Unity: loads the scenes, runs frames and feeds a player's commands from
// standard input, then prints what the player sees.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Host
{
    /// <summary>
    /// Name of the scene Load built last; Screen prints it as the header.
    /// </summary>
    public static string Scene;

    public static void Main(string[] args)
    {
        // An optional first argument seeds UnityEngine.Random so runs repeat; one that int.Parse
        // cannot read throws before any scene loads.
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        // Build index 0 is MainMenu, so every session opens on the menu screen.
        Load(Scenes.buildScenes[0]);
        Console.Write(Screen());
        string command;
        // Stops after Application.Quit, at end of input or on the word quit; every other line
        // prints one screen.
        while (!Engine.QuitCalled && (command = Console.ReadLine()) != null && command != "quit")
        {
            Console.Write(Run(command));
        }
    }

    public static void Load(string scene)
    {
        // Clears out the old scene and any pending request, so one request does not load a scene
        // twice.
        Engine.UnloadScene();
        Engine.buildScenes = Scenes.buildScenes;
        Engine.RequestedScene = null;
        Scene = scene;
        Scenes.Build(scene);
        // This frame runs Awake, Start and Update of the new objects before the first screen is
        // printed.
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command, runs a frame, loads the scene it asked for and returns the screen.
    /// </summary>
    public static string Run(string command)
    {
        // Only the first space splits, so "click Main Menu" keeps the name "Main Menu" whole.
        int space = command.IndexOf(' ');
        string argument = space < 0 ? "" : command.Substring(space + 1);
        switch (space < 0 ? command : command.Substring(0, space))
        {
            case "click":
                Button button = Button(argument);
                if (button == null)
                {
                    return "no button \"" + argument + "\" to click\n";
                }
                button.onClick.Invoke();
                break;
            case "key":
                // Names match case-sensitively, so "E" passes and "e" is refused.
                if (!Enum.TryParse(argument, out KeyCode key))
                {
                    return "no key \"" + argument + "\"; keys: " + string.Join(", ", Enum.GetNames<KeyCode>()) + "\n";
                }
                // Input.GetKeyDown sees the key only during the frame below, which clears it.
                Engine.PressKey(key);
                break;
            case "win":
                // The battle raises it in the full game; this code holds no battle.
                if (GameManager.Instance == null)
                {
                    return "no fight to win here\n";
                }
                GameManager.Instance.onEncounterEnd.Invoke();
                break;
            default:
                return "commands: click NAME, key KEY, win, quit\n";
        }
        // Scripts react in this frame; a LoadScene call during it leaves RequestedScene set, and
        // the new scene is then built.
        Engine.Frame();
        if (Engine.RequestedScene != null)
        {
            Load(Engine.RequestedScene);
        }
        return Screen();
    }

    /// <summary>The active, enabled button of that name, as a player could click it.</summary>
    public static Button Button(string name)
    {
        // Only active objects are searched, parents first, so of same-named buttons the first one
        // met wins; in Game the hidden Game Over panel's Main Menu is skipped in favour of the
        // pause panel's.
        return Engine.ActiveObjects().Select(gameObject => gameObject.GetComponent<Button>())
            .FirstOrDefault(button => button != null && button.enabled && button.gameObject.name == name);
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + Scene + "\n");
        foreach (GameObject gameObject in Engine.ActiveObjects())
        {
            // Two spaces per ancestor: Stage 0-0 under Column 0, Stages and Map gets six.
            for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
            {
                screen.Append("  ");
            }
            screen.Append(gameObject.name);
            if (gameObject.GetComponent<Button>() is Button button)
            {
                screen.Append(button.enabled ? " [button]" : " [button, disabled]");
            }
            if (gameObject.GetComponent<Image>() is Image image)
            {
                screen.Append(" sprite " + (image.sprite == null ? "none" : image.sprite.name) + " " + image.color + " at " + image.transform.position);
            }
            if (gameObject.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            {
                screen.Append(" \"" + text.text + "\"");
            }
            if (gameObject.GetComponent<LineRenderer>() is LineRenderer line)
            {
                screen.Append(" line " + line.GetPosition(0) + " to " + line.GetPosition(1));
            }
            if (gameObject.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying)
            {
                screen.Append(" playing \"" + audio.clip.name + "\"");
            }
            screen.Append('\n');
        }
        return screen.ToString();
    }
}
