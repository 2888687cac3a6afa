// Stand-in for the game server, on 127.0.0.1: it answers the client's hello with connected, or with
// update needed when started with --update, prints what it receives, and sends what standard
// input asks: quit, action STATE, drop.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Planet.Enums;
using Planet.Model.Options;
using ProtoBuf;
using protocol;

public class GameServer
{
    public readonly List<pMessage.Type> Received = new List<pMessage.Type>();
    private readonly TcpListener _listener;
    private readonly ClientUpdateUrgency? _urgency;
    private readonly string _marketUrl;
    private TcpClient _client;

    public GameServer(int port, ClientUpdateUrgency? urgency, string marketUrl)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _urgency = urgency;
        _marketUrl = marketUrl;
    }

    public int Connections { get; private set; }

    public int Port
    {
        get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
    }

    public static void Main(string[] args)
    {
        var port = args.Length > 0 && char.IsDigit(args[0][0]) ? int.Parse(args[0]) : int.Parse(new Options().ServerAddress.Split(':')[1]);
        var update = Array.IndexOf(args, "--update");
        ClientUpdateUrgency? urgency = null;
        if (update >= 0)
            urgency = args[update + 1] == "critical" ? ClientUpdateUrgency.CriticalUpdateAvailable : ClientUpdateUrgency.UpdateAvailable;
        var server = new GameServer(port, urgency, update >= 0 && args.Length > update + 2 ? args[update + 2] : null);
        server.Start();
        Console.WriteLine("Game server on 127.0.0.1:" + server.Port);
        string line;
        while ((line = Console.ReadLine()) != null)
            server.Command(line);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        _listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Stop();
        Command("drop");
    }

    public void Command(string line)
    {
        var words = line.Split(' ');
        var client = _client;
        if (client == null)
            Console.WriteLine("No client");
        else if (words[0] == "quit")
            Send(client, new pMessage { MessageType = pMessage.Type.MTYPE_PERFORM_QUIT });
        else if (words[0] == "action")
            Send(client, new pMessage { MessageType = pMessage.Type.MTYPE_GAME_ACTION, RequiredGameState = (GameState)Enum.Parse(typeof(GameState), words[1]) });
        else if (words[0] == "drop")
            client.Close();
        else
            Console.WriteLine("Commands: quit, action STATE, drop");
    }

    private void Accept()
    {
        try
        {
            while (true)
            {
                var client = _listener.AcceptTcpClient();
                _client = client;
                Connections++;
                new Thread(() => Receive(client)) { IsBackground = true }.Start();
            }
        }
        catch (Exception)
        {
        }
    }

    private void Receive(TcpClient client)
    {
        try
        {
            pMessage message;
            while ((message = Serializer.DeserializeWithLengthPrefix<pMessage>(client.GetStream(), PrefixStyle.Base128)) != null)
            {
                Console.WriteLine("Received " + message.MessageType);
                lock (Received)
                    Received.Add(message.MessageType);
                if (message.MessageType != pMessage.Type.MTYPE_CLIENT_CONNECT)
                    continue;
                if (_urgency == null)
                    Send(client, new pMessage { MessageType = pMessage.Type.MTYPE_CONNECTED });
                else
                    Send(client, new pMessage { MessageType = pMessage.Type.MTYPE_UPDATE_NEEDED, Urgency = _urgency.Value, MarketUrl = _marketUrl });
            }
        }
        catch (Exception)
        {
        }
        client.Close();
        if (_client == client)
            _client = null;
        Console.WriteLine("Client disconnected");
    }

    private static void Send(TcpClient client, pMessage message)
    {
        lock (client)
            Serializer.SerializeWithLengthPrefix(client.GetStream(), message, PrefixStyle.Base128);
    }
}
