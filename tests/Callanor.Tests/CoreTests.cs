/*
 * Unit tests for the standalone helpers: Crypt's Lua sealing and MD5, TimerHelper driven tick by
 * tick, TCP and UDP packet framing, reading packed structs from raw bytes, URL escaping and asset
 * path building. The expected byte arrays and strings are exact, so they double as worked examples
 * of each format. The assembly attribute runs all test classes one at a time, because they share
 * the console and the static framework state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Callanor;
using GameFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Callanor.Tests
{
    public class CryptTests
    {
        [Fact]
        public void LuaScriptAesRoundTripAndHeaderKept()
        {
            byte[] plain = Encoding.UTF8.GetBytes("return 1 + 2 -- script");
            // The sealed bytes begin with LuaHeadName in ASCII, the marker the calls below use to
            // tell sealed input from plain.
            byte[] sealedBytes = Crypt.EncryptLuaScripts(plain);
            Assert.StartsWith(Crypt.LuaHeadName, Encoding.ASCII.GetString(sealedBytes, 0, Crypt.LuaHeadName.Length));
            Assert.NotEqual(plain, sealedBytes);
            // Input that is already sealed comes back as the same instance, and on the last line
            // plain input to the decryptor comes back the same way.
            Assert.Same(sealedBytes, Crypt.EncryptLuaScripts(sealedBytes));
            Assert.Equal(plain, Crypt.DecryptLuaScripts(sealedBytes));
            Assert.Same(plain, Crypt.DecryptLuaScripts(plain));
        }

        [Fact]
        public void XorRoundTripAndStringVariants()
        {
            byte[] plain = Encoding.ASCII.GetBytes("print('hello')");
            // The clone keeps plain intact for the final comparison, even if the XOR pass writes
            // into the array it is given.
            byte[] sealedBytes = Crypt.EncryptLuaScripts2((byte[])plain.Clone());
            Assert.Same(sealedBytes, Crypt.EncryptLuaScripts2(sealedBytes));
            Assert.Equal(plain, Crypt.DecryptLuaScripts2(sealedBytes));

            string text = "abc DEF 123";
            string sealedText = Crypt.EncryptLuaScriptsStr(text);
            Assert.StartsWith(Crypt.LuaHeadName, sealedText);
            Assert.Equal(text, Crypt.DecryptLuaScriptsStr(sealedText));
        }

        [Fact]
        public void Md5OfKnownString()
        {
            // The well-known MD5 digest of "abc", which EnMD5 returns as uppercase hex with no
            // separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Crypt.EnMD5("abc"));
        }
    }

    public class TimerHelperTests
    {
        private static TimerHelper NewHelper()
        {
            TimerHelper helper = new TimerHelper();
            helper.init();
            return helper;
        }

        /// <summary>
        /// One tick is 10 ms, and integer division drops any remainder, so 95 ms makes nine ticks.
        /// </summary>
        private static void Run(TimerHelper helper, int milliseconds)
        {
            for (int i = 0; i < milliseconds / 10; i++)
            {
                helper.tick(0.01f);
            }
        }

        [Fact]
        public void OneShotFiresOnceAtItsDelay()
        {
            TimerHelper helper = NewHelper();
            int calls = 0;
            int sn = helper.add(100, 0, s => { calls++; return 0; });
            Assert.Equal(1, sn);
            // 90 ms falls short of the 100 ms delay and 140 ms passes it; a callback that returns
            // 0 fires once and is then removed, which leaves Count at 0.
            Run(helper, 90);
            Assert.Equal(0, calls);
            Run(helper, 50);
            Assert.Equal(1, calls);
            Run(helper, 500);
            Assert.Equal(1, calls);
            Assert.Equal(0, helper.Count);
        }

        [Fact]
        public void PositiveReturnRepeatsAndDelStops()
        {
            TimerHelper helper = NewHelper();
            int calls = 0;
            // Returning 100 reschedules the timer 100 ms later, so 560 ms allows calls near 100 to
            // 500 ms; the lower bound of 4 absorbs tick rounding.
            int sn = helper.add(100, 0, s => { calls++; return 100; });
            Run(helper, 560);
            Assert.InRange(calls, 4, 5);
            helper.del(sn);
            int before = calls;
            Run(helper, 500);
            Assert.Equal(before, calls);
            Assert.Equal(0, helper.Count);
        }

        [Fact]
        public void DelayBeyondFirstWheelFiresOnTime()
        {
            TimerHelper helper = NewHelper();
            int firedAt = -1;
            int elapsed = 0;
            // firedAt is the elapsed time before the current tick is added, so it marks the start
            // of the tick in which the timer fired.
            helper.add(6000, 0, s => { firedAt = elapsed; return 0; });
            while (elapsed < 7000)
            {
                helper.tick(0.01f);
                elapsed += 10;
            }
            // The timer must never fire early and may fire at most 60 ms late.
            Assert.InRange(firedAt, 6000, 6060);
        }
    }

    public class PacketFramingTests
    {
        private static ProtoPacket NewPacket(short id, byte[] body)
        {
            ProtoPacket packet = ReferencePool.Acquire<ProtoPacket>();
            packet.ProtoID = id;
            packet.ProtoData = body;
            return packet;
        }

        [Fact]
        public void TcpHelperFramesAndReadsBack()
        {
            NetworkChannelHelper helper = new NetworkChannelHelper();
            MemoryStream stream = new MemoryStream();
            Assert.True(helper.Serialize(NewPacket(0x0102, new byte[] { 9, 8, 7 }), stream));
            byte[] wire = stream.ToArray();
            // The frame is a 4-byte big-endian length counting the 2-byte id plus the body (2 + 3
            // = 5), then id 0x0102 as 1, 2, then the body. The length does not count itself, so
            // the body stream starts at offset 4.
            Assert.Equal(new byte[] { 0, 0, 0, 5, 1, 2, 9, 8, 7 }, wire);

            object error;
            PacketHeader header = (PacketHeader)helper.DeserializePacketHeader(new MemoryStream(wire, 0, helper.PacketHeaderLength), out error);
            Assert.Equal(5, header.PacketLength);
            ProtoPacket packet = (ProtoPacket)helper.DeserializePacket(header, new MemoryStream(wire, 4, header.PacketLength), out error);
            Assert.Equal(0x0102, packet.ProtoID);
            Assert.Equal(new byte[] { 9, 8, 7 }, packet.ProtoData);
        }

        [Fact]
        public void UdpHelperFramesAndRejectsBadHeaders()
        {
            NetworkUdpChannelHelper helper = new NetworkUdpChannelHelper();
            MemoryStream stream = new MemoryStream();
            Assert.True(helper.Serialize(NewPacket(300, new byte[] { 1, 2 }), stream));
            byte[] wire = stream.ToArray();
            // The UDP frame has the same layout: the length is 2 + 2 = 4, and id 300 is 0x012C,
            // written as 1, 44.
            Assert.Equal(new byte[] { 0, 0, 0, 4, 1, 44, 1, 2 }, wire);

            object error;
            PacketHeader header = (PacketHeader)helper.DeserializePacketHeader(new MemoryStream(wire, 0, 4), out error);
            Assert.Equal(4, header.PacketLength);
            ProtoPacket packet = (ProtoPacket)helper.DeserializePacket(header, new MemoryStream(wire, 4, 4), out error);
            Assert.Equal(300, packet.ProtoID);
            Assert.Equal(new byte[] { 1, 2 }, packet.ProtoData);

            // Two bytes still yield a header, with PacketLength 0, while a length field of FF FF
            // FF FE yields null.
            PacketHeader shortHeader = (PacketHeader)helper.DeserializePacketHeader(new MemoryStream(new byte[] { 0, 1 }), out error);
            Assert.Equal(0, shortHeader.PacketLength);
            Assert.Null(helper.DeserializePacketHeader(new MemoryStream(new byte[] { 0xff, 0xff, 0xff, 0xfe }), out error));
        }
    }

    public class UtilityTests
    {
        /// <summary>
        /// Pack = 1 removes padding, so a Row is 4 + 2 + 4 = 10 bytes, with its fields at offsets
        /// 0, 4, 6 and 10, 14, 16 as written below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct Row
        {
            public int Id;
            public short Level;
            public float Speed;
        }

        [Fact]
        public void MemoryParserReadsStructsByIndex()
        {
            byte[] bytes = new byte[20];
            BitConverter.GetBytes(7).CopyTo(bytes, 0);
            BitConverter.GetBytes((short)3).CopyTo(bytes, 4);
            BitConverter.GetBytes(1.5f).CopyTo(bytes, 6);
            BitConverter.GetBytes(42).CopyTo(bytes, 10);
            BitConverter.GetBytes((short)-1).CopyTo(bytes, 14);
            BitConverter.GetBytes(2.25f).CopyTo(bytes, 16);
            XMemoryParser<Row> parser = new XMemoryParser<Row>(bytes, 2);
            Assert.Equal(7, parser[0].Id);
            Assert.Equal(3, parser[0].Level);
            Assert.Equal(1.5f, parser[0].Speed);
            Assert.Equal(42, parser[1].Id);
            Assert.Equal(-1, parser[1].Level);
            Assert.Equal(2.25f, parser[1].Speed);
        }

        [Fact]
        public void WebEscapeRoundTrip()
        {
            // Space, '&', '=' and '/' become percent escapes, and 'é' becomes its two UTF-8 bytes,
            // C3 A9.
            string escaped = WebUtility.EscapeString("a b&c=d/é");
            Assert.Equal("a%20b%26c%3Dd%2F%C3%A9", escaped);
            Assert.Equal("a b&c=d/é", WebUtility.UnescapeString(escaped));
        }

        [Fact]
        public void AssetPathsAndUtf8Bom()
        {
            // Each getter prefixes Assets/BundleResources and its own folder; only the prefab
            // getter appends an extension.
            Assert.Equal("Assets/BundleResources/Prefabs/Army/Knight.prefab", AssetUtility.GetPrefabPath("Army/Knight"));
            Assert.Equal("Assets/BundleResources/Sounds/click.wav", AssetUtility.GetMusicAsset("click.wav"));
            Assert.Equal("Assets/BundleResources/UI/Icons/sword.png", AssetUtility.GetUIImagePath("Icons/sword.png"));
            Assert.Equal("Assets/BundleResources/Data/cfg.txt", AssetUtility.GetAssetPath("Data/cfg.txt"));

            // A leading EF BB BF is removed only when something follows it; input without it, or
            // made of nothing but it, comes back as the same instance.
            byte[] withBom = { 0xef, 0xbb, 0xbf, (byte)'a', (byte)'b' };
            Assert.Equal(new byte[] { (byte)'a', (byte)'b' }, AssetUtility.CleanUTF8Bom(withBom));
            byte[] plain = { (byte)'a', (byte)'b', (byte)'c', (byte)'d' };
            Assert.Same(plain, AssetUtility.CleanUTF8Bom(plain));
            byte[] onlyBom = { 0xef, 0xbb, 0xbf };
            Assert.Same(onlyBom, AssetUtility.CleanUTF8Bom(onlyBom));
        }
    }
}
