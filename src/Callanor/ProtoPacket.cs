/*
 * Carries one message as a 16-bit ID and a raw payload; its fixed Id of 1 pairs it with
 * ProtoPacketHandler.
 */
using GameFramework;
using GameFramework.Network;
using System;

namespace Callanor
{
    public class ProtoPacket: Packet
    {
        public byte[] ProtoData
        {
            get;set;
        }

        public Int16 ProtoID
        {
            get; set;
        }

        public override int Id
        {
            get
            {
                return 1;
            }
        }


        public override void Clear()
        {
        }

    }
}
