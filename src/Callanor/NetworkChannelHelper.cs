/*
 * Framework channel helper that frames packets as a 4-byte big-endian length, a 2-byte big-endian
 * proto id and the raw body, and passes received packets on to OnReceive. Initialize registers a
 * ProtoPacketHandler whose callback forwards to OnReceive, and subscribes to closed,
 * missed-heartbeat, error and custom-error events. Shutdown unsubscribes the same four and drops
 * the channel reference, so Initialize must run before SendMessage. Every event handler ignores
 * events from other channels by comparing against the stored channel. Heartbeats are delegated to
 * a Lua function, and outgoing and incoming ProtoPackets are taken from ReferencePool.
 */
using System.IO;
using GameFramework.Event;
using GameFramework.Network;
using GameFramework;
using UnityGameFramework.Runtime;
using System;
using GF = UnityGameFramework.Runtime.GameEntry;
using XLua;

namespace Callanor
{
    public class NetworkChannelHelper : INetworkChannelHelper
    {
        /// <summary>
        /// 收到一个Protobuf消息的时候
        /// 参数分别是消息Id 消息体
        /// </summary>
        public GameFrameworkAction<int, byte[]> OnReceive;
        /// <summary>
        /// Lua callback invoked by SendHeartBeat; when it is null, SendHeartBeat does nothing but
        /// still returns true.
        /// </summary>
        public LuaFunction OnHeartBeatFunc;
        /// <summary>
        /// 网络频道。
        /// </summary>
        private INetworkChannel m_NetworkChannel = null;

        /// <summary>
        /// 包头长度
        /// </summary>
        public int PacketHeaderLength
        {
            // Size of the length prefix written by Serialize and read by DeserializePacketHeader.
            get { return 4; }
        }

        public void OnReceivedPackage(int protoID, byte[] buf)
        {
            if (OnReceive != null)
                OnReceive(protoID, buf);
        }

        /// <summary>
        /// 初始化网络频道辅助器。
        /// </summary>
        /// <param name="networkChannel">网络频道。</param>
        public void Initialize(INetworkChannel networkChannel)
        {
            // The channel is stored so the event handlers can tell it apart from other channels on
            // the global event system, and so SendMessage knows where to send.
            m_NetworkChannel = networkChannel;

            //默认处理网络消息的处理句柄
            ProtoPacketHandler handler = new ProtoPacketHandler();
            // Received packets reach OnReceive only through this subscription. OnReceive is read
            // at call time, so it can be assigned after Initialize.
            handler.OnReceivedPackage += OnReceivedPackage;
            m_NetworkChannel.RegisterHandler(handler);

            //默认监听的网络事件
            Game.Event.Subscribe(NetworkClosedEventArgs.EventId, OnNetworkClosed);
            Game.Event.Subscribe(NetworkMissHeartBeatEventArgs.EventId, OnNetworkMissHeartBeat);
            Game.Event.Subscribe(NetworkErrorEventArgs.EventId, OnNetworkError);
            Game.Event.Subscribe(NetworkCustomErrorEventArgs.EventId, OnNetworkCustomError);
        }

        /// <summary>
        /// 关闭并清理网络频道辅助器。
        /// </summary>
        public void Shutdown()
        {
            //清理监听的网络事件
            Game.Event.Unsubscribe(NetworkClosedEventArgs.EventId, OnNetworkClosed);
            Game.Event.Unsubscribe(NetworkMissHeartBeatEventArgs.EventId, OnNetworkMissHeartBeat);
            Game.Event.Unsubscribe(NetworkErrorEventArgs.EventId, OnNetworkError);
            Game.Event.Unsubscribe(NetworkCustomErrorEventArgs.EventId, OnNetworkCustomError);
            m_NetworkChannel = null;
        }

        /// <summary>
        /// 准备连接。
        /// </summary>
        public void PrepareForConnecting()
        {
        }

        /// <summary>
        /// 心跳消息。
        /// </summary>
        public bool SendHeartBeat()
        {
            if (OnHeartBeatFunc != null)
            {
                OnHeartBeatFunc.Call();
            }
            return true;
        }

        /// <summary>
        /// 序列化并发送一个包体
        /// </summary>
        /// <typeparam name="T">协议包类型。</typeparam>
        /// <param name="packet">要序列化的协议包。</param>
        /// <param name="destination">要序列化的目标流。内存可以自动扩展</param>
        /// <returns>是否序列化成功。</returns>
        public bool Serialize<T>(T packet, Stream destination) where T : Packet
        {
            ProtoPacket protoPacket = packet as ProtoPacket;
            // The length counts the 2-byte id plus the body but not the 4-byte prefix itself. For
            // example, a 10-byte body gives 12, written as 00 00 00 0C after the reverse on a
            // little-endian machine; the stream then receives 4 + 2 + 10 = 16 bytes.
            byte[] bytes_packetLength = BitConverter.GetBytes((protoPacket.ProtoData != null ? protoPacket.ProtoData.Length : 0) + 2);//num is packet's full size
            byte[] bytes_protoID = BitConverter.GetBytes(protoPacket.ProtoID);//num is protoID in packet(16 bits short type)
            // Reversing makes both fields big-endian whatever the host byte order.
            if (BitConverter.IsLittleEndian)//判断是否是大小端
            {
                Array.Reverse(bytes_packetLength);
                Array.Reverse(bytes_protoID);
            }
            destination.Write(bytes_packetLength, 0, 4);//4 bytes for Clientmessage_full_lenth
            destination.Write(bytes_protoID, 0, 2);//2 bytes for ProtoID
            // A null or empty body writes only the 6-byte header.
            if (protoPacket.ProtoData != null && protoPacket.ProtoData.Length > 0)
            {
                destination.Write(protoPacket.ProtoData, 0, protoPacket.ProtoData.Length);
            }
            //归还协议包
            ReferencePool.Release(protoPacket);

            // The packet has already been released to ReferencePool above, so nothing may use it
            // after Serialize returns.
            return true;
        }

        public void SendMessage(short protoID, byte[] data)
        {

            // Messages sent while disconnected are dropped silently, with no error and no
            // queueing.
            if (m_NetworkChannel.Connected == false)
            {
                return;
            }

            // The packet comes from ReferencePool, and Serialize above releases it back after
            // writing.
            ProtoPacket msgPacket = ReferencePool.Acquire<ProtoPacket>();
            msgPacket.ProtoID = protoID;
            msgPacket.ProtoData = data;
            m_NetworkChannel.Send(msgPacket);
        }

        /// <summary>
        /// 反序列化包头。
        /// </summary>
        /// <param name="source">要反序列化的来源流。</param>
        /// <param name="customErrorData">用户自定义错误数据。</param>
        /// <returns>反序列化后的包头。</returns>
        public IPacketHeader DeserializePacketHeader(Stream source, out object customErrorData)
        {
            customErrorData = null;
            byte[] data = new byte[source.Length];
            // The whole source stream is read. With a 4-byte header stream, reversing the full
            // array and reading an Int32 at offset 0 decodes the big-endian length; for example,
            // 00 00 00 0C becomes 12.
            source.Read(data, 0, (int)source.Length);
            if (BitConverter.IsLittleEndian)//判断是否是大小端
            {
                Array.Reverse(data);
            }
            int packetLen = BitConverter.ToInt32(data, 0);
            // PacketLength is the value Serialize wrote, which counts the id plus the body and
            // excludes the prefix.
            PacketHeader packetHeader = ReferencePool.Acquire<PacketHeader>();
            packetHeader.PacketLength = packetLen;
            return packetHeader;
        }

        /// <summary>
        /// 反序列化协议包。
        /// </summary>
        /// <param name="packetHeader">协议包头。</param>
        /// <param name="source">要反序列化的来源流。</param>
        /// <param name="customErrorData">用户自定义错误数据。</param>
        /// <returns>反序列化后的协议包。</returns>
        public Packet DeserializePacket(IPacketHeader packetHeader, Stream source, out object customErrorData)
        {
            customErrorData = null;

            //ProtoId取包的前两位
            byte[] data_Id = new byte[2];
            source.Read(data_Id, 0, 2);
            if (BitConverter.IsLittleEndian)//判断是否是大小端
            {
                Array.Reverse(data_Id);
            }
            // For example, the bytes 00 05 decode to proto id 5.
            short protoID = BitConverter.ToInt16(data_Id, 0);

            //再去将剩下的实际内容取出来，放到data这个字节数组里
            byte[] data_body = new byte[source.Length - 2];
            // Everything after the id is the body. For a 12-byte source that is 10 bytes, matching
            // a length prefix of 12.
            source.Read(data_body, 0, (int)source.Length - 2);

            //切记：包体不在这里反序列化，只在强制转换过后才能取出，此时用强制转换为ProtoPacket ，在ProtoPacket类里解包取出
            ProtoPacket protoPacket = ReferencePool.Acquire<ProtoPacket>();
            protoPacket.ProtoID = protoID;
            protoPacket.ProtoData = data_body;
            return protoPacket;
        }

        /// <summary>
        /// 网络连接成功事件处理函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void OnNetworkConnected(object sender, GameEventArgs e)
        {
            NetworkConnectedEventArgs ne = (NetworkConnectedEventArgs)e;
            // Only the channel filter runs here; a connected event needs no further action.
            if (ne.NetworkChannel != m_NetworkChannel)
            {
                //网络频道对象不相同退出
                return;
            }
        }

        /// <summary>
        /// 网络连接关闭事件处理函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void OnNetworkClosed(object sender, GameEventArgs e)
        {
            NetworkClosedEventArgs ne = (NetworkClosedEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
            {
                //网络频道对象不相同退出
                return;
            }
            Log.Info("Network channel '{0}' closed.", ne.NetworkChannel.Name);
        }

        /// <summary>
        /// 网络心跳包丢失事件处理函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void OnNetworkMissHeartBeat(object sender, GameEventArgs e)
        {
            NetworkMissHeartBeatEventArgs ne = (NetworkMissHeartBeatEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
            {
                //网络频道对象不相同退出
                return;
            }
            Log.Info("Network channel '{0}' miss heart beat '{1}' times.", ne.NetworkChannel.Name, ne.MissCount.ToString());

            //心跳包丢失多次直接关闭网络连接
            if (ne.MissCount < 2)
            {
                // A MissCount of 1 is only logged; at 2 or more the channel is closed.
                return;
            }
            ne.NetworkChannel.Close();
        }

        /// <summary>
        /// 网络连接错误事件处理函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void OnNetworkError(object sender, GameEventArgs e)
        {
            NetworkErrorEventArgs ne = (NetworkErrorEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
            {
                //网络频道对象不相同退出
                return;
            }
            Log.Info("Network channel '{0}' error, error code is '{1}', error message is '{2}'.", ne.NetworkChannel.Name, ne.ErrorCode.ToString(), ne.ErrorMessage);
            //发生错误关闭网络连接
            ne.NetworkChannel.Close();
        }

        /// <summary>
        /// 用户自定义网络错误事件处理函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">事件参数。</param>
        private void OnNetworkCustomError(object sender, GameEventArgs e)
        {
            NetworkCustomErrorEventArgs ne = (NetworkCustomErrorEventArgs)e;
            if (ne.NetworkChannel != m_NetworkChannel)
            {
                //网络频道对象不相同退出
                return;
            }
        }
    }
}
