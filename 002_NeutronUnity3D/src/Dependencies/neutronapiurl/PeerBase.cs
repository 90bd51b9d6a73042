using System.Collections;

namespace DE.Exitgames.Neutron.Client
{
    /// <summary>
    /// Derived peers implement every abstract member below; this class holds only shared settings
    /// and timing state.
    /// </summary>
    abstract class PeerBase
    {
        /// <summary>
        /// Signed byte, so state values must fit in -128 to 127.
        /// </summary>
        internal System.SByte peerState;
        internal NPeer.DebugLevel debugOut = NPeer.DebugLevel.ERROR;

        /** The number of commands per datagram. */
        public int commandBufferSize = 100;

        /** Outgoing queue size warning limit. */
        public int warningSize = 25;

        /** Send something within this interval or send ping . */
        public int timeAllowanceInt = 2000;

        public int sentCountAllowance = 3;

        /** Time interval in ms between sent Pings */
        public int timePingInterval = 2000;

        //ping and time related definitions
        internal long serverTimeOffset;
        internal int roundTripTime;
        internal int roundTripTimeVariance;

        /// <summary>
        /// Static, so one count is shared by all peers rather than kept per instance.
        /// </summary>
        internal static short peerCount = 0;

        internal abstract long BytesIn  { get; }
        
        internal abstract long BytesOut { get; }

        internal abstract bool nNetConnect(string ipport, string appID);

        internal abstract void nNetDisconnect();

        internal abstract void StopConnection();

        internal abstract short opSendOperation(Hashtable parameters, System.SByte opCode, bool sendReliable);

        internal abstract void service();

        internal abstract bool dispatchIncomingCommands();

        internal abstract void sendOutgoingCommands();
    }
}
