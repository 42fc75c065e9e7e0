/*
 * Builds outgoing packets as a 4-byte header followed by a payload, and reads that header back. A
 * COMPacket collects payload bytes through GetWriter. Commit then stamps the payload length into
 * the header and returns header plus payload in one new stream. CommitAndSend does the same and
 * writes the result to a TCP connection.
 */
using System.IO;
using System.Net.Sockets;

namespace ComBrigePackets
{
    public class PacketHeader
    {
        public byte magic = 0xCD;
        public PacketID packetID;
        public ushort dataLength;

        public PacketHeader()
        {
            this.packetID = PacketID.INVALID;
            this.dataLength = 0;
        }

        public PacketHeader(PacketID packetID)
        {
            this.packetID = packetID;
            this.dataLength = 0;
        }

        /// <summary>
        /// Reads the fields in the same order and widths that Serialize writes them: one byte of
        /// magic, one byte of ID, then a two-byte length.
        /// </summary>
        public PacketHeader(BinaryReader br)
        {
            magic = br.ReadByte();
            packetID = (PacketID)br.ReadByte();
            dataLength = br.ReadUInt16();
        }

        public void Serialize(BinaryWriter bw)
        {
            bw.Write(magic);
            bw.Write((byte)packetID);
            bw.Write(dataLength);
        }
    }

    public class COMPacket
    {
        private PacketHeader header;
        private MemoryStream msData;
        private BinaryWriter bwData;

        public COMPacket(PacketID id)
        {
            header = new PacketHeader(id);
            msData = new MemoryStream();
            bwData = new BinaryWriter(msData);
        }

        public BinaryWriter GetWriter()
        {
            return bwData;
        }

        public MemoryStream Commit()
        {
            // The length is cast to ushort, so a payload over 65535 bytes wraps: a 70000-byte
            // payload would be recorded as 4464.
            header.dataLength = (ushort)bwData.BaseStream.Length;

            MemoryStream msPacket = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(msPacket);
            header.Serialize(bw);
            msData.WriteTo(msPacket);

            // return complete memory stream
            return msPacket;
        }

        public bool CommitAndSend(TcpClient client)
        {
            try
            {

                // send packet
                MemoryStream msPacket = Commit();
                // WriteTo copies the whole buffer whatever the stream position, so the end
                // position left by Commit does not matter; any exception from building or sending
                // becomes false.
                msPacket.WriteTo(client.GetStream());

            }
            catch (System.Exception)
            {
                // if failed to send, return fail
                return false;
            }
            return true;
        }
    }
}
