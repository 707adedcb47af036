// The start: does the engine's part of starting the game. It builds the objects that the game's
// first scene holds, runs the engine stand-in's frame loop and hands it the player's commands,
// one a line, from standard input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Arguments are read as flag and value pairs, so a trailing flag with no value is ignored, and an
/// unknown flag is skipped along with its value. For example, "--speed 2 --data" sets the speed to
/// 2 and drops the final "--data". Speed and language values are parsed before anything starts, so
/// a bad value throws here.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        string data = null, save = null;
        double speed = 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--save") save = args[i + 1];
            else if (args[i] == "--speed") speed = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--language") Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true);
            else if (args[i] == "--device") SystemInfo.deviceUniqueIdentifier = args[i + 1];
        }
        // Without --data, the first folder found above the executable that holds both Resources
        // and src is used. If no such folder exists, the current directory is used.
        data = data ?? FindProjectRoot();
        // By default the save folder is "save" inside the data folder, whether the data folder was
        // given or found.
        save = save ?? Path.Combine(data, "save");
        // Relative paths are resolved against the current directory at this point, so later
        // directory changes do not move the data or the save folder.
        Engine.Init(Path.GetFullPath(data), Path.GetFullPath(save));
        // The plugin registrations run before any scene object exists, so those objects can find
        // the plugins when they wake.
        AndroidPlugins.Register();
        IOSPurchasePlugin.Install();
        BuildFirstScene();

        // This is the wall-clock length of one frame, divided by speed. With a FrameTime of 0.02 s
        // and --speed 2, each frame is paced to 10 ms. A speed of zero makes the length infinite,
        // and TimeSpan.FromSeconds throws.
        var frame = TimeSpan.FromSeconds(Engine.FrameTime / speed);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        long frames = 0;
        Action step = () =>
        {
            Engine.Step();
            frames++;
            // Each frame's target time is measured from the start (frames times the frame length),
            // not from the previous frame. A frame that runs late therefore shortens the next
            // sleeps instead of adding up, and nothing sleeps while the loop is behind.
            var wait = TimeSpan.FromTicks(frame.Ticks * frames) - clock.Elapsed;
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);
        };
        // One frame runs before the first command is read, so the first scene's objects have woken
        // and started before any input arrives.
        step();

        string line;
        // The loop ends when a frame or a "quit" command sets QuitRequested, or when standard
        // input ends.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo or a frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed before its effects, so the output shows which command caused
            // what.
            Console.WriteLine("> " + line);
            // Only the first space splits the line, so the argument keeps any inner spaces, for
            // example the name given to "click".
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    // Seconds are turned into a rounded number of frames. With FrameTime 0.02,
                    // "wait 1" runs 50 frames, and "wait 0.005" rounds to 0 frames and runs none.
                    int n = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Engine.FrameTime);
                    for (int i = 0; i < n && !Engine.QuitRequested; i++) step();
                    break;
                // Every input command is followed by exactly one frame, so the engine handles the
                // input before the next line is read.
                case "click": UserInput.Click(arg); step(); break;
                case "down": UserInput.PointerDown(arg); step(); break;
                case "up": UserInput.PointerUp(arg); step(); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); step(); break;
                // Pausing runs no frame. Resuming runs one, so the resume takes effect at once.
                case "pause": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); step(); break;
                // The screen is printed as it stands, without advancing a frame.
                case "screen": Console.Write("== screen ==\n" + UserInput.ScreenText() + "== end ==\n"); break;
                // Setting the flag only ends the loop at its next check; Engine.Quit below still
                // runs.
                case "quit": Engine.QuitRequested = true; break;
                default: Console.WriteLine("unknown command: " + parts[0]); break;
            }
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>The objects of the first scene, in the order that Unity wakes them.</summary>
    static void BuildFirstScene()
    {
        // With the camera at y 640 and an orthographic size of 640, the camera sees heights 0 to
        // 1280 in world units.
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(600, 640, -10);
        camera.AddComponent<Camera>().orthographicSize = 640;
        camera.AddComponent<cameraServer>();
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        new GameObject("SDKManager").AddComponent<SDKManager>();
        new GameObject("ShareSDKController").AddComponent<ShareSDKController>();
        // The instance is renamed so that it keeps the prefab's plain name and does not carry the
        // suffix Unity adds to clones.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/go_replaykit")).name = "go_replaykit";
        new GameObject("GameLogicManager").AddComponent<GameLogicManager>();
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    static string FindProjectRoot()
    {
        // The search walks from the executable's folder up to the file-system root and returns the
        // first folder that has both Resources and src.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
                return dir.FullName;
        return Directory.GetCurrentDirectory();
    }
}
