/*
 * Holds the data bits, stop bits, parity and handshake of a COM link. It packs them into one byte
 * each for transfer and prints them in a short form for display.
 */
using System.IO;
using System.IO.Ports;

namespace SerialCompanion
{
    public class SerialProtocolSettings
    {
        public enum DataSize : int
        {
            Seven = 7,
            Eight = 8
        }

        public DataSize m_dataBits  = DataSize.Eight;

        public StopBits m_stopBits = StopBits.One;
        /// <summary>
        /// Not initialized, so this starts at the enum's zero value, Parity.None; m_handshake
        /// likewise starts at Handshake.None.
        /// </summary>
        public Parity   m_parity;

        public Handshake m_handshake;

        public SerialProtocolSettings()
        {

        }

        /// <summary>
        /// Copies from a fresh instance, so the default values exist only in the field
        /// initializers.
        /// </summary>
        public void Reset()
        {
            var defaultSettings = new SerialProtocolSettings();

            m_dataBits = defaultSettings.m_dataBits;
            m_stopBits = defaultSettings.m_stopBits;
            m_parity = defaultSettings.m_parity;
            m_handshake = defaultSettings.m_handshake;
        }

        /// <summary>
        /// Each enum is cast to one byte; Deserialize reads the four bytes back in the same order.
        /// </summary>
        public void Serialize( BinaryWriter bw )
        {
            bw.Write( ( byte )m_dataBits );
            bw.Write( ( byte )m_stopBits );
            bw.Write( ( byte )m_parity );
            bw.Write( ( byte )m_handshake );
        }

        public void Deserialize( BinaryReader br )
        {
            m_dataBits = ( DataSize )br.ReadByte();
            m_stopBits = ( StopBits )br.ReadByte();
            m_parity = ( Parity )br.ReadByte();
            m_handshake = ( Handshake )br.ReadByte();
        }

        /// <summary>
        /// With the default values this yields "8/1 p:none hs:none".
        /// </summary>
        public override string ToString()
        {
            return string.Format( "{0}/{1} p:{2} hs:{3}",
                                  ( int )m_dataBits,
                                  ( int )m_stopBits,
                                  m_parity.ToString().ToLower(),
                                  m_handshake.ToString().ToLower()
                );
        }
    }
}
