// The start: registers the scenes, loads MainMenuScene, runs the frame loop and reads typed
// commands, one a line (see README). Run the server stand-in first.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Host.persistentDataPath = args[0];
        start();
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        while (true)
        {
            // Frames go on while no command is typed.
            if (!lines.TryTake(out string command)) { Host.frame(); continue; }
            if (command.Trim() == "quit") { Host.quit(); return; }
            try { Console.Write(run(command)); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
        }
    }

    /// <summary>A fresh start of the program on the data under Host.persistentDataPath.</summary>
    public static void start()
    {
        Host.reset();
        Scenes.register();
        Host.loadScene("MainMenuScene");
    }

    static GameObject find(string name)
    {
        int index = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0) { index = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
        GameObject found = Host.allObjects.Where(g => g.name == name && g.activeInHierarchy).Skip(index - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException("no active object " + name + "#" + index);
        return found;
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string run(string command)
    {
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "click":
                click(find(words[1]), words[2], words.Skip(3).Select(w => w == "\"\"" ? "" : w).ToArray());
                Host.frame();
                return "";
            case "type":
                find(words[1]).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                return "";
            case "gaze":
                Host.gaze(find("Reticle").GetComponent<Collider>(), find(words[1]).GetComponent<Collider>());
                Host.run(float.Parse(words[2]));
                Host.endGaze();
                Host.frame();
                return "";
            case "look":
                Quaternion pose = Quaternion.Euler(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                GvrViewer.Instance.HeadPose.Orientation = pose;
                GameObject camera = GameObject.Find("Main Camera");
                if (camera != null) camera.transform.rotation = pose;
                Host.frame();
                return "";
            case "back":
                GvrViewer.Instance.BackButtonPressed = true;
                Host.frame();
                return "";
            case "internet":
                Host.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                return "";
            case "wait":
                Host.run(float.Parse(words[1]));
                return "";
            case "show":
                return show();
        }
        throw new ArgumentException("unknown command " + words[0]);
    }

    // A method of that name on one of the object's scripts, else the object's Button.
    static void click(GameObject target, string method, string[] args)
    {
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            m.Invoke(script, m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button == null) throw new ArgumentException(target.name + " has no " + method);
        button.onClick.Invoke();
    }

    /// <summary>The screen: each active object with its texts, sprites and slider values.</summary>
    public static string show()
    {
        System.Text.StringBuilder screen = new System.Text.StringBuilder("[" + Host.currentScene + "]\n");
        foreach (GameObject root in Host.allObjects.Where(g => g.transform.parent == null).ToList()) show(root, 0, screen);
        return screen.ToString();
    }

    static void show(GameObject g, int depth, System.Text.StringBuilder screen)
    {
        if (!g.activeInHierarchy) return;
        screen.Append(new string(' ', depth * 2) + g.name);
        Text text = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        Slider slider = g.GetComponent<Slider>();
        if (text != null && text.enabled) screen.Append(" \"" + text.text + "\"");
        if (image != null && (image.overrideSprite ?? image.sprite) != null) screen.Append(" [" + (image.overrideSprite ?? image.sprite).name + "]");
        if (image != null && image.fillAmount < 1) screen.Append(" fill " + image.fillAmount.ToString("0.00"));
        if (slider != null && slider.normalizedValue > 0) screen.Append(" slider " + slider.normalizedValue.ToString("0.00"));
        screen.Append("\n");
        for (int i = 0; i < g.transform.childCount; i++) show(g.transform.GetChild(i).gameObject, depth + 1, screen);
    }
}
