/*
 * Checks each game action from the server against the client's current game state. SetGameState
 * records the state, and an action whose RequiredGameState differs raises RequiredGameStateProblem
 * instead of being logged. DisconnectAction tells the server the client is leaving.
 */
using System;
using Planet.Enums;
using Planet.Tools;
using protocol;

namespace Planet.Service.Network
{
    public interface IProcessActionService
    {
        event Action RequiredGameStateProblem;
        void SetGameState(GameState gameState);
        void DisconnectAction();
    }

    public class ProcessActionService : IProcessActionService
    {
        private readonly IConnectionService _connectionService;
        /// <summary>
        /// Holds GameState.Init, the enum default, until SetGameState is called.
        /// </summary>
        private GameState _gameState;

        public ProcessActionService(IConnectionService connectionService)
        {
            _connectionService = connectionService;
            _connectionService.ActionReceived += ConnectionServiceOnActionReceived;
        }

        public event Action RequiredGameStateProblem;

        public void SetGameState(GameState gameState)
        {
            _gameState = gameState;
        }

        public void DisconnectAction()
        {
            _connectionService.Send(new ProtoAction(pMessage.Type.MTYPE_CLIENT_DISCONNECTED));
        }

        private void ConnectionServiceOnActionReceived(pMessage message)
        {
            // Example: in Init, an action requiring Game raises the problem event and returns,
            // while one requiring Init is only logged, in debug builds.
            if (message.RequiredGameState != _gameState)
            {
                if (RequiredGameStateProblem != null)
                    RequiredGameStateProblem();
                return;
            }
            Logger.Log(Logger.LogComponents.Network, "Action for game state " + message.RequiredGameState);
        }
    }
}
