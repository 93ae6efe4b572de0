// The start: plays the Unity player's part and no more. It builds the first scene, runs frames at a
// fixed step and reads the user's touches, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Player
{
    /// <summary>
    /// Fixed frame length of one thirtieth of a second; every command moves time forward in whole
    /// steps of this size, so wait 1 runs 30 frames.
    /// </summary>
    public const float Step = 1f / 30f;

    public static void Main(string[] args)
    {
        Run("Splash", Console.In, Console.Out);
    }

    /// <summary>
    /// Loads firstScene, then runs each command of input until quit or the end of input, and saves
    /// PlayerPrefs.
    /// </summary>
    public static void Run(string firstScene, TextReader input, TextWriter output)
    {
        // Views are registered and the engine is reset before the first scene loads. The prefs
        // path falls back to the working directory only when it is still null at this point, so a
        // path set earlier is kept.
        Views.Register();
        Engine.Reset();
        if (Engine.prefsPath == null)
        {
            Engine.prefsPath = System.IO.Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.prefs");
        }
        SceneManager.LoadScene(firstScene);
        // One frame runs before any input is read, so the first scene has been stepped once before
        // the first command looks for its objects.
        Engine.Frame(Step);

        string line;
        // Blank lines and lines starting with # are skipped, and quit ends the loop before the end
        // of input. A command that throws prints "error:" and its message, and the loop goes on
        // with the next line.
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line == "quit")
                break;
            try
            {
                Command(line, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
        }
        // PlayerPrefs are written once, when the loop ends by quit or at the end of input.
        PlayerPrefs.Save();
    }

    static void Command(string line, TextWriter output)
    {
        // Blank lines never reach this point, so words[0] always exists. A command missing its
        // argument throws on words[1], and Run reports that as an error.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // Seconds are parsed with a dot as the decimal mark whatever the machine's
                // culture, e.g. wait 0.5.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                {
                    GameObject go = Find(words[1], output);
                    if (go == null)
                        return;
                    // A click sends down, up and click to the same object without moving the
                    // mouse, then runs one frame.
                    Engine.PointerDown(go);
                    Engine.PointerUp(go);
                    Engine.PointerClick(go);
                    Engine.Frame(Step);
                    break;
                }
            case "type":
                {
                    GameObject go = Find(words[1], output);
                    if (go == null)
                        return;
                    // The text is the rest of the line after the first occurrence of the object's
                    // name, trimmed, so type CodeField ab 12 sets "ab 12".
                    go.GetComponent<InputField>().text = line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim();
                    Engine.Frame(Step);
                    break;
                }
            case "draw":
                Draw(words, output);
                break;
            case "screen":
                Screen(output);
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.1 s gives 3 frames, and anything under half a
        // step runs none.
        int frames = Mathf.RoundToInt(seconds / Step);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(Step);
        }
    }

    static GameObject Find(string name, TextWriter output)
    {
        GameObject go = GameObject.Find(name);
        // On a miss the command prints a notice and returns instead of throwing.
        if (go == null)
        {
            output.WriteLine("no active object named " + name);
        }
        return go;
    }

    /// <summary>
    /// Presses on the named object, holds the mouse through each screen point for a frame, then
    /// releases it.
    /// </summary>
    static void Draw(string[] words, TextWriter output)
    {
        // Each word after the name is a point "x,y" in screen pixels. draw Pad 10,20 30,40 runs
        // three frames: two with the button held, then one after the release.
        GameObject go = Find(words[1], output);
        if (go == null)
            return;
        // All points are parsed before any mouse event, so a word without a comma throws on xy[1]
        // and nothing is pressed.
        List<Vector3> points = new List<Vector3>();
        for (int i = 2; i < words.Length; i++)
        {
            string[] xy = words[i].Split(',');
            points.Add(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
        }
        // With no points the press is never sent, so no object is left held down.
        if (points.Count == 0)
            return;
        // The mouse is placed on the first point before the press, so the down event sees that
        // position. The release is sent with the mouse on the last point.
        Engine.SetMouse(points[0], true);
        Engine.PointerDown(go);
        foreach (Vector3 point in points)
        {
            Engine.SetMouse(point, true);
            Engine.Frame(Step);
        }
        Engine.SetMouse(points[points.Count - 1], false);
        Engine.PointerUp(go);
        Engine.Frame(Step);
    }

    /// <summary>
    /// Prints every active Text as "path: text", in hierarchy order.
    /// </summary>
    static void Screen(TextWriter output)
    {
        Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>();
        List<KeyValuePair<string, string>> lines = new List<KeyValuePair<string, string>>();
        foreach (Text text in texts)
        {
            lines.Add(new KeyValuePair<string, string>(Order(text.transform), PathOf(text.transform) + ": " + text.text));
        }
        // Sorting by the Order keys puts the lines in hierarchy order rather than the order
        // FindObjectsOfType returns.
        lines.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
        foreach (KeyValuePair<string, string> pair in lines)
        {
            output.WriteLine(pair.Value);
        }
    }

    static string PathOf(Transform t)
    {
        // Names are joined from the root down, e.g. Canvas/ActiveBtn/Text; names are not unique,
        // so two lines can show the same path.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Builds a sort key: the root's instance id padded to nine digits, then one four-digit sibling
    /// index per level. For example, root 000000123 with child 2 gives 000000123.0002, and the zero
    /// padding lets an ordinal compare keep 0002 before 0010.
    /// </summary>
    static string Order(Transform t)
    {
        string index = t.GetSiblingIndex().ToString("D4");
        return t.parent == null ? t.root.gameObject.GetInstanceID().ToString("D9") : Order(t.parent) + "." + index;
    }
}
