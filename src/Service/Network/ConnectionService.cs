/*
 * Keeps one TCP connection to the game server, using protobuf-net messages with base-128 length
 * prefixes. Connect starts a background thread that connects, sends a handshake with the client
 * version and reads messages in a loop. Each message and any failure is queued to the
 * ThreadController's main-thread queue, where Process raises the matching event and OnNetworkError
 * tears down and may reconnect. Each attempt gets a new TcpClient stored in _client, and queued
 * callbacks compare against it, so callbacks from a closed or replaced client are dropped.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Planet.Controller.Network;
using Planet.Model.Options;
using Planet.Tools;
using ProtoBuf;
using protocol;

namespace Planet.Service.Network
{
    public interface IConnectionService
    {
        event Action ConnectionSuccessful;
        event Action Reconnecting;
        event Action NetworkErrorHappened;
        event Action PerformQuit;
        event Action<ClientUpdateUrgency, string> UpdateNeeded;
        event Action<ProtoAction> ActionSent;
        event Action<pMessage> ActionReceived;
        bool IsConnected { get; }
        bool ConnectionStarted { get; }
        bool GameWithFocus { get; set; }
        void Connect();
        void Send(ProtoAction action);
        void Disconnect();
        void Stop();
        void GracefulDisconnect();
        void ForceDisconnect();
    }

    public class ConnectionService : IConnectionService
    {
        private const string ClientVersion = "1.6";
        /// <summary>
        /// Milliseconds slept on the background thread before a reconnect attempt; the first
        /// connection uses 0.
        /// </summary>
        private const int ReconnectDelay = 1000;

        private readonly IOptions _options;
        private readonly IThreadController _threadController;
        private TcpClient _client;
        private bool _stopped;

        public ConnectionService(IOptions options, IThreadController threadController)
        {
            _options = options;
            _threadController = threadController;
        }

        public event Action ConnectionSuccessful;
        public event Action Reconnecting;
        public event Action NetworkErrorHappened;
        public event Action PerformQuit;
        public event Action<ClientUpdateUrgency, string> UpdateNeeded;
        public event Action<ProtoAction> ActionSent;
        public event Action<pMessage> ActionReceived;

        public bool IsConnected { get; private set; }

        public bool ConnectionStarted { get; private set; }

        public bool GameWithFocus { get; set; }

        public void Connect()
        {
            Connect(0);
        }

        private void Connect(int delay)
        {
            ConnectionStarted = true;
            var client = new TcpClient();
            // Precondition: ServerAddress must be "host:port", because the part after the colon is
            // parsed as the port inside the background lambda.
            var address = _options.ServerAddress.Split(':');
            // Stored before the thread starts, so results from the new client pass the client
            // checks in Process and OnNetworkError.
            _client = client;
            _threadController.RunInBackground(() => Receive(client, address[0], int.Parse(address[1]), delay));
        }

        private void Receive(TcpClient client, string host, int port, int delay)
        {
            try
            {
                Thread.Sleep(delay);
                client.Connect(host, port);
                var stream = client.GetStream();
                Serializer.SerializeWithLengthPrefix(stream, new pMessage { MessageType = pMessage.Type.MTYPE_CLIENT_CONNECT, Version = ClientVersion }, PrefixStyle.Base128);
                while (true)
                {
                    var message = Serializer.DeserializeWithLengthPrefix<pMessage>(stream, PrefixStyle.Base128);
                    // A null read is treated as the server closing the stream and is thrown as an
                    // error, so it follows the same teardown path as a failure.
                    if (message == null)
                        throw new IOException("The server closed the connection");
                    // message is declared inside the loop, so each queued closure captures its own
                    // message.
                    _threadController.RunOnMainThread(() => Process(client, message));
                }
            }
            catch (Exception e)
            {
                _threadController.RunOnMainThread(() => OnNetworkError(client, e));
            }
        }

        private void Process(TcpClient client, pMessage message)
        {
            if (client != _client)
                return;
            switch (message.MessageType)
            {
                case pMessage.Type.MTYPE_CONNECTED:
                    // IsConnected becomes true only on the server's confirmation, not when the
                    // socket connects. Types with no case here raise no event.
                    IsConnected = true;
                    if (ConnectionSuccessful != null)
                        ConnectionSuccessful();
                    break;
                case pMessage.Type.MTYPE_UPDATE_NEEDED:
                    if (UpdateNeeded != null)
                        UpdateNeeded(message.Urgency, message.MarketUrl);
                    break;
                case pMessage.Type.MTYPE_PERFORM_QUIT:
                    if (PerformQuit != null)
                        PerformQuit();
                    break;
                case pMessage.Type.MTYPE_GAME_ACTION:
                    if (ActionReceived != null)
                        ActionReceived(message);
                    break;
            }
        }

        private void OnNetworkError(TcpClient client, Exception e)
        {
            if (client != _client)
                return;
            Logger.Log(Logger.LogComponents.Network, "Network error: " + e.Message);
            Disconnect();
            if (NetworkErrorHappened != null)
                NetworkErrorHappened();
            // Reconnects only while the game has focus and none of Stop, GracefulDisconnect or
            // ForceDisconnect has been called. _stopped is never cleared in this class, so after
            // any of them, errors no longer reconnect.
            if (GameWithFocus && !_stopped)
            {
                if (Reconnecting != null)
                    Reconnecting();
                Connect(ReconnectDelay);
            }
        }

        public void Send(ProtoAction action)
        {
            // Requires a live client, since Disconnect sets _client to null; ActionSent fires only
            // after the write returns.
            Serializer.SerializeWithLengthPrefix(_client.GetStream(), action.Message, PrefixStyle.Base128);
            if (ActionSent != null)
                ActionSent(action);
        }

        public void Disconnect()
        {
            if (_client != null)
                _client.Close();
            _client = null;
            IsConnected = false;
            ConnectionStarted = false;
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void GracefulDisconnect()
        {
            _stopped = true;
            // Only the send direction is shut, so the receive loop keeps reading until the stream
            // ends or fails. It then reaches OnNetworkError, where _stopped blocks a reconnect.
            if (IsConnected)
                _client.Client.Shutdown(SocketShutdown.Send);
        }

        public void ForceDisconnect()
        {
            _stopped = true;
            // Disconnect sets _client to null, so the read error from the closed socket is dropped
            // by the client check and NetworkErrorHappened is not raised.
            Disconnect();
        }
    }
}
