/*
 * Frames messages for a GameFramework network channel and routes received ones to a C# callback.
 * Initialize binds the channel, registers a ProtoPacketHandler whose callback feeds OnReceive, and
 * subscribes to channel events, while Shutdown removes those subscriptions and drops the channel.
 * Outgoing data goes from SendMessage through the channel to Serialize, which writes a 4-byte
 * big-endian length, a 2-byte big-endian ID and the payload. Incoming bytes go through
 * DeserializePacketHeader and DeserializePacket to the handler and then OnReceive. The event
 * handlers act only on the bound channel, logging and closing it on errors or repeated missed
 * heartbeats.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Network;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Scripting;
using UnityGameFramework.Runtime;
using XLua;
using NetworkConnectedEventArgs = UnityGameFramework.Runtime.NetworkConnectedEventArgs;
using NetworkClosedEventArgs = UnityGameFramework.Runtime.NetworkClosedEventArgs;
using NetworkMissHeartBeatEventArgs = UnityGameFramework.Runtime.NetworkMissHeartBeatEventArgs;
using NetworkErrorEventArgs = UnityGameFramework.Runtime.NetworkErrorEventArgs;
using NetworkCustomErrorEventArgs = UnityGameFramework.Runtime.NetworkCustomErrorEventArgs;

namespace Callanor
{
    public class NetworkUdpChannelHelper : INetworkChannelHelper
    {
        /// <summary>
        /// Called with the message ID and payload of each received packet; when null, received
        /// packets are dropped without notice.
        /// </summary>
        public GameFrameworkAction<int, byte[]> OnReceive;
        /// <summary>
        /// Lua function run on each heartbeat tick; when null, nothing is done but SendHeartBeat
        /// still reports success.
        /// </summary>
        public LuaFunction OnHeartBeatFunc;

        /// <summary>
        /// Set by Initialize and cleared by Shutdown; SendMessage needs it set, and the event
        /// handlers compare against it to ignore events from other channels.
        /// </summary>
        private INetworkChannel m_NetworkChannel;

        public int PacketHeaderLength
        {
            get
            {
                // Only the 4-byte length prefix counts as header; the 2-byte ID is read later as
                // part of the packet body.
                return sizeof(Int32);
            }
        }

        public void OnReceivedPackage(int protoID, byte[] buf)
        {
            if(OnReceive != null)
                OnReceive(protoID, buf);
        }

        public void Initialize(INetworkChannel networkChannel)
        {
            m_NetworkChannel = networkChannel;
            // Handler and ProtoPacket both report Id 1, which pairs this handler with that packet
            // type.
            ProtoPacketHandler handler = new ProtoPacketHandler();
            handler.OnReceivedPackage += OnReceivedPackage;
            m_NetworkChannel.RegisterHandler(handler);
            Game.Event.Subscribe(NetworkClosedEventArgs.EventId, OnNetworkClosed);
            Game.Event.Subscribe(NetworkMissHeartBeatEventArgs.EventId, OnNetworkMissHeartBeat);
            Game.Event.Subscribe(NetworkErrorEventArgs.EventId, OnNetworkError);
            Game.Event.Subscribe(NetworkCustomErrorEventArgs.EventId, OnNetworkCustomError);
        }

        public void Shutdown()
        {
            Game.Event.Unsubscribe(NetworkClosedEventArgs.EventId, OnNetworkClosed);
            Game.Event.Unsubscribe(NetworkMissHeartBeatEventArgs.EventId, OnNetworkMissHeartBeat);
            Game.Event.Unsubscribe(NetworkErrorEventArgs.EventId, OnNetworkError);
            Game.Event.Unsubscribe(NetworkCustomErrorEventArgs.EventId, OnNetworkCustomError);
            m_NetworkChannel = null;
        }

        public void PrepareForConnecting()
        {

        }

        public bool SendHeartBeat()
        {
            if (OnHeartBeatFunc != null)
                OnHeartBeatFunc.Call();
            // Always reports success, so the channel treats every heartbeat as sent.
            return true;
        }

        public bool Serialize<T>(T packet, Stream destination) where T : Packet
        {
            ProtoPacket protoPacket = packet as ProtoPacket;
            int dataLength = protoPacket.ProtoData != null ? protoPacket.ProtoData.Length : 0;
            // The length field counts the 2-byte ID plus the payload: a 10-byte payload gives 12,
            // and a null payload gives 2.
            byte[] lengthBytes = BitConverter.GetBytes(dataLength + sizeof(Int16));
            byte[] idBytes = BitConverter.GetBytes(protoPacket.ProtoID);
            // Both fields become big-endian on little-endian machines; DeserializePacketHeader and
            // DeserializePacket reverse them back the same way.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(lengthBytes);
                Array.Reverse(idBytes);
            }
            destination.Write(lengthBytes, 0, sizeof(Int32));
            destination.Write(idBytes, 0, sizeof(Int16));
            if (protoPacket.ProtoData != null && protoPacket.ProtoData.Length > 0)
            {
                destination.Write(protoPacket.ProtoData, 0, protoPacket.ProtoData.Length);
            }
            // The packet goes back to the pool here, so nothing may use it after it has been
            // serialized.
            ReferencePool.Release(protoPacket);
            return true;
        }

        public void SendMessage(Int16 protoID, byte[] data)
        {
            // The pooled packet is handed to the channel and released again at the end of
            // Serialize.
            ProtoPacket packet = ReferencePool.Acquire<ProtoPacket>();
            packet.ProtoID = protoID;
            packet.ProtoData = data;
            m_NetworkChannel.Send(packet);
        }

        public IPacketHeader DeserializePacketHeader(Stream source, out object customErrorData)
        {
            PacketHeader packetHeader = ReferencePool.Acquire<PacketHeader>();
            customErrorData = null;
            // With fewer than 4 bytes available, the header gets length 0 instead of an error.
            if(source.Length < sizeof(Int32))
            {
                packetHeader.PacketLength = 0;
                return packetHeader;
            }

            byte[] lengthBytes = new byte[sizeof(Int32)];
            source.Read(lengthBytes, 0, lengthBytes.Length);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(lengthBytes);
            }
            Int32 len = BitConverter.ToInt32(lengthBytes, 0);
            // A negative length, such as one whose first byte is 0x80 or higher, releases the
            // header and returns null.
            if (len < 0)
            {
                ReferencePool.Release(packetHeader);
                return null;
            }
            packetHeader.PacketLength = len;
            return packetHeader;
        }

        public Packet DeserializePacket(IPacketHeader packetHeader, Stream source, out object customErrorData)
        {
            customErrorData = null;
            byte[] idBytes = new byte[sizeof(short)];
            source.Read(idBytes, 0, sizeof(short));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(idBytes);
            }
            short id = BitConverter.ToInt16(idBytes, 0);
            // The payload size comes from what remains in the stream, not from the header's
            // length; a 12-byte body yields a 10-byte payload.
            int dataLen = (int)(source.Length - source.Position);
            byte[] data = new byte[dataLen];
            source.Read(data, 0, dataLen);
            ProtoPacket packet = ReferencePool.Acquire<ProtoPacket>();
            packet.ProtoID = id;
            packet.ProtoData = data;
            return packet;
        }

        private void OnNetworkConnected(object sender, GameEventArgs e)
        {
            NetworkConnectedEventArgs ne = (NetworkConnectedEventArgs)e;
        }

        private void OnNetworkClosed(object sender, GameEventArgs e)
        {
            NetworkClosedEventArgs ne = (NetworkClosedEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
                return;
            Log.Info("Network channel '{0}' closed.", ne.NetworkChannel.Name);
        }

        private void OnNetworkMissHeartBeat(object sender, GameEventArgs e)
        {
            NetworkMissHeartBeatEventArgs ne = (NetworkMissHeartBeatEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
                return;
            Log.Info("Network channel '{0}' miss heart beat '{1}' times.", ne.NetworkChannel.Name, ne.MissCount.ToString());
            // A MissCount of 1 is only logged; 2 or more closes the channel.
            if (ne.MissCount < 2)
                return;
            ne.NetworkChannel.Close();
        }

        private void OnNetworkError(object sender, GameEventArgs e)
        {
            NetworkErrorEventArgs ne = (NetworkErrorEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
                return;
            Log.Info("Network channel '{0}' error, error code is '{1}', error message is '{2}'.", ne.NetworkChannel.Name, ne.ErrorCode.ToString(), ne.ErrorMessage);
            // Every error on the bound channel closes it after logging.
            ne.NetworkChannel.Close();
        }

        private void OnNetworkCustomError(object sender, GameEventArgs e)
        {
            NetworkCustomErrorEventArgs ne = (NetworkCustomErrorEventArgs)e;
        }
    }
}
