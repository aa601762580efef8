// Stand-in for the marker web server: serves the files of a folder (www/ by default) over HTTP on
// localhost, paths matched without regard to case; a missing file is answered 404 "Not Found".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class StubServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();

    /// <summary>
    /// The folder that is served.
    /// </summary>
    public string Root;

    public StubServer(string root, int port = 80)
    {
        Root = root;
        _listener.Prefixes.Add("http://localhost:" + port + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string path = Resolve(context.Request.Url.AbsolutePath);
            byte[] body = path == null ? Encoding.UTF8.GetBytes("404 Not Found") : File.ReadAllBytes(path);
            context.Response.StatusCode = path == null ? 404 : 200;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    /// <summary>
    /// The file under Root whose path matches, each part compared without regard to case.
    /// </summary>
    string Resolve(string urlPath)
    {
        string current = Root;
        foreach (string part in Uri.UnescapeDataString(urlPath).Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            current = Directory.Exists(current) ? Directory.EnumerateFileSystemEntries(current).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) : null;
            if (current == null)
            {
                return null;
            }
        }
        return File.Exists(current) ? current : null;
    }

    public void Dispose()
    {
        _listener.Close();
    }

    /// <summary>
    /// dotnet run --project stubs/server [FOLDER]
    /// </summary>
    static void Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "www");
        using (new StubServer(root))
        {
            Console.WriteLine("Serving " + root + " on http://localhost/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
