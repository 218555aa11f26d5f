/*
 * Sends a proto id and body on a given channel as a new ProtoPacket, silently skipping channels
 * that are not connected.
 */
using GameFramework.Network;
using UnityEngine;

namespace Callanor
{
    public static class NetworkChannelMgr
    {
        public static void SendMessage(INetworkChannel networkChannel, short protoID, byte[] bytes)
        {
            if (networkChannel.Connected == false)
            {
                return;
            }
            networkChannel.Send(new ProtoPacket
            {
                ProtoID = protoID,
                ProtoData = bytes,
            });
        }
    }
}
