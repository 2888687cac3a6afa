/*
 * Defines the wire messages exchanged with the server. pMessage is a single protobuf-net contract
 * used in both directions, with MessageType selecting which other fields matter. ProtoAction
 * builds a pMessage from a type for sending.
 */
using Planet.Enums;
using ProtoBuf;

namespace protocol
{
    public enum ClientUpdateUrgency
    {
        UpdateAvailable,
        CriticalUpdateAvailable
    }

    [ProtoContract]
    public class pMessage
    {
        public enum Type
        {
            /// <summary>
            /// Numbering starts at 1 and the rest follow in order up to 6; these numbers are what
            /// goes on the wire.
            /// </summary>
            MTYPE_CLIENT_CONNECT = 1,
            MTYPE_CONNECTED,
            MTYPE_UPDATE_NEEDED,
            MTYPE_PERFORM_QUIT,
            MTYPE_CLIENT_DISCONNECTED,
            MTYPE_GAME_ACTION
        }

        /// <summary>
        /// Tags 1 to 5 fix the wire layout, so changing them breaks compatibility with the server.
        /// </summary>
        [ProtoMember(1)]
        public Type MessageType { get; set; }

        [ProtoMember(2)]
        public string Version { get; set; }

        [ProtoMember(3)]
        public ClientUpdateUrgency Urgency { get; set; }

        [ProtoMember(4)]
        public string MarketUrl { get; set; }

        [ProtoMember(5)]
        public GameState RequiredGameState { get; set; }
    }

    public class ProtoAction
    {
        public ProtoAction(pMessage.Type protoActionType)
        {
            ProtoActionType = protoActionType;
            Message = new pMessage { MessageType = protoActionType };
        }

        public pMessage.Type ProtoActionType { get; private set; }

        public pMessage Message { get; private set; }
    }
}
