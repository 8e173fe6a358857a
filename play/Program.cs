/*
 * Reads commands from standard input until it ends. Each command is either "select NAME", which
 * prints the gizmos of the active object of that name, or a list of words giving a frame count,
 * axis values and buttons; those inputs are held for that many played frames, then the state is
 * printed again. State builds one line from the active scene name, the time and fields of each
 * kind of game component found on active objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The start: does the editor's part. Opens a scene, runs one edit-mode frame on it, then plays it
// from typed input lines and prints the game's state after each.
public static class Program
{
    const string Usage = "usage: [frames] [Horizontal|Vertical|Horizontal2|Vertical2=value]... [Jump] [Fire3] [R]  |  select NAME";
    static readonly string[] Axes = { "Horizontal", "Vertical", "Horizontal2", "Vertical2" };
    static readonly string[] Buttons = { "Jump", "Fire3", "R" };

    public static void Main(string[] args)
    {
        // With no argument the game starts in the Intro scene.
        Open(args.Length > 0 ? args[0] : "Intro");
        Console.WriteLine(State());
        string line;
        // ReadLine gives null at the end of input, which ends the loop; each line is one command.
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Open(string scene)
    {
        Scenes.Register();
        Engine.Open(scene);
        Engine.EditFrame();
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only a line of exactly two words, the first being "select", whose name matches an active
        // object counts as a selection. "select Nobody" falls through to the parser below, where
        // "select" matches nothing, so the usage text is printed.
        GameObject selected = words.Length == 2 && words[0] == "select" ? GameObject.Find(words[1]) : null;
        if (selected)
        {
            Engine.DrawGizmos(selected);
            return;
        }
        // An empty line parses to no words and so runs one frame with nothing held.
        int frames = 1;
        var axes = new Dictionary<string, float>();
        var buttons = new List<string>();
        for (int i = 0; i < words.Length; i++)
        {
            string[] axis = words[i].Split('=');
            // A count is read only from the first word and only when positive: "4 Jump" runs four
            // frames, while "0", "-2" or a count in second place reaches the usage branch.
            if (i == 0 && int.TryParse(words[i], out int count) && count > 0)
            {
                frames = count;
            }
            else if (axis.Length == 2 && Array.IndexOf(Axes, axis[0]) >= 0
                && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                // Values parse with the invariant culture, so "Horizontal=-0.5" works in any
                // locale; a repeated axis keeps its last value.
                axes[axis[0]] = value;
            }
            else if (Array.IndexOf(Buttons, words[i]) >= 0)
            {
                buttons.Add(words[i]);
            }
            else
            {
                // One bad word rejects the whole line before any frame runs.
                Console.WriteLine(Usage);
                return;
            }
        }
        // Clearing the held set first makes each listed button count as pressed on the first frame
        // of this command, even if the previous command held it too. For "3 Jump", frame one has
        // Jump down and held, and frames two and three have it held only.
        Input.Release();
        for (int i = 0; i < frames; i++)
        {
            Input.Hold(axes, buttons);
            Engine.Frame();
        }
        Console.WriteLine(State());
    }

    public static string State()
    {
        string state = SceneManager.GetActiveScene().name + " t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture);
        foreach (Player player in Object.FindObjectsOfType<Player>())
        {
            state += " player=" + (Vector2)player.transform.position + " v=" + player.GetComponent<Rigidbody2D>().velocity;
        }
        foreach (Wisp wisp in Object.FindObjectsOfType<Wisp>())
        {
            state += " wisp=" + (Vector2)wisp.transform.position + (wisp.interacting ? " attached" : "");
        }
        foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
        {
            state += " enemy=" + (Vector2)enemy.transform.position;
        }
        // Every scene built in Scenes makes a camera, which Camera.main needs here.
        state += " camera=" + (Vector2)Camera.main.transform.position;
        foreach (Gate gate in Object.FindObjectsOfType<Gate>())
        {
            state += " " + gate.name + "=" + (gate.on ? "open" : "closed");
        }
        foreach (Portal portal in Object.FindObjectsOfType<Portal>())
        {
            state += " portal=" + (portal.on ? "on" : "off");
        }
        foreach (Spring spring in Object.FindObjectsOfType<Spring>())
        {
            // A spring reads on once its collider's object is on the Spring layer; Scenes builds
            // that object on the Elevator layer, so it starts off.
            state += " spring=" + (spring.collider.gameObject.layer == LayerMask.NameToLayer("Spring") ? "on" : "off");
        }
        foreach (Elevator elevator in Object.FindObjectsOfType<Elevator>())
        {
            state += " elevator=" + (Vector2)elevator.transform.position;
        }
        foreach (Dialogue dialogue in Object.FindObjectsOfType<Dialogue>())
        {
            state += " text=\"" + dialogue.messageText.text + "\"";
        }
        return state;
    }
}
