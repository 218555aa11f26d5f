// Stand-in for the game framework's network event args (written from their callers in src/).
using GameFramework;
using GameFramework.Event;
using GameFramework.Network;

namespace UnityGameFramework.Runtime
{
    public sealed class NetworkConnectedEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(NetworkConnectedEventArgs).GetHashCode();

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public INetworkChannel NetworkChannel
        {
            get;
            private set;
        }

        public object UserData
        {
            get;
            private set;
        }

        public static NetworkConnectedEventArgs Create(INetworkChannel networkChannel, object userData)
        {
            NetworkConnectedEventArgs e = ReferencePool.Acquire<NetworkConnectedEventArgs>();
            e.NetworkChannel = networkChannel;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            NetworkChannel = null;
            UserData = null;
        }
    }

    public sealed class NetworkClosedEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(NetworkClosedEventArgs).GetHashCode();

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public INetworkChannel NetworkChannel
        {
            get;
            private set;
        }

        public static NetworkClosedEventArgs Create(INetworkChannel networkChannel)
        {
            NetworkClosedEventArgs e = ReferencePool.Acquire<NetworkClosedEventArgs>();
            e.NetworkChannel = networkChannel;
            return e;
        }

        public override void Clear()
        {
            NetworkChannel = null;
        }
    }

    public sealed class NetworkMissHeartBeatEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(NetworkMissHeartBeatEventArgs).GetHashCode();

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public INetworkChannel NetworkChannel
        {
            get;
            private set;
        }

        public int MissCount
        {
            get;
            private set;
        }

        public static NetworkMissHeartBeatEventArgs Create(INetworkChannel networkChannel, int missCount)
        {
            NetworkMissHeartBeatEventArgs e = ReferencePool.Acquire<NetworkMissHeartBeatEventArgs>();
            e.NetworkChannel = networkChannel;
            e.MissCount = missCount;
            return e;
        }

        public override void Clear()
        {
            NetworkChannel = null;
            MissCount = 0;
        }
    }

    public sealed class NetworkErrorEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(NetworkErrorEventArgs).GetHashCode();

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public INetworkChannel NetworkChannel
        {
            get;
            private set;
        }

        public NetworkErrorCode ErrorCode
        {
            get;
            private set;
        }

        public string ErrorMessage
        {
            get;
            private set;
        }

        public static NetworkErrorEventArgs Create(INetworkChannel networkChannel, NetworkErrorCode errorCode, string errorMessage)
        {
            NetworkErrorEventArgs e = ReferencePool.Acquire<NetworkErrorEventArgs>();
            e.NetworkChannel = networkChannel;
            e.ErrorCode = errorCode;
            e.ErrorMessage = errorMessage;
            return e;
        }

        public override void Clear()
        {
            NetworkChannel = null;
            ErrorCode = NetworkErrorCode.Unknown;
            ErrorMessage = null;
        }
    }

    public sealed class NetworkCustomErrorEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(NetworkCustomErrorEventArgs).GetHashCode();

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public INetworkChannel NetworkChannel
        {
            get;
            private set;
        }

        public object CustomErrorData
        {
            get;
            private set;
        }

        public static NetworkCustomErrorEventArgs Create(INetworkChannel networkChannel, object customErrorData)
        {
            NetworkCustomErrorEventArgs e = ReferencePool.Acquire<NetworkCustomErrorEventArgs>();
            e.NetworkChannel = networkChannel;
            e.CustomErrorData = customErrorData;
            return e;
        }

        public override void Clear()
        {
            NetworkChannel = null;
            CustomErrorData = null;
        }
    }
}
