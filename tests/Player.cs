using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player at the host, with a data folder of its own, against the server stand-in serving a
/// copy of its data that a test may change.
/// </summary>
public sealed class Player : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("data").FullName;
    public readonly string ServerData = Directory.CreateTempSubdirectory("www").FullName;
    readonly StubServer _server;

    public Player(bool server = true)
    {
        string www = Path.Combine(AppContext.BaseDirectory, "www");
        foreach (string file in Directory.GetFiles(www, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(ServerData, Path.GetRelativePath(www, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        _server = server ? new StubServer(ServerData) : null;
    }

    /// <summary>
    /// Starts the host at the scene, types the commands and returns what it printed.
    /// </summary>
    public string Play(string scene, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add(scene);
        start.Environment["DATA_PATH"] = Data;
        using Process host = Process.Start(start);
        host.StandardInput.Write(string.Join("\n", commands) + "\n");
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    /// <summary>
    /// A first sync from the main menu.
    /// </summary>
    public string Sync()
    {
        return Play("MainMenu", "wait 0.5");
    }

    /// <summary>
    /// A file of the server's cards folder.
    /// </summary>
    public string ServerFile(string name)
    {
        return Path.Combine(ServerData, "ZIRA", name);
    }

    /// <summary>
    /// Changes the server's markers.json.
    /// </summary>
    public void ChangeServerList(Action<MarkersList> change)
    {
        MarkersList list = JsonUtility.FromJson<MarkersList>(File.ReadAllText(ServerFile("markers.json")));
        change(list);
        File.WriteAllText(ServerFile("markers.json"), JsonUtility.ToJson(list));
    }

    /// <summary>
    /// A server fault: until disposed, every request under the path (as "/ZIRA/fsets/") is answered
    /// 500 with a page of its own.
    /// </summary>
    public static IDisposable ServerError(string path)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost" + path);
        listener.Start();
        byte[] page = Encoding.UTF8.GetBytes("<h1>Internal Server Error</h1>");
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.StatusCode = 500;
                context.Response.OutputStream.Write(page);
                context.Response.Close();
            }
        });
        return listener;
    }

    public string DataFile(string name)
    {
        return Path.Combine(Data, name);
    }

    public MarkersList Database
    {
        get { return JsonUtility.FromJson<MarkersList>(File.ReadAllText(DataFile("DownloadedMarkers.json"))); }
    }

    /// <summary>
    /// Each `show NAME` in the output, in order: its first line and its components' lines.
    /// </summary>
    public static string[] Shown(string output, string name)
    {
        return Regex.Matches(output, "^" + Regex.Escape(name) + " active=.*(\n  .*)*", RegexOptions.Multiline).Select(m => m.Value).ToArray();
    }

    public void Dispose()
    {
        _server?.Dispose();
        Directory.Delete(Data, true);
        Directory.Delete(ServerData, true);
    }
}
