/*
 * Relays data between a serial port and TCP clients through COMBridge and checks the results, with
 * a socat pseudo-terminal pair as the port. The bridge opens one end by path and the test reads
 * and writes the other end directly. Neither the bridge nor the client runs by itself: packets
 * move only while a helper calls bridge.Update (and client.Update) inside
 * TestEnvironment.PumpUntil. Each attach is preceded by a CONFIGURE, and the attach reply reflects
 * the port named last.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComBrigePackets;
using Xunit;

namespace SerialCompanion.Tests
{
    /// <summary>
    /// A socat pair of pseudo-terminals: the bridge opens one end, the test plays the device at the
    /// other. Mono opens a pseudo-terminal with the stand-in in stubs/ preloaded (see the test project).
    /// </summary>
    public class BridgeTests : IDisposable
    {
        /// <summary>
        /// socat owns both pseudo-terminals for the life of one test and is killed in Dispose.
        /// </summary>
        Process    m_socat;
        /// <summary>
        /// Absolute path of the link the bridge opens as its serial port; it resolves inside the
        /// per-test working folder that Reset sets.
        /// </summary>
        string     m_port;
        FileStream m_device;

        public BridgeTests()
        {
            // Reset must come first, so devA and devB are created in a fresh folder and not in one
            // a previous test used.
            TestEnvironment.Reset();
            m_port = Path.GetFullPath( "devA" );
            var device = Path.GetFullPath( "devB" );
            // raw and echo=0 make bytes pass through unchanged, and bytes written are not echoed
            // back to their writer.
            m_socat = Process.Start( new ProcessStartInfo( "socat", $"pty,raw,echo=0,link={m_port} pty,raw,echo=0,link={device}" ) { UseShellExecute = false } );
            // socat creates the links after it starts, so opening them before they exist would
            // fail; the wait is bounded at 5 s.
            Assert.True( SpinWait.SpinUntil( () => File.Exists( m_port ) && File.Exists( device ), 5000 ) );
            m_device = new FileStream( device, FileMode.Open, FileAccess.ReadWrite );
        }

        public void Dispose()
        {
            m_device.Dispose();
            m_socat.Kill();
        }

        void WriteDevice( string text )
        {
            // Passing text.Length as the count is correct because ASCII gives one byte per
            // character. Flush pushes the bytes to the pseudo-terminal before the caller pumps.
            m_device.Write( Encoding.ASCII.GetBytes( text ), 0, text.Length );
            m_device.Flush();
        }

        string ReadDevice( int count, Action pump )
        {
            var buffer = new byte[ count ];
            // Read blocks, so it runs on a task while the test thread pumps the bridge. It loops
            // because Read may return fewer bytes than asked: two bytes can arrive as 1 + 1.
            var read = Task.Run( () => { for ( int got = 0; got < count; ) got += m_device.Read( buffer, got, count - got ); } );
            Assert.True( TestEnvironment.PumpUntil( () => { pump(); return read.IsCompleted; } ) );
            return Encoding.ASCII.GetString( buffer );
        }

        static void Send( TcpClient client, PacketID id, Action<BinaryWriter> write = null )
        {
            var packet = new COMPacket( id );
            // A null write sends a header-only packet, as ATTACH_COM and DETACH_COM are sent.
            write?.Invoke( packet.GetWriter() );
            Assert.True( packet.CommitAndSend( client ) );
        }

        static IncomingPacket Receive( COMBridge bridge, NetworkStream stream )
        {
            var packet = new IncomingPacket();
            // bridge.Update runs on every turn, because the bridge reads and answers only when it
            // is updated. A new IncomingPacket per call makes each call return the next whole
            // packet.
            Assert.True( TestEnvironment.PumpUntil( () => { bridge.Update(); packet.Feed( stream ); return packet.Ready; } ) );
            return packet;
        }

        static void Configure( TcpClient client, string portName )
        {
            // Only comPort is set; the other SerialCOMSettings fields are serialized with their
            // defaults.
            Send( client, PacketID.CONFIGURE, w => new SerialCOMSettings { comPort = portName }.Serialize( w ) );
        }

        [Fact]
        public void BridgeAttachesRelaysAndDetachesThePort()
        {
            var bridge = new COMBridge();
            // Start returns the TCP port the bridge listens on, which the clients connect to on
            // loopback.
            var port   = bridge.Start();
            var client = new TcpClient();
            client.Connect( IPAddress.Loopback, port );
            var stream = client.GetStream();

            // Another client's unfinished packet stays apart from this client's packets.
            var other = new TcpClient();
            other.Connect( IPAddress.Loopback, port );
            // 0xCD is the packet magic byte, the one Header.magic carries in PacketTests, so this
            // opens a packet that never completes.
            other.GetStream().Write( new byte[] { 0xCD }, 0, 1 );
            // The condition is always false, so this just pumps for 200 ms and lets the bridge
            // take in the partial byte; the false result is ignored.
            TestEnvironment.PumpUntil( () => { bridge.Update(); return false; }, 200 );

            Configure( client, m_port );
            Send( client, PacketID.ATTACH_COM );
            var attached = Receive( bridge, stream );
            Assert.Equal( PacketID.ATTACH_COM_RESPONSE, attached.Header.packetID );
            // The attach reply carries one byte: 1 when the port opened.
            Assert.Equal( 1, attached.GetReader().ReadByte() );

            // While the port is open, a new configuration is not applied, nor is one too short to read.
            Configure( client, m_port + ".missing" );
            // The one-byte payload is too short to read as SerialCOMSettings. Nothing waits here:
            // both CONFIGUREs are handled by the Update calls inside the next Receive.
            Send( client, PacketID.CONFIGURE, w => w.Write( ( byte )1 ) );

            WriteDevice( "hi\r\n" );
            var received = "";
            // The bridge may split the device's bytes over several RX_DATA packets, such as "hi"
            // and then "\r\n", so payloads are joined until all 4 characters are in.
            while ( received.Length < 4 )
            {
                var packet = Receive( bridge, stream );
                // Requiring RX_DATA here also shows that neither CONFIGURE sent above produced a
                // reply packet.
                Assert.Equal( PacketID.RX_DATA, packet.Header.packetID );
                received += Encoding.ASCII.GetString( packet.GetReader().ReadBytes( packet.Header.dataLength ) );
            }
            Assert.Equal( "hi\r\n", received );

            Send( client, PacketID.TX_DATA, w => w.Write( Encoding.ASCII.GetBytes( "ok" ) ) );
            // bridge.Update is the pump, so the bridge writes the TX_DATA payload to the port
            // while the device end reads it.
            Assert.Equal( "ok", ReadDevice( 2, bridge.Update ) );

            Send( client, PacketID.DETACH_COM );
            var detached = Receive( bridge, stream );
            Assert.Equal( PacketID.DETACH_COM_RESPONSE, detached.Header.packetID );
            Assert.Equal( 1, detached.GetReader().ReadByte() );

            // A port that cannot open answers 0, and so does an empty port name.
            Configure( client, m_port + ".missing" );
            Send( client, PacketID.ATTACH_COM );
            Assert.Equal( 0, Receive( bridge, stream ).GetReader().ReadByte() );
            Configure( client, "" );
            Send( client, PacketID.ATTACH_COM );
            Assert.Equal( 0, Receive( bridge, stream ).GetReader().ReadByte() );

            bridge.Stop();
        }

        [Fact]
        public void ClientInCOMModeTalksToTheDeviceThroughTheBridge()
        {
            Program.sSerialSettings.clientMode          = SerialSettings.ClientMode.COM;
            Program.sSerialSettings.comSettings.comPort = m_port;
            // A pseudo-terminal keeps no parity or character size; the pair takes them all the same.
            Program.sSerialSettings.comSettings.protocolSettings.m_parity   = System.IO.Ports.Parity.Even;
            Program.sSerialSettings.comSettings.protocolSettings.m_dataBits = SerialProtocolSettings.DataSize.Seven;

            var bridge = new COMBridge();
            // SerialClient is given the bridge's loopback endpoint, so every client packet goes
            // through COMBridge.
            var client = new SerialClient( new IPEndPoint( IPAddress.Loopback, bridge.Start() ) );
            // Both sides must advance: the client sends on its Update and the bridge answers on
            // its own.
            Action pump = () => { bridge.Update(); client.Update(); };

            client.Configure( Program.sSerialSettings );
            client.AttachCOM();
            // AttachCOM returns at once in ATTACHING; the state becomes ATTACHED only after
            // pumping delivers the bridge's reply.
            Assert.Equal( SerialClient.AttachmentState.ATTACHING, client.GetAttachmentState() );
            Assert.True( TestEnvironment.PumpUntil( () => { pump(); return client.GetAttachmentState() == SerialClient.AttachmentState.ATTACHED; } ) );

            WriteDevice( "data" );
            var exchange = client.GetReader().BaseStream;
            // Received device bytes pile up in the stream under the client's reader; its Length
            // reaching 4 means all of "data" arrived.
            Assert.True( TestEnvironment.PumpUntil( () => { pump(); return exchange.Length == 4; } ) );
            // Rewinding to 0 makes the read start at the first received byte, wherever the stream
            // was left after the writes.
            exchange.Position = 0;
            Assert.Equal( "data", Encoding.ASCII.GetString( client.GetReader().ReadBytes( 4 ) ) );

            // A key press goes out as TX data, so the device end receives the typed character.
            client.OnKeyPress( new KeyPressEventArgs( 'k' ) );
            Assert.Equal( "k", ReadDevice( 1, pump ) );

            client.DetachCOM();
            Assert.True( TestEnvironment.PumpUntil( () => { pump(); return client.GetAttachmentState() == SerialClient.AttachmentState.DETACHED; } ) );

            // The port opens again after it was closed.
            client.AttachCOM();
            Assert.True( TestEnvironment.PumpUntil( () => { pump(); return client.GetAttachmentState() == SerialClient.AttachmentState.ATTACHED; } ) );
            client.OnKeyPress( new KeyPressEventArgs( 'j' ) );
            Assert.Equal( "j", ReadDevice( 1, pump ) );

            client.Stop();
            // One more Update after Stop lets the client act on the stop before the bridge shuts
            // down.
            client.Update();
            bridge.Stop();
        }
    }
}
