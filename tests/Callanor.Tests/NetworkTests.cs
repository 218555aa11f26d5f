/*
 * Tests the game's TCP and UDP channel helpers against a server played in the same process by a
 * TcpListener or UdpClient on loopback. Outgoing messages are read back from the server socket and
 * compared byte for byte with Frame's layout. For incoming messages, the server sends a frame and
 * the engine is stepped until the helper's OnReceive callback has added it to mReceived. Heartbeat
 * tests step the engine loop in one-second steps and check the miss count and the connection
 * state. The constructor and Dispose share the listener, channel names, accepted sockets and the
 * error subscription, so channels must be made through Create and accepted sockets through Connect
 * to be torn down.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Callanor.Example;
using GameFramework.Event;
using GameFramework.Network;
using UnityEngine;
using UnityGameFramework.Runtime;
using XLua;
using Xunit;

namespace Callanor.Tests
{
    /// <summary>
    /// The game's network helpers on the example scene; a loopback listener plays the server.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// TimeoutMs bounds every blocking server receive and the accept wait, so a failing test
        /// ends instead of hanging. MaxFrames caps how many frames StepUntil may run.
        /// </summary>
        private const int TimeoutMs = 5000;
        private const int MaxFrames = 60;

        /// <summary>
        /// Bound to port 0 so the OS picks a free loopback port; Connect reads the real port back
        /// from LocalEndpoint.
        /// </summary>
        private readonly TcpListener mListener;
        private readonly List<Socket> mServerSockets = new List<Socket>();
        /// <summary>
        /// Names of created channels, kept so Dispose can destroy them.
        /// </summary>
        private readonly List<string> mChannels = new List<string>();
        /// <summary>
        /// Messages delivered through OnReceive, in arrival order, checked by index in
        /// AssertReceived.
        /// </summary>
        private readonly List<KeyValuePair<int, byte[]>> mReceived = new List<KeyValuePair<int, byte[]>>();
        /// <summary>
        /// Counts network error events; tests assert exact values, so the subscription is made once
        /// per instance.
        /// </summary>
        private int mErrors;

        public NetworkTests()
        {
            // xUnit creates a new instance for each test, so every test starts from a freshly
            // built scene.
            Scene.Build();
            mListener = new TcpListener(IPAddress.Loopback, 0);
            mListener.Start();
            // A method-group delegate with the same target and method compares equal, which lets
            // Dispose unsubscribe it.
            Game.Event.Subscribe(NetworkErrorEventArgs.EventId, CountError);
        }

        public void Dispose()
        {
            Game.Event.Unsubscribe(NetworkErrorEventArgs.EventId, CountError);
            foreach (string name in mChannels)
            {
                Game.Network.DestroyNetworkChannel(name);
            }

            foreach (Socket socket in mServerSockets)
            {
                socket.Dispose();
            }

            mListener.Stop();
        }

        [Fact]
        public void TcpHelperExchangesMessagesWithListener()
        {
            INetworkChannel channel;
            NetworkChannelHelper helper = NewTcp("tcp", out channel);
            Socket server = Connect(channel);

            helper.SendMessage(0x0102, new byte[] { 7, 8, 9 });
            // A 3-byte body gives a length field of 5 (id plus body), so the frame is 4 + 5 = 9
            // bytes.
            Assert.Equal(Frame(0x0102, 7, 8, 9), Read(server, 9));

            server.Send(Frame(0x0304, 5, 6));
            // Received data reaches OnReceive only as frames run, so the test polls by stepping
            // the scene.
            Assert.True(Scene.StepUntil(() => mReceived.Count == 1, MaxFrames));
            AssertReceived(0, 0x0304, 5, 6);
        }

        [Fact]
        public void UdpHelperExchangesDatagramsWithListener()
        {
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                INetworkChannel channel;
                NetworkUdpChannelHelper helper = NewUdp(server, out channel);
                helper.SendMessage(300, new byte[] { 1, 2 });
                IPEndPoint client = null;
                // Receive fills client with the channel's local endpoint, so the reply below is
                // addressed back to it. Id 300 is written as the bytes 0x01, 0x2C.
                Assert.Equal(Frame(300, 1, 2), server.Receive(ref client));

                byte[] reply = Frame(0x0405, 3);
                server.Send(reply, reply.Length, client);
                Assert.True(Scene.StepUntil(() => mReceived.Count == 1, MaxFrames));
                AssertReceived(0, 0x0405, 3);
            }
        }

        [Fact]
        public void UdpChannelClosesOnSecondMissedHeartBeatAndOnError()
        {
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                INetworkChannel channel;
                NetworkUdpChannelHelper helper = NewUdp(server, out channel);
                channel.HeartBeatInterval = 1f;
                // With a 1-second interval, three steps leave two misses, and the fourth step
                // closes the channel.
                for (int i = 0; i < 3; i++)
                {
                    EngineLoop.Step(1f);
                }

                Assert.Equal(2, channel.MissHeartBeatCount);
                EngineLoop.Step(1f);
                Assert.False(channel.Connected);

                // Interval 0 keeps the heartbeat out of the error half of the test.
                channel.HeartBeatInterval = 0f;
                channel.Connect(IPAddress.Loopback, ((IPEndPoint)server.Client.LocalEndPoint).Port);
                // The datagram tells the server the client's endpoint for the reply.
                helper.SendMessage(1, new byte[0]);
                IPEndPoint client = null;
                server.Receive(ref client);
                byte[] badHeader = { 0xFF, 0xFF, 0xFF, 0xF0, 0, 1 };
                // This reply must close the channel and raise exactly one error event.
                server.Send(badHeader, badHeader.Length, client);
                Assert.True(Scene.StepUntil(() => !channel.Connected, MaxFrames));
                Assert.Equal(1, mErrors);
            }
        }

        [Fact]
        public void ChannelMgrSendsOnConnectedChannelAndDropsOnClosedOne()
        {
            INetworkChannel channel;
            NewTcp("tcp", out channel);
            Socket server = Connect(channel);

            NetworkChannelMgr.SendMessage(channel, 11, new byte[] { 4 });
            // The manager frames messages like the helper: a 1-byte body makes a 7-byte frame.
            Assert.Equal(Frame(11, 4), Read(server, 7));

            channel.Close();
            NetworkChannelMgr.SendMessage(channel, 12, new byte[] { 5 });
            Scene.Step(2);
            Assert.Equal(0, mErrors);
            // A zero-byte Receive means the peer closed the connection, so message 12 never
            // reached the wire.
            Assert.Equal(0, server.Receive(new byte[16]));
        }

        [Fact]
        public void TcpHelperSendWhileNotConnectedSendsNothing()
        {
            INetworkChannel channel;
            NetworkChannelHelper helper = NewTcp("tcp", out channel);
            // Sent before Connect; the test requires no error event from this.
            helper.SendMessage(1, new byte[] { 1 });
            Scene.Step(2);
            Assert.Equal(0, mErrors);

            Socket server = Connect(channel);
            helper.SendMessage(2, new byte[] { 2 });
            // Only the message sent after connecting arrives.
            Assert.Equal(Frame(2, 2), Read(server, 7));
        }

        [Fact]
        public void TwoBackToBackMessagesArriveAsTwo()
        {
            INetworkChannel channel;
            NetworkChannelHelper helper = NewTcp("tcp", out channel);
            Socket server = Connect(channel);

            helper.SendMessage(1, new byte[] { 10 });
            helper.SendMessage(2, new byte[] { 20, 21 });
            Assert.Equal(Frame(1, 10), Read(server, 7));
            Assert.Equal(Frame(2, 20, 21), Read(server, 8));

            byte[] first = Frame(3, 30);
            byte[] second = Frame(4);
            // Both frames go out in one Send (7 + 6 = 13 bytes), so the helper must split them by
            // their length prefixes. Frame(4) has an empty body and a length field of 2.
            byte[] both = new byte[first.Length + second.Length];
            first.CopyTo(both, 0);
            second.CopyTo(both, first.Length);
            server.Send(both);
            Assert.True(Scene.StepUntil(() => mReceived.Count >= 2, MaxFrames));
            // One more frame, to show that no third message shows up.
            Scene.Step(1);
            Assert.Equal(2, mReceived.Count);
            AssertReceived(0, 3, 30);
            AssertReceived(1, 4);
        }

        [Fact]
        public void HeartBeatCallsLuaAndSecondMissCloses()
        {
            INetworkChannel channel;
            NetworkChannelHelper helper = NewTcp("tcp", out channel);
            // The Lua function counts calls in the global beats.
            helper.OnHeartBeatFunc = (LuaFunction)Game.Lua.Env.DoString("beats = 0; return function() beats = beats + 1 end")[0];
            channel.HeartBeatInterval = 1f;
            Connect(channel);

            // The first interval calls Lua and does not yet count a miss.
            EngineLoop.Step(1f);
            Assert.Equal(1, Game.Lua.Env.Global.Get<int>("beats"));
            Assert.Equal(0, channel.MissHeartBeatCount);

            EngineLoop.Step(1f);
            EngineLoop.Step(1f);
            // Each further interval calls Lua and adds a miss; two misses still leave the channel
            // open.
            Assert.Equal(3, Game.Lua.Env.Global.Get<int>("beats"));
            Assert.Equal(2, channel.MissHeartBeatCount);
            Assert.True(channel.Connected);

            EngineLoop.Step(1f);
            Assert.False(channel.Connected);
        }

        [Fact]
        public void NetworkErrorClosesChannel()
        {
            INetworkChannel channel;
            NewTcp("tcp", out channel);
            Socket server = Connect(channel);

            // Closing the server end must close the channel. At least one error event is required,
            // since more than one may be raised.
            server.Close();
            Assert.True(Scene.StepUntil(() => !channel.Connected, MaxFrames));
            Assert.True(mErrors >= 1);
        }

        [Fact]
        public void ShutdownUnsubscribesAndOtherChannelsEventsAreIgnored()
        {
            INetworkChannel a;
            INetworkChannel b;
            NewTcp("a", out a);
            NetworkChannelHelper helperB = NewTcp("b", out b);
            // Only b has a heartbeat, so only b can miss.
            a.HeartBeatInterval = 0f;
            b.HeartBeatInterval = 1f;
            Connect(a);
            Connect(b);

            string[] handlers = { "OnNetworkClosed", "OnNetworkMissHeartBeat", "OnNetworkError", "OnNetworkCustomError" };
            int[] ids = { NetworkClosedEventArgs.EventId, NetworkMissHeartBeatEventArgs.EventId, NetworkErrorEventArgs.EventId, NetworkCustomErrorEventArgs.EventId };
            // Handler rebuilds delegates for helperB's private handlers; Check reports whether
            // each one is subscribed. The two arrays pair up by index.
            for (int i = 0; i < ids.Length; i++)
            {
                Assert.True(Game.Event.Check(ids[i], Handler(helperB, handlers[i])), handlers[i]);
            }

            helperB.Shutdown();
            for (int i = 0; i < ids.Length; i++)
            {
                Assert.False(Game.Event.Check(ids[i], Handler(helperB, handlers[i])), handlers[i]);
            }

            // b's own helper is gone, so only a's helper sees b's second miss: it must leave b open.
            for (int i = 0; i < 5; i++)
            {
                EngineLoop.Step(1f);
            }

            // The missed count shows that b really missed twice, so b staying open is a real
            // check.
            Assert.True(b.MissHeartBeatCount >= 2);
            Assert.True(b.Connected);
            Assert.True(a.Connected);
        }

        /// <summary>
        /// Matches EventHandler&lt;GameEventArgs&gt; so it can be passed to Subscribe.
        /// </summary>
        private void CountError(object sender, GameEventArgs e)
        {
            mErrors++;
        }

        /// <summary>
        /// Assigned to each helper's OnReceive; the body array is stored as passed.
        /// </summary>
        private void Record(int id, byte[] body)
        {
            mReceived.Add(new KeyValuePair<int, byte[]>(id, body));
        }

        private void AssertReceived(int index, int id, params byte[] body)
        {
            Assert.Equal(id, mReceived[index].Key);
            Assert.Equal(body, mReceived[index].Value);
        }

        /// <summary>
        /// Every channel goes through here so Dispose destroys it by name.
        /// </summary>
        private INetworkChannel Create(string name, ServiceType serviceType, INetworkChannelHelper helper)
        {
            INetworkChannel channel = Game.Network.CreateNetworkChannel(name, serviceType, helper);
            mChannels.Add(name);
            return channel;
        }

        private NetworkChannelHelper NewTcp(string name, out INetworkChannel channel)
        {
            NetworkChannelHelper helper = new NetworkChannelHelper();
            helper.OnReceive = Record;
            channel = Create(name, ServiceType.Tcp, helper);
            return helper;
        }

        private NetworkUdpChannelHelper NewUdp(UdpClient server, out INetworkChannel channel)
        {
            // The server socket's receive timeout makes server.Receive in the tests fail after
            // TimeoutMs instead of blocking.
            server.Client.ReceiveTimeout = TimeoutMs;
            NetworkUdpChannelHelper helper = new NetworkUdpChannelHelper();
            helper.OnReceive = Record;
            channel = Create("udp", ServiceType.Udp, helper);
            // The test requires that Connect on a UDP channel sets Connected right away.
            channel.Connect(IPAddress.Loopback, ((IPEndPoint)server.Client.LocalEndPoint).Port);
            Assert.True(channel.Connected);
            return helper;
        }

        private Socket Connect(INetworkChannel channel)
        {
            // The connection waits in the listener's backlog, so accepting after Connect still
            // picks it up. Connected must already be true when Connect returns.
            channel.Connect(IPAddress.Loopback, ((IPEndPoint)mListener.LocalEndpoint).Port);
            Assert.True(channel.Connected);
            Task<Socket> accept = mListener.AcceptSocketAsync();
            Assert.True(accept.Wait(TimeoutMs));
            Socket server = accept.Result;
            mServerSockets.Add(server);
            server.ReceiveTimeout = TimeoutMs;
            return server;
        }

        private static byte[] Read(Socket socket, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                // TCP may return fewer bytes than asked, so reads repeat until count bytes are in.
                // A return of 0 means the peer closed, and the assert reports how far it got.
                int n = socket.Receive(data, read, count - read, SocketFlags.None);
                Assert.True(n > 0, "connection closed after " + read + " bytes");
                read += n;
            }

            return data;
        }

        private static byte[] Frame(short id, params byte[] body)
        {
            // The length covers the 2-byte id plus the body; both fields are big-endian. For
            // example, Frame(0x0102, 7, 8, 9) gives 00 00 00 05 01 02 07 08 09.
            int length = body.Length + 2;
            byte[] frame = new byte[4 + length];
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            frame[4] = (byte)(id >> 8);
            frame[5] = (byte)id;
            body.CopyTo(frame, 6);
            return frame;
        }

        private static EventHandler<GameEventArgs> Handler(object target, string method)
        {
            // The helpers' handlers are non-public instance methods, so only these binding flags
            // find them.
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
            return (EventHandler<GameEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<GameEventArgs>), target, info);
        }
    }
}
