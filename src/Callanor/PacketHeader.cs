/*
 * Holds the body length read from the length prefix, and Clear resets it to 0 for reuse from the
 * reference pool.
 */
using GameFramework;
using GameFramework.Network;

namespace Callanor
{
    public class PacketHeader : IPacketHeader, IReference
    {

        public int PacketLength
        {
            get;set;
        }

        public void Clear()
        {
            PacketLength = 0;
        }
    }
}
