/*
 * Talks to a remote endpoint over TCP, waiting up to one second to connect, and is driven by
 * repeated Update calls. The mode in Program.sSerialSettings is read at each call. In COM mode,
 * incoming bytes are parsed into packets: responses move the attachment state, and RX_DATA
 * payloads go into the exchange stream. Keystrokes queued by OnKeyPress go out as one TX_DATA
 * packet. In IP mode, raw bytes are copied into the exchange stream and the queue is sent one
 * newline-ended line at a time. Stop closes the stream, which ends all further work.
 */
using SerialCompanion.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using ComBrigePackets;
using System.ComponentModel;

namespace SerialCompanion
{
    public class SerialClient
    {
        private TcpClient m_client;
        /// <summary>
        /// A null stream means there is no usable connection: the connect failed or Stop ran.
        /// Available reports this.
        /// </summary>
        private NetworkStream m_stream;

        public enum AttachmentState
        {
            DETACHED,
            DIALING,
            LINK,
            ATTACHING,
            ATTACHED,
            DETACHING
        }

        /// <summary>
        /// Receive buffer for IP mode; each Read takes at most 1024 bytes.
        /// </summary>
        byte[] incomingBuffer = new byte [1024];
        MemoryStream msIncoming;
        int nLeftover = 0;

        /// <summary>
        /// The receive paths write into this stream, and GetReader hands out the reader built over
        /// the same stream.
        /// </summary>
        MemoryStream msExchange = new MemoryStream();
        BinaryWriter exchWriter;
        BinaryReader exchReader;

        static BackgroundWorker worker;

        /// <summary>
        /// Collects bytes across Update calls until a whole packet is Ready, then is replaced by a
        /// fresh instance.
        /// </summary>
        IncomingPacket    incomingPacket  = new IncomingPacket();
        /// <summary>
        /// ASCII bytes from OnKeyPress waiting to be sent.
        /// </summary>
        List<byte>        outgoingData    = new List<byte>();

        public bool Available { get { return m_stream != null; } }

        /// <summary>
        /// Set by AttachCOM; Update stops the client once ATTACHING has lasted more than five
        /// seconds past this time.
        /// </summary>
        public DateTime        m_attachingTS;
        AttachmentState m_attachmentState;
        public AttachmentState GetAttachmentState() { return m_attachmentState; }

        public SerialClient( IPEndPoint remoteAddr )
        {
            exchWriter = new BinaryWriter( msExchange );
            exchReader = new BinaryReader( msExchange );

            m_client = new TcpClient();
            // Waits at most one second for the connection; on timeout or a refused connection the
            // stream stays null, so Available reports false.
            var connect = m_client.ConnectAsync( remoteAddr.Address, remoteAddr.Port );
            if ( Task.WaitAny( new[] { connect }, 1000 ) == -1 || connect.IsFaulted )
            {
                MessageBox.Show( "Unable to establish a connection" );

                m_attachmentState = AttachmentState.DETACHED;

                return;
            }

            GrabStreamLocalCached();
        }
        public SerialClient( string hostname, int port )
        {
            exchWriter = new BinaryWriter( msExchange );
            exchReader = new BinaryReader( msExchange );

            m_client = new TcpClient();
            var connect = m_client.ConnectAsync( hostname, port );
            if ( Task.WaitAny( new[] { connect }, 1000 ) == -1 || connect.IsFaulted )
            {
                MessageBox.Show( "Unable to establish a connection" );

                m_attachmentState = AttachmentState.DETACHED;

                return;
            }

            GrabStreamLocalCached();
        }

        public BinaryReader GetReader()
        {
            return exchReader;
        }

        /// <summary>
        /// In IP mode an open connection counts as attached. In COM mode the state stays at its
        /// default, DETACHED (value 0), until an ATTACH_COM_RESPONSE arrives.
        /// </summary>
        void GrabStreamLocalCached()
        {
            m_stream = m_client.GetStream();

            if ( Program.sSerialSettings.clientMode == SerialSettings.ClientMode.COM ) return;
            m_attachmentState = AttachmentState.ATTACHED;
        }

        /// <summary>
        /// A response's first payload byte is a success flag: a failed attach falls back to
        /// DETACHED, and a failed detach stays ATTACHED. RX_DATA copies dataLength bytes into the
        /// exchange stream. Other packet IDs are ignored.
        /// </summary>
        public void HandlePacket( PacketHeader packetHeader, BinaryReader br )
        {
            switch ( packetHeader.packetID )
            {
                case PacketID.ATTACH_COM_RESPONSE:
                    {
                        bool success   = br.ReadBoolean();
                        m_attachmentState = success ? AttachmentState.ATTACHED : AttachmentState.DETACHED;

                        break;
                    }
                case PacketID.DETACH_COM_RESPONSE:
                    {
                        bool success   = br.ReadBoolean();
                        m_attachmentState = success ? AttachmentState.DETACHED : AttachmentState.ATTACHED;
                        break;
                    }
                case PacketID.RX_DATA:
                    {
                        byte[] rxBuf = br.ReadBytes( packetHeader.dataLength );
                        exchWriter.Write( rxBuf );
                        break;
                    }
            }
        }

        public void Update()
        {
            // With no stream, after a failed connect or after Stop, there is nothing to read or send.
            if ( !Available ) return;

            if ( m_attachmentState == AttachmentState.ATTACHING )
            {
                // Example: AttachCOM at 10:00:00 gives a deadline of 10:00:05, so an Update at
                // 10:00:06 that is still ATTACHING stops the client.
                if ( m_attachingTS.AddSeconds( 5 ).Ticks < DateTime.Now.Ticks )
                {
                    Stop();
                    return;
                }
            }

            // Check if we have any incoming data
            if ( Program.sSerialSettings.clientMode == SerialSettings.ClientMode.COM )
            {
                // A packet split across TCP reads completes on a later pass or Update, because
                // incomingPacket persists until Ready.
                while ( m_stream.DataAvailable )
                {
                    incomingPacket.Feed( m_stream );
                    if ( incomingPacket.Ready )
                    {
                        var packetHeader = incomingPacket.Header;
                        var packetReader = incomingPacket.GetReader();

                        HandlePacket( packetHeader, packetReader );

                        incomingPacket = new IncomingPacket();
                    }
                }

                // Everything queued goes out in one TX_DATA packet, whether or not it holds a
                // newline.
                if ( outgoingData.Count > 0 )
                {
                    COMPacket packet = new COMPacket( PacketID.TX_DATA );

                    packet.GetWriter().Write( outgoingData.ToArray() );
                    outgoingData.Clear();

                    packet.CommitAndSend( m_client );
                }
            }
            else
            {
                try
                {
                    int count;
                    if ( m_stream != null && m_stream.DataAvailable )
                    {
                        // Reads in 1024-byte chunks until nothing is pending; a read error, such as a
                        // reset connection, stops the client, which leaves it DETACHED.
                        while ( m_stream.DataAvailable && ( count = m_stream.Read( incomingBuffer, 0, incomingBuffer.Length ) ) != 0 )
                            exchWriter.Write( incomingBuffer, 0, count );
                    }
                }
                catch ( Exception ) { Stop(); return; }

                if ( outgoingData.Count > 0 )
                {
                    // Only the bytes up to and including the first newline are sent. Example: a
                    // queue of "ab\ncd" finds index 2, writes 3 bytes and keeps "cd". Without a
                    // newline nothing is sent, and at most one line goes out per Update.
                    var index = outgoingData.FindIndex( b => b == '\n' );
                    if ( index == -1 ) return;

                    // A write error, such as a reset connection, stops the client too.
                    try
                    {
                        m_stream.Write( outgoingData.ToArray(), 0, index + 1 );
                    }
                    catch ( IOException ) { Stop(); return; }
                    outgoingData.RemoveRange( 0, index + 1 );
                }
            }
        }

        /// <summary>
        /// Has no effect outside COM mode. The payload is the COM settings in
        /// SerialCOMSettings.Serialize order.
        /// </summary>
        internal void Configure( SerialSettings sSerialSettings )
        {
            if ( sSerialSettings.clientMode != SerialSettings.ClientMode.COM ) return;

            var packet = new COMPacket( PacketID.CONFIGURE );

            sSerialSettings.comSettings.Serialize( packet.GetWriter() );

            packet.Commit().WriteTo( m_stream );
        }

        /// <summary>
        /// The state and timestamp are set before the request goes out, so the five-second timeout
        /// in Update counts from here. The reply is handled in HandlePacket.
        /// </summary>
        public void AttachCOM()
        {
            if ( Program.sSerialSettings.clientMode != SerialSettings.ClientMode.COM ) return;

            m_attachmentState = AttachmentState.ATTACHING;
            m_attachingTS     = DateTime.Now;

            var packet = new COMPacket( PacketID.ATTACH_COM );

            packet.Commit().WriteTo( m_stream );
        }
        /// <summary>
        /// Moves only LINK to ATTACHED; every other state is left unchanged.
        /// </summary>
        public void NoAttach()
        {
            if ( m_attachmentState == AttachmentState.LINK )
            {
                m_attachmentState = AttachmentState.ATTACHED;
            }
        }

        public void DetachCOM()
        {
            if ( Program.sSerialSettings.clientMode != SerialSettings.ClientMode.COM ) return;

            // Stays DETACHING until HandlePacket sees DETACH_COM_RESPONSE.
            m_attachmentState = AttachmentState.DETACHING;

            var packet = new COMPacket( PacketID.DETACH_COM );

            packet.Commit().WriteTo( m_stream );
        }

        /// <summary>
        /// Can be called more than once: the null-conditional close skips an already cleared
        /// stream, and the null stream makes Update return at once.
        /// </summary>
        public void Stop()
        {
            m_attachmentState = AttachmentState.DETACHED;

            m_stream?.Close();
            m_stream = null;
        }

        public void OnKeyPress( KeyPressEventArgs e )
        {
            string s = e.KeyChar.ToString();
            // Enter gives '\r'; turning it into '\n' lets IP mode see a line end and send the
            // line.
            if ( s == "\r" ) s = "\n";

            // Only the first byte is kept. Encoding.ASCII turns characters outside ASCII into '?'.
            byte c = Encoding.ASCII.GetBytes( s )[ 0 ];
            outgoingData.Add( c );
        }
    }
}
