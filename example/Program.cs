// The start: plays the host's part (Unity and the phone) for the scripts in src/. It registers the
// scenes, loads "start" and runs one frame for each command read from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- DATA_DIR");
            return;
        }
        Start(args[0]);
        string line;
        // The loop ends at the end of standard input, or once a script has called
        // Application.Quit; that flag is checked before the next line is read, so any input left
        // after it is not read.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start(string dataDir)
    {
        // CreateDirectory makes any missing folders and also returns a folder that already exists;
        // its full path is kept, so PlayerPrefs and the scripts' files go under it.
        Application.persistentDataPath = Directory.CreateDirectory(dataDir).FullName;
        Scenes.Register();
        // LoadScene only records the name; the frame below builds the scene and then calls Start
        // on its behaviours.
        SceneManager.LoadScene("start");
        PlayerLoop.RunFrame();
    }

    public static void Run(string line)
    {
        // Splitting into at most two parts keeps the rest of the line whole, so "tap UpButton 2"
        // passes "UpButton 2" to Tap, and a picked path may hold spaces.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            // Each command runs as the input step of one frame, after Start and before Update and
            // coroutines; the key that back presses is cleared when that frame ends.
            case "tap": PlayerLoop.RunFrame(() => Tap(arg)); break;
            case "back": PlayerLoop.RunFrame(() => Input.Press(KeyCode.Escape)); break;
            case "choose": PlayerLoop.RunFrame(() => MNPopup.Choose(arg)); break;
            case "dismiss": PlayerLoop.RunFrame(MNPopup.Dismiss); break;
            case "pick": PlayerLoop.RunFrame(() => NativeGallery.Answer(arg)); break;
            case "frame":
                // "frame" alone runs one frame and "frame 5" runs five; a count that is not a
                // number throws FormatException out of Run.
                for (int i = int.Parse(arg ?? "1"); i > 0; i--) PlayerLoop.RunFrame();
                break;
            case "show": PlayerLoop.RunFrame(Show); break;
            case "reminders": PlayerLoop.RunFrame(Reminders); break;
            case "": break;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
    }

    static void Tap(string arg)
    {
        string[] words = arg.Split(' ');
        int n = words.Length > 1 ? int.Parse(words[1]) : 1;
        // The number picks among the active objects with that name, in hierarchy order: "tap
        // UpButton 2" skips one match and takes the second, while 1 or no number takes the first.
        GameObject target = SceneManager.ActiveObjects().Where(g => g.name == words[0]).Skip(n - 1).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("Nothing to tap: " + arg);
        }
        else if (target.GetComponent<Toggle>() != null)
        {
            // Setting isOn to true fires onValueChanged only when the toggle was off, so a tap
            // never turns a toggle off.
            target.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            target.GetComponent<Button>()?.onClick.Invoke();
        }
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.activeScene);
        foreach (GameObject g in SceneManager.ActiveObjects())
        {
            int depth = 0;
            for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
            string line = new string(' ', 2 * depth) + g.name;
            Text text = g.GetComponent<Text>();
            if (text != null) line += " \"" + text.text + "\"";
            Toggle toggle = g.GetComponent<Toggle>();
            if (toggle != null) line += toggle.isOn ? " [on]" : " [off]";
            Sprite sprite = g.GetComponent<Image>()?.sprite;
            if (sprite != null) line += " sprite " + sprite.rect.width + "x" + sprite.rect.height;
            Texture texture = g.GetComponent<RawImage>()?.texture;
            if (texture != null) line += " texture " + texture.width + "x" + texture.height;
            Vector3 p = g.transform.position;
            if (p.x != 0 || p.y != 0 || p.z != 0) line += " at " + p;
            Console.WriteLine(line);
        }
    }

    static void Reminders()
    {
        foreach (var (id, (due, title, message)) in LocalNotification.pending.Select(p => (p.Key, p.Value)))
        {
            // Adding 30 seconds before the seconds are dropped rounds the due time to the nearest
            // minute: 09:00:45 becomes 09:01:15 and prints as 09:01. Ids come out in ascending
            // order because the dictionary is sorted.
            Console.WriteLine(id + " " + due.AddSeconds(30).ToString("yyyy-MM-dd HH:mm") + " " + title + ": " + message);
        }
    }
}
