/*
 * Builds packets with COMPacket and reads them back with IncomingPacket over a loopback TCP pair.
 * Two packets sent in one write must come back as two packets with their header fields and payload
 * intact, and CommitAndSend is checked as well.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ComBrigePackets;
using Xunit;

namespace SerialCompanion.Tests
{
    public class PacketTests
    {
        static IncomingPacket Receive( NetworkStream stream )
        {
            var packet = new IncomingPacket();
            // Feed is called until Ready because a packet can reach the socket in several pieces.
            Assert.True( TestEnvironment.PumpUntil( () => { packet.Feed( stream ); return packet.Ready; } ) );
            return packet;
        }

        [Fact]
        public void CommittedPacketsAreReadBackOneByOne()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint.
            var listener = new TcpListener( IPAddress.Loopback, 0 );
            listener.Start();
            var sender = new TcpClient();
            sender.Connect( IPAddress.Loopback, ( ( IPEndPoint )listener.LocalEndpoint ).Port );
            var receiver = listener.AcceptTcpClient().GetStream();

            // (byte)i wraps around at 256, so i = 300 gives 44; the payload repeats 0 to 255.
            var payload = Enumerable.Range( 0, 3000 ).Select( i => ( byte )i ).ToArray();
            var data = new COMPacket( PacketID.RX_DATA );
            data.GetWriter().Write( payload );
            var attach = new COMPacket( PacketID.ATTACH_COM );

            // Both packets arrive together: the first read must not take bytes of the second.
            var both = data.Commit();
            // The ATTACH_COM frame is appended to the RX_DATA frame, so both reach the socket in
            // one write.
            attach.Commit().WriteTo( both );
            both.WriteTo( sender.GetStream() );

            var first = Receive( receiver );
            Assert.Equal( 0xCD, first.Header.magic );
            Assert.Equal( PacketID.RX_DATA, first.Header.packetID );
            Assert.Equal( 3000, first.Header.dataLength );
            // The read asks for 4000 bytes but returns only the 3000 of the payload, which shows
            // the reader stops at the packet's own data.
            Assert.Equal( payload, first.GetReader().ReadBytes( 4000 ) );

            var second = Receive( receiver );
            Assert.Equal( PacketID.ATTACH_COM, second.Header.packetID );
            Assert.Equal( 0, second.Header.dataLength );

            Assert.True( new COMPacket( PacketID.DETACH_COM ).CommitAndSend( sender ) );
            Assert.Equal( PacketID.DETACH_COM, Receive( receiver ).Header.packetID );

            sender.Close();
            listener.Stop();
        }
    }
}
