// Stand-in for the game framework's network types (written from their callers in src/).
using System.IO;
using System.Net;

namespace GameFramework.Network
{
    public enum ServiceType
    {
        Tcp,
        TcpWithSyncReceive,
        Udp
    }

    public enum NetworkErrorCode
    {
        Unknown,
        ConnectError,
        SendError,
        ReceiveError,
        SerializeError,
        DeserializePacketHeaderError,
        DeserializePacketError
    }

    public abstract class Packet : BaseEventArgs, IReference
    {
        public abstract int Id
        {
            get;
        }

        public abstract void Clear();
    }

    public interface IPacketHeader
    {
        int PacketLength
        {
            get;
        }
    }

    public interface IPacketHandler
    {
        int Id
        {
            get;
        }

        void Handle(object sender, Packet packet);
    }

    public interface INetworkChannelHelper
    {
        int PacketHeaderLength
        {
            get;
        }

        void Initialize(INetworkChannel networkChannel);

        void Shutdown();

        void PrepareForConnecting();

        bool SendHeartBeat();

        bool Serialize<T>(T packet, Stream destination) where T : Packet;

        IPacketHeader DeserializePacketHeader(Stream source, out object customErrorData);

        Packet DeserializePacket(IPacketHeader packetHeader, Stream source, out object customErrorData);
    }

    public interface INetworkChannel
    {
        string Name
        {
            get;
        }

        ServiceType ServiceType
        {
            get;
        }

        bool Connected
        {
            get;
        }

        float HeartBeatInterval
        {
            get;
            set;
        }

        int MissHeartBeatCount
        {
            get;
        }

        void RegisterHandler(IPacketHandler handler);

        void Connect(IPAddress ipAddress, int port);

        void Connect(IPAddress ipAddress, int port, object userData);

        void Send<T>(T packet) where T : Packet;

        void Close();
    }
}
