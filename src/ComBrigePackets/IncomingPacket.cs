/*
 * Reassembles one framed packet from a network stream over repeated Feed calls. Incoming bytes
 * first fill the 4-byte header. Once the header is complete it is parsed, and the buffered bytes
 * are dropped, so the data stream then holds payload only. m_numReceived counts header and payload
 * together, and Ready turns true once it reaches dataLength + 4. Header and GetReader throw until
 * then.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace ComBrigePackets
{
    public class IncomingPacket
    {

        /// <summary>
        /// Scratch buffer of this packet alone, so packets fed at once on different threads do not
        /// mix their bytes.
        /// </summary>
        byte[] incomingBuffer = new byte[1024];
        private PacketHeader m_header;
        private MemoryStream m_msData;
        private int m_numReceived;

        public IncomingPacket() { }

        public bool Ready
        {
            get
            {
                if (!HeaderReady) return false;
                else if (m_numReceived < m_header.dataLength + 4) return false;
                return true;
            }
        }

        public bool HeaderReady
        {
            get
            {
                if (m_numReceived < 4) return false;
                return true;
            }
        }

        private int CurrentReadoutRemaining
        {
            get
            {
                if (!HeaderReady)
                {
                    return 4 - m_numReceived;
                }
                // Read sizes are capped by this count, so a read never takes bytes that belong to
                // the next packet on the stream.
                return (m_header.dataLength - (m_numReceived - 4));
            }
        }

        public PacketHeader Header
        {
            get
            {
                if (!Ready) throw new MemberAccessException();
                return m_header;
            }
        }

        public BinaryReader GetReader()
        {
            if (!Ready) throw new MemberAccessException();
            var reader = new BinaryReader(m_msData);
            // Rewinds to the start of the payload, since writing left the position at its end.
            reader.BaseStream.Position = 0;
            return reader;
        }

        public void Feed(NetworkStream ns)
        {
            // if no data, exit
            if (!ns.DataAvailable) return;
            // if data already completed, exit
            if (Ready) return;

            // if data got invalidated
            if (m_numReceived == 0)
            {
                m_msData = new MemoryStream(); // initialize empty stream
            }

            // consume bytes until the header is parsed
            if (!HeaderReady)
            {
                // The header branch and the payload branch exclude each other, so the call that
                // completes the header returns without reading any payload; the payload is read on
                // a later Feed call.
                while (!HeaderReady && ns.DataAvailable)
                {
                    int numRead = ns.Read(incomingBuffer, 0, Math.Min(incomingBuffer.Length, CurrentReadoutRemaining));
                    if (numRead == 0) break;
                    m_msData.Write(incomingBuffer, 0, numRead);
                    m_numReceived += numRead;
                }

                // if header got completed, initialize packet header
                if (HeaderReady)
                {
                    var reader = new BinaryReader(m_msData);
                    reader.BaseStream.Position = 0;
                    m_header = new PacketHeader(reader);
                    m_msData = new MemoryStream(); // clear data stream
                }
            }
            else
            {
                while (ns.DataAvailable)
                {
                    int numRead = ns.Read(incomingBuffer, 0, Math.Min(incomingBuffer.Length, CurrentReadoutRemaining));
                    if (numRead == 0) return;
                    m_msData.Write(incomingBuffer, 0, numRead);
                    m_numReceived += numRead;
                }
            }
        }
    }
}
