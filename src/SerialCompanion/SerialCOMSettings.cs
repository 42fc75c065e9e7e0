/*
 * Holds a COM port name, a baud rate and the protocol settings, and moves them to and from a
 * binary stream. Serialize and Deserialize must keep the same field order so that either end of a
 * link can read what the other wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace SerialCompanion
{
    public class SerialCOMSettings
    {
        public string                  comPort;
        public int                     baud;
        public SerialProtocolSettings  protocolSettings;

        public static List<int> GetPossibleBaudrates()
        {
            // The list is fixed, but baud is a plain int, so any value can still be stored, sent
            // or read back.
            return new List<int> { 2400, 9600, 19200, 115200 };
        }

        public SerialCOMSettings()
        {
            comPort          = "";
            baud             = 19200;
            protocolSettings = new SerialProtocolSettings();
        }

        /// <summary>
        /// The port name goes out as a 16-bit character count followed by its characters. The baud
        /// follows as a 32-bit int, then the four protocol bytes.
        /// </summary>
        public void Serialize( BinaryWriter bw )
        {
            bw.Write( ( ushort )comPort.Length );
            bw.Write( comPort.ToCharArray() );

            bw.Write( baud );

            protocolSettings.Serialize( bw );
        }

        public void Deserialize( BinaryReader br )
        {
            var l = br.ReadUInt16();
            comPort = new string( br.ReadChars( l ) );

            baud = br.ReadInt32();

            protocolSettings.Deserialize( br );
        }
    }
}
