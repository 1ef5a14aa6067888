// Test helper: the server stand-in on a copy of its data, and the program started afresh through
// the example's scenes, driven by the example's commands.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class App
{
    /// <summary>
    /// A new temporary folder for each test run, so files that arrived in earlier runs never count
    /// in received.
    /// </summary>
    public static readonly string serverDir = Path.Combine(Path.GetTempPath(), "lesson-server-" + Guid.NewGuid().ToString("N"));
    static readonly string sourceDir;
    static Microsoft.AspNetCore.Builder.WebApplication server;

    /// <summary>
    /// Walks up from the build output to the folder holding Lessons.slnx, copies the server's files
    /// tree under serverDir with the same relative paths, and starts the server once for all tests;
    /// data.json is copied later, by start.
    /// </summary>
    static App()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Lessons.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        sourceDir = Path.Combine(dir, "stubs", "server");
        foreach (string file in Directory.GetFiles(Path.Combine(sourceDir, "files"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(serverDir, Path.GetRelativePath(sourceDir, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        server = LessonServer.start(serverDir, "http://localhost:80");
    }

    /// <summary>Runs during with a bare server on port 80 in place of the lesson server: it answers each request with reply and closes.</summary>
    public static void withBareServer(string reply, Action during)
    {
        // The lesson server is stopped first to free port 80, and the finally block starts it
        // again on the same data even when during throws.
        server.StopAsync().Wait();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 80);
        listener.Start();
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        string request = "";
                        int b;
                        while (!request.EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0) request += (char)b;
                        stream.Write(Encoding.ASCII.GetBytes(reply));
                    }
                }
            }
            catch (Exception) { } // the listener was stopped
        });
        try { during(); }
        finally
        {
            listener.Stop();
            server = LessonServer.start(serverDir, "http://localhost:80");
        }
    }

    /// <summary>A first start on empty data, with the server's sample data, waiting for the list.</summary>
    public static void start()
    {
        // Overwriting data.json undoes editServerData from earlier tests, and deleting received
        // makes the server's numbering of kept requests begin again at 1.
        File.Copy(Path.Combine(sourceDir, "data.json"), Path.Combine(serverDir, "data.json"), true);
        if (Directory.Exists(Path.Combine(serverDir, "received"))) Directory.Delete(Path.Combine(serverDir, "received"), true);
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "lessons-test-" + Guid.NewGuid().ToString("N"));
        Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        restart();
    }

    /// <summary>Starts the program again on the same data, as after quitting it.</summary>
    public static void restart()
    {
        // Each start begins with the head level, whatever an earlier test turned it to.
        GvrViewer.Instance.HeadPose.Orientation = Quaternion.identity;
        Program.start();
        // With no network the list is not waited for, so an offline restart returns as soon as
        // Program.start does.
        if (Host.internetReachability != NetworkReachability.NotReachable) until(() => items().Length >= 13);
    }

    public static void run(params string[] commands)
    {
        foreach (string command in commands) Program.run(command);
    }

    public static void until(Func<bool> done, float seconds = 15)
    {
        // Fails the test with "timed out" when Host.runUntil returns false.
        Assert.True(Host.runUntil(done, seconds), "timed out");
    }

    public static GameData data { get { return GameObject.Find("GameData").GetComponent<GameData>(); } }

    public static T find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public static string text(string name) { return find<Text>(name).text; }

    public static LocaleItemView[] items()
    {
        // Only active objects with a LocaleItemView count, in the order of Host.allObjects;
        // clickItem numbers items by this order.
        return Host.allObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<LocaleItemView>()).Where(v => v != null).ToArray();
    }

    /// <summary>Clicks a button of the first list item of that locale.</summary>
    public static void clickItem(long localeId, string method)
    {
        // The number is one-based: a locale whose first item is at index 2 gives "click
        // LocaleItemView#3 …", and a locale with no item gives #0.
        run("click LocaleItemView#" + (Array.FindIndex(items(), v => v.localeData.id == localeId) + 1) + " " + method);
    }

    public static string box(string name = "WarningModalBox")
    {
        GameObject box = GameObject.Find(name);
        // Null while no object has that name, so until can wait for a box to appear.
        return box == null ? null : box.GetComponent<ModalBoxView>().messageText.text;
    }

    public static void download(long localeId = 1)
    {
        clickItem(localeId, "downloadButton");
        until(() => box("ConfirmModalBox") != null);
        run("click ConfirmModalBox confirmButton");
        // The ?. makes the check false while the locale has no stage list yet.
        until(() => data.getStageListByLocaleId(localeId)?.Count > 0);
    }

    /// <summary>Plays a downloaded locale from that stage: play, level head, start.</summary>
    public static void enterStage(long stageId, long localeId = 1)
    {
        clickItem(localeId, "playButton");
        until(() => Host.currentScene == "StartButtonScene");
        run("look 0 0 0");
        // The stage is set on GameData directly instead of being chosen in the scene.
        data.currentStageId = stageId;
        until(() => GameObject.Find("StartButton1") != null);
        run("click StartButton1 toCurrentStageScene");
        until(() => Host.currentScene == "PlayerScene" && GameObject.Find("Player") != null);
        run("wait 0.1");
    }

    public static float videoTime { get { return find<Player>("Player").GetTimeElapsed(); } }

    public static void editServerData(string from, string to)
    {
        string file = Path.Combine(serverDir, "data.json");
        // Replaces every occurrence as plain text; the server reads data.json on each request, so
        // the change counts from the next request until start copies the file again.
        File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
    }

    public static string[] received(string pattern)
    {
        string dir = Path.Combine(serverDir, "received");
        // Searches subfolders too, so uploads count; the order is by path as text, so
        // answers_10.json comes before answers_2.json.
        return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).OrderBy(f => f).ToArray() : new string[0];
    }
}
