/*
 * Base for the game tests: it captures console output as Log, starts the server and Bootstrap
 * through Start, and offers Until, Text and Shown to poll and read the scene by path. The
 * constructor redirects Console.Out and Dispose restores it and stops the server, so each test's
 * Log holds only its own output. Tests run one at a time because the console, PlayerPrefs and
 * Engine are shared.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ninject;
using Planet;
using Planet.Enums;
using protocol;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the player does: a fresh scene, the object Scripts with Bootstrap,
// focus, and the game server stand-in on a free port.
public abstract class Game : IDisposable
{
    protected const string Menu = "UI Root/MainMenu/MainMenu";
    protected const string Spinner = "UI Root/Shared/Spinner";
    protected const string Window = "UI Root/Windows/Window";
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();
    private readonly TextWriter _synchronizedOutput;
    protected GameServer Server;

    protected Game()
    {
        Engine.Reset();
        LangResources.CurrentLanguage = LangResources.English;
        // Network threads also write to the console, so writes go through a synchronized wrapper
        // and Log locks that wrapper while reading.
        _synchronizedOutput = TextWriter.Synchronized(_output);
        Console.SetOut(_synchronizedOutput);
    }

    protected string Log
    {
        get { lock (_synchronizedOutput) return _output.ToString(); }
    }

    protected IKernel Start(bool serverUp = true, ClientUpdateUrgency? urgency = null, string marketUrl = null)
    {
        // Port 0 makes the system pick a free port; the listener is stopped so GameServer can bind
        // that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Server = new GameServer(port, urgency, marketUrl);
        if (serverUp)
            Server.Start();
        // Set before Bootstrap is added, so the game started below connects to this server.
        PlayerPrefs.SetString("ServerAddress", "127.0.0.1:" + port);
        var kernel = new GameObject("Scripts").AddComponent<Bootstrap>().Kernel;
        Engine.Focus(true);
        return kernel;
    }

    protected static void Until(Func<bool> condition)
    {
        // At most 500 rounds of one frame and a 10 ms sleep, about five seconds plus frame time;
        // the final check makes a timeout fail the test.
        for (var i = 0; i < 500 && !condition(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    protected static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    protected static bool Shown(string path)
    {
        return GameObject.Find(path).activeInHierarchy;
    }

    public void Dispose()
    {
        if (Server != null)
            Server.Stop();
        Console.SetOut(_console);
    }
}
