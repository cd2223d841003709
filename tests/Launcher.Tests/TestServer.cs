/*
 * Gives each test a private temporary folder holding a copy of the patch-server stubs under
 * server/, plus a user-data folder, and serves server/ over HTTP on a free loopback port. The
 * constructor copies the files, redirects XDG_DATA_HOME, picks the port and starts a background
 * loop that answers each request with the file at its path or a 404. Dispose stops the listener,
 * restores the variable and deletes the folder. Parallel tests are disabled for the assembly
 * because the variable and the settings file are shared by the whole process.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests;

/// <summary>
/// Serves a temporary copy of stubs/patch-server over loopback HTTP, and gives each test a temporary
/// folder of its own (also LocalApplicationData, through XDG_DATA_HOME), deleted on Dispose.
/// </summary>
public sealed class TestServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string? _userDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    public TestServer()
    {
        var source = Path.Combine(AppContext.BaseDirectory, "patch-server");
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            Write(Path.GetRelativePath(source, file), File.ReadAllText(file));
        }

        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Folder, "user-data")).FullName);
        // Port 0 makes the system pick a free port, which is read and then released so
        // HttpListener can bind it.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        // The serving loop runs unawaited. It ends when Stop closes the listener and
        // GetContextAsync throws.
        _ = ServeAsync();
    }

    public string Folder { get; } = Directory.CreateTempSubdirectory("ixvabex-tests").FullName;

    public string Root => Path.Combine(Folder, "server");

    public string Url { get; }

    public void Write(string path, string content)
    {
        var fullPath = Path.Combine(Root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
        File.WriteAllText(fullPath, content);
    }

    /// <summary>
    /// An executable shell script that stands in for a program the launcher starts.
    /// </summary>
    public static void WriteScript(string path, string command)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, $"#!/bin/sh\n{command}\n");
        File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    public static async Task<bool> Eventually(Func<bool> condition)
    {
        // Polls up to 50 times at 100 ms intervals, about five seconds in all, then checks the
        // condition one last time.
        for (var attempt = 0; attempt < 50 && !condition(); attempt++)
        {
            await Task.Delay(100);
        }

        return condition();
    }

    public void Stop() => _listener.Close();

    public void Dispose()
    {
        Stop();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _userDataHome);
        Directory.Delete(Folder, recursive: true);
    }

    private async Task ServeAsync()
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

            // The URL path is unescaped and taken relative to Root, so /files/data/client.ini maps
            // to server/files/data/client.ini.
            var path = Path.Combine(Root, Uri.UnescapeDataString(context.Request.Url!.AbsolutePath.TrimStart('/')));
            if (File.Exists(path))
            {
                await context.Response.OutputStream.WriteAsync(await File.ReadAllBytesAsync(path));
            }
            else
            {
                context.Response.StatusCode = 404;
            }

            context.Response.Close();
        }
    }
}
