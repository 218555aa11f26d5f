// Stand-in for the game framework's network channel (written from its callers in src/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GameFramework;
using GameFramework.Network;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// A TCP or UDP socket polled on the main thread by NetworkComponent.Update: received bytes are
    /// framed through the helper and handed to the handlers there, so every event is fired there.
    /// </summary>
    internal sealed class NetworkChannel : INetworkChannel
    {
        private const int ConnectTimeoutMilliseconds = 5000;
        private const int MaxReadsPerUpdate = 256;

        private readonly NetworkComponent mOwner;
        private readonly string mName;
        private readonly ServiceType mServiceType;
        private readonly INetworkChannelHelper mHelper;
        private readonly Dictionary<int, IPacketHandler> mHandlers = new Dictionary<int, IPacketHandler>();
        private readonly byte[] mReadBuffer = new byte[65536];
        private byte[] mStreamBuffer = new byte[4096];
        private int mStreamCount;
        private IPacketHeader mPendingHeader;
        private Socket mSocket;
        private bool mConnected;
        private bool mFaulted;
        private float mHeartBeatInterval = 30f;
        private float mHeartBeatElapse;
        private bool mBeatSent;
        private bool mReceivedSinceBeat;
        private int mMissHeartBeatCount;

        public NetworkChannel(NetworkComponent owner, string name, ServiceType serviceType, INetworkChannelHelper helper)
        {
            mOwner = owner;
            mName = name;
            mServiceType = serviceType;
            mHelper = helper;
        }

        public string Name
        {
            get
            {
                return mName;
            }
        }

        public ServiceType ServiceType
        {
            get
            {
                return mServiceType;
            }
        }

        public bool Connected
        {
            get
            {
                return mConnected;
            }
        }

        public float HeartBeatInterval
        {
            get
            {
                return mHeartBeatInterval;
            }
            set
            {
                mHeartBeatInterval = value;
            }
        }

        public int MissHeartBeatCount
        {
            get
            {
                return mMissHeartBeatCount;
            }
        }

        internal INetworkChannelHelper Helper
        {
            get
            {
                return mHelper;
            }
        }

        public void RegisterHandler(IPacketHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            mHandlers[handler.Id] = handler;
        }

        public void Connect(IPAddress ipAddress, int port)
        {
            Connect(ipAddress, port, null);
        }

        public void Connect(IPAddress ipAddress, int port, object userData)
        {
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }

            Close();
            mHelper.PrepareForConnecting();
            bool udp = mServiceType == ServiceType.Udp;
            mSocket = new Socket(ipAddress.AddressFamily, udp ? SocketType.Dgram : SocketType.Stream, udp ? ProtocolType.Udp : ProtocolType.Tcp);
            mFaulted = false;
            try
            {
                if (!udp)
                {
                    mSocket.NoDelay = true;
                    mSocket.SendTimeout = ConnectTimeoutMilliseconds;
                }

                // This stub blocks the caller for up to ConnectTimeoutMilliseconds and fires the
                // connected event before Connect returns, unlike the framework's channel, which
                // starts the connection with an asynchronous socket Begin call and reports success
                // later from its update.
                Task task = mSocket.ConnectAsync(new IPEndPoint(ipAddress, port));
                if (!task.Wait(ConnectTimeoutMilliseconds))
                {
                    throw new SocketException((int)SocketError.TimedOut);
                }
            }
            catch (Exception exception)
            {
                Fail(NetworkErrorCode.ConnectError, exception.GetBaseException().Message);
                return;
            }

            mConnected = true;
            mHeartBeatElapse = 0f;
            mBeatSent = false;
            mReceivedSinceBeat = false;
            mMissHeartBeatCount = 0;
            mOwner.Fire(NetworkConnectedEventArgs.Create(this, userData));
        }

        public void Send<T>(T packet) where T : Packet
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }

            if (!mConnected || mFaulted)
            {
                Fail(NetworkErrorCode.SendError, "Network channel '" + mName + "' is not connected.");
                return;
            }

            // Serialization and the socket writes happen right here on the calling thread in this
            // stub, unlike the framework's channel, which puts the packet in a send queue and
            // serializes and sends it during its update.
            MemoryStream stream = new MemoryStream();
            try
            {
                if (!mHelper.Serialize(packet, stream))
                {
                    Fail(NetworkErrorCode.SerializeError, "Serialize packet failure.");
                    return;
                }
            }
            catch (Exception exception)
            {
                Fail(NetworkErrorCode.SerializeError, exception.Message);
                return;
            }

            byte[] data = stream.ToArray();
            try
            {
                int sent = 0;
                while (sent < data.Length)
                {
                    sent += mSocket.Send(data, sent, data.Length - sent, SocketFlags.None);
                }
            }
            catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException)
            {
                Fail(NetworkErrorCode.SendError, exception.Message);
            }
        }

        public void Close()
        {
            if (mSocket == null)
            {
                return;
            }

            Socket socket = mSocket;
            bool wasConnected = mConnected;
            mSocket = null;
            mConnected = false;
            mStreamCount = 0;
            ReleaseHeader(ref mPendingHeader);
            try
            {
                if (wasConnected && mServiceType != ServiceType.Udp)
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (SocketException)
            {
            }

            socket.Close();
            mOwner.Fire(NetworkClosedEventArgs.Create(this));
        }

        internal void Update(float elapseSeconds)
        {
            if (mSocket == null || !mConnected || mFaulted)
            {
                return;
            }

            Socket socket = mSocket;
            try
            {
                if (mServiceType == ServiceType.Udp)
                {
                    ReceiveDatagrams(socket);
                }
                else
                {
                    ReceiveStream(socket);
                }
            }
            catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException)
            {
                Fail(NetworkErrorCode.ReceiveError, exception.Message);
            }

            if (socket != mSocket || mFaulted || mHeartBeatInterval <= 0f)
            {
                return;
            }

            mHeartBeatElapse += elapseSeconds;
            if (mHeartBeatElapse < mHeartBeatInterval)
            {
                return;
            }

            mHeartBeatElapse = 0f;
            if (mBeatSent && !mReceivedSinceBeat)
            {
                mMissHeartBeatCount++;
                mOwner.Fire(NetworkMissHeartBeatEventArgs.Create(this, mMissHeartBeatCount));
            }
            else
            {
                mMissHeartBeatCount = 0;
            }

            mBeatSent = true;
            mReceivedSinceBeat = false;
            mHelper.SendHeartBeat();
        }

        private void ReceiveStream(Socket socket)
        {
            for (int i = 0; i < MaxReadsPerUpdate && (socket.Poll(0, SelectMode.SelectRead) || socket.Poll(0, SelectMode.SelectError)); i++)
            {
                int count = socket.Receive(mReadBuffer);
                if (count == 0)
                {
                    Fail(NetworkErrorCode.ReceiveError, "Connection closed by the remote end.");
                    return;
                }

                if (mStreamCount + count > mStreamBuffer.Length)
                {
                    Array.Resize(ref mStreamBuffer, Math.Max(mStreamBuffer.Length * 2, mStreamCount + count));
                }

                Buffer.BlockCopy(mReadBuffer, 0, mStreamBuffer, mStreamCount, count);
                mStreamCount += count;
            }

            int offset = 0;
            while (true)
            {
                if (mPendingHeader == null)
                {
                    int headerLength = mHelper.PacketHeaderLength;
                    if (mStreamCount - offset < headerLength)
                    {
                        break;
                    }

                    mPendingHeader = DeserializeHeader(mStreamBuffer, offset, headerLength);
                    if (mPendingHeader == null)
                    {
                        return;
                    }

                    offset += headerLength;
                }

                int bodyLength = mPendingHeader.PacketLength;
                if (bodyLength < 0)
                {
                    Fail(NetworkErrorCode.DeserializePacketHeaderError, "Packet length is negative.");
                    return;
                }

                if (mStreamCount - offset < bodyLength)
                {
                    break;
                }

                IPacketHeader header = mPendingHeader;
                mPendingHeader = null;
                Packet packet = DeserializeBody(header, mStreamBuffer, offset, bodyLength);
                offset += bodyLength;
                if (packet == null || !Handle(packet, socket))
                {
                    return;
                }
            }

            Buffer.BlockCopy(mStreamBuffer, offset, mStreamBuffer, 0, mStreamCount - offset);
            mStreamCount -= offset;
        }

        private void ReceiveDatagrams(Socket socket)
        {
            for (int i = 0; i < MaxReadsPerUpdate && (socket.Poll(0, SelectMode.SelectRead) || socket.Poll(0, SelectMode.SelectError)); i++)
            {
                int count = socket.Receive(mReadBuffer);
                int headerLength = Math.Min(mHelper.PacketHeaderLength, count);
                IPacketHeader header = DeserializeHeader(mReadBuffer, 0, headerLength);
                if (header == null)
                {
                    return;
                }

                int bodyLength = Math.Max(0, Math.Min(header.PacketLength, count - headerLength));
                Packet packet = DeserializeBody(header, mReadBuffer, headerLength, bodyLength);
                if (packet == null || !Handle(packet, socket))
                {
                    return;
                }
            }
        }

        private IPacketHeader DeserializeHeader(byte[] buffer, int offset, int count)
        {
            object customErrorData = null;
            IPacketHeader header = null;
            string message = "Packet header is invalid.";
            try
            {
                header = mHelper.DeserializePacketHeader(new MemoryStream(buffer, offset, count, false), out customErrorData);
            }
            catch (Exception exception)
            {
                message = exception.Message;
            }

            if (customErrorData != null)
            {
                mOwner.Fire(NetworkCustomErrorEventArgs.Create(this, customErrorData));
            }

            if (header == null)
            {
                Fail(NetworkErrorCode.DeserializePacketHeaderError, message);
            }

            return header;
        }

        private Packet DeserializeBody(IPacketHeader header, byte[] buffer, int offset, int count)
        {
            object customErrorData = null;
            Packet packet = null;
            string message = "Packet is invalid.";
            try
            {
                packet = mHelper.DeserializePacket(header, new MemoryStream(buffer, offset, count, false), out customErrorData);
            }
            catch (Exception exception)
            {
                message = exception.Message;
            }

            ReleaseHeader(ref header);
            if (customErrorData != null)
            {
                mOwner.Fire(NetworkCustomErrorEventArgs.Create(this, customErrorData));
            }

            if (packet == null)
            {
                Fail(NetworkErrorCode.DeserializePacketError, message);
            }

            return packet;
        }

        private bool Handle(Packet packet, Socket socket)
        {
            mReceivedSinceBeat = true;
            IPacketHandler handler;
            if (mHandlers.TryGetValue(packet.Id, out handler))
            {
                try
                {
                    handler.Handle(this, packet);
                }
                catch (Exception exception)
                {
                    Log.Error("Network channel '{0}' handler failed: {1}", mName, exception);
                }
            }
            else
            {
                Log.Warning("Network channel '{0}' has no handler for packet id {1}.", mName, packet.Id);
            }

            ReferencePool.Release(packet);
            return socket == mSocket && !mFaulted;
        }

        private void Fail(NetworkErrorCode errorCode, string message)
        {
            mFaulted = true;
            mOwner.Fire(NetworkErrorEventArgs.Create(this, errorCode, message));
        }

        private static void ReleaseHeader(ref IPacketHeader header)
        {
            IReference reference = header as IReference;
            if (reference != null)
            {
                ReferencePool.Release(reference);
            }

            header = null;
        }
    }
}
