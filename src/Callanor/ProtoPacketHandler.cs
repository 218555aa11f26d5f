/*
 * Forwards each received packet's ID and payload to OnReceivedPackage, which
 * NetworkUdpChannelHelper wires to its own OnReceive; with no subscriber the packet is ignored.
 */
using GameFramework;
using GameFramework.Network;

namespace Callanor
{
    public class ProtoPacketHandler : IPacketHandler
    {
        public GameFrameworkAction<int, byte[]> OnReceivedPackage;

        public int Id
        {
            get
            {
                return 1;
            }
        }

        public void Handle(object sender, Packet packet)
        {
            var pp = packet as ProtoPacket;
            if (OnReceivedPackage != null)
                OnReceivedPackage(pp.ProtoID, pp.ProtoData);
        }
    }
}
