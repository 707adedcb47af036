using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// Plays the game as a player would: the host (and, when asked, the game server stand-in) run as
/// their own processes; the script is the host's commands; the result is everything it printed.
/// </summary>
public sealed class Game : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    Process server;

    public const int ServerPort = 7777;
    string data = Root;

    /// <summary>
    /// Runs the game with one of its settings (Resources/Config/SettingConfig) changed.
    /// </summary>
    public Game WithSetting(string key, string value)
    {
        return WithConfig("SettingConfig.json", "\\{\"key\":\"" + key + "\",\"value\":\"[^\"]*\"\\}", "{\"key\":\"" + key + "\",\"value\":\"" + value + "\"}");
    }

    /// <summary>
    /// Runs the game with a config table changed (a regular expression replaced); the other
    /// resources are the project's own.
    /// </summary>
    public Game WithConfig(string file, string pattern, string replacement)
    {
        if (data == Root)
        {
            data = Path.Combine(Save, "data");
            string res = Path.Combine(data, "Resources");
            Directory.CreateDirectory(Path.Combine(res, "Config"));
            foreach (var dir in Directory.GetDirectories(Path.Combine(Root, "Resources")))
                if (Path.GetFileName(dir) != "Config") Directory.CreateSymbolicLink(Path.Combine(res, Path.GetFileName(dir)), dir);
            foreach (var f in Directory.GetFiles(Path.Combine(Root, "Resources", "Config")))
                File.Copy(f, Path.Combine(res, "Config", Path.GetFileName(f)));
        }
        string path = Path.Combine(data, "Resources", "Config", file);
        File.WriteAllText(path, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(path), pattern, replacement));
        return this;
    }

    /// <summary>A returning player: these PlayerPrefs (JSON members) are saved before the game starts.</summary>
    public Game WithPrefs(string members)
    {
        Directory.CreateDirectory(Save);
        File.WriteAllText(Path.Combine(Save, "PlayerPrefs.json"), "{" + members + "}");
        return this;
    }

    /// <summary>A returning player: the first forest levels passed, the next one open.</summary>
    public Game WithForestLevelsPassed(int levels)
    {
        Directory.CreateDirectory(Save);
        File.WriteAllText(Path.Combine(Save, "PlayerLevelData_player_TraditionalForest"), "{\"list\":[" + string.Join(",",
            Enumerable.Range(0, levels + 1).Select(i => "{\"levelID\":" + i + ",\"isPass\":" + (i < levels ? "true" : "false") + "}")) + "]}");
        return this;
    }

    /// <summary>Starts the game server stand-in on its loopback port, with its state in this game's folder.</summary>
    public Game WithServer()
    {
        Directory.CreateDirectory(Save);
        server = Start("GameServer.dll", ServerPort + " " + Quote(Path.Combine(Save, "server")));
        string first = server.StandardOutput.ReadLine();
        if (first == null || !first.Contains("listening")) throw new InvalidOperationException("server did not start: " + first + server.StandardError.ReadToEnd());
        return this;
    }

    /// <summary>Runs the host with these commands (one a line) and returns its output.</summary>
    public string Play(string script, string extraArgs = "")
    {
        var host = Start("host.dll", "--data " + Quote(data) + " --save " + Quote(Save) + " --speed 20 " + extraArgs);
        var output = new System.Text.StringBuilder();
        host.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        host.BeginOutputReadLine();
        host.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
        host.StandardInput.Close();
        if (!host.WaitForExit(240000)) { host.Kill(true); throw new TimeoutException("host did not finish:\n" + output); }
        host.WaitForExit();
        lock (output) return output.ToString();
    }

    static Process Start(string dll, string args)
    {
        var psi = new ProcessStartInfo("dotnet", Quote(Path.Combine(AppContext.BaseDirectory, dll)) + " " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        return Process.Start(psi);
    }

    static string Quote(string s) { return "\"" + s + "\""; }

    static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src"))) return dir.FullName;
        throw new DirectoryNotFoundException("project root");
    }

    public void Dispose()
    {
        if (server != null && !server.HasExited) { server.Kill(true); server.WaitForExit(); }
        try { Directory.Delete(Save, true); } catch (IOException) { }
    }
}
