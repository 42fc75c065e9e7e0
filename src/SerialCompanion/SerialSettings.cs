/*
 * Groups the connection mode with the COM and IP settings and maps them to keys in a ConfFile. The
 * keys are paths separated by '|', shared by ReadConf and WriteConf. Preset.LoadSettings and
 * Preset.SaveSettings use the same strings for a subset of the keys, leaving out the IP address
 * and COM port.
 */
using System;
using System.IO.Ports;

namespace SerialCompanion
{
    public class SerialSettings
    {
        public enum ClientMode : int
        {
            COM = 0x00,
            IP  = 0x01
        }

        /// <summary>
        /// Not initialized, so a new instance starts in COM mode (value 0).
        /// </summary>
        public ClientMode              clientMode;

        public SerialCOMSettings comSettings;
        public SerialIPSettings        ipSettings;

        public SerialSettings()
        {
            comSettings = new SerialCOMSettings();
            ipSettings  = new SerialIPSettings();
        }

        /// <summary>
        /// Enum values are read through the generic overload with the enum type given; strings and
        /// numbers are read by plain type inference.
        /// </summary>
        public void ReadConf( ConfFile conf )
        {
            conf.GetProperty<ClientMode>("Serial|mode",                          ref clientMode);

            conf.GetProperty( "Serial|IP|address", ref ipSettings.ipAddress);
            conf.GetProperty( "Serial|IP|port", ref ipSettings.port);

            conf.GetProperty( "Serial|COM|port", ref comSettings.comPort);
            conf.GetProperty( "Serial|COM|baud", ref comSettings.baud);

            conf.GetProperty<SerialProtocolSettings.DataSize>( "Serial|COM|Protocol|dataBits", ref comSettings.protocolSettings.m_dataBits);
            conf.GetProperty<StopBits>( "Serial|COM|Protocol|stopBits", ref comSettings.protocolSettings.m_stopBits);
            conf.GetProperty<Parity>("Serial|COM|Protocol|parity",               ref comSettings.protocolSettings.m_parity);

            conf.GetProperty< Handshake > ( "Serial|COM|Protocol|handshake", ref comSettings.protocolSettings.m_handshake );
        }

        /// <summary>
        /// Every key written here must match its key in ReadConf exactly, or a saved value will not
        /// be read back.
        /// </summary>
        public void WriteConf( ConfFile conf )
        {
            conf.SetProperty("Serial|mode", clientMode);

            conf.SetProperty("Serial|IP|address",                         ipSettings.ipAddress);
            conf.SetProperty("Serial|IP|port",                          ipSettings.port);

            conf.SetProperty ( "Serial|COM|port", comSettings.comPort );
            conf.SetProperty ( "Serial|COM|baud", comSettings.baud );

            conf.SetProperty( "Serial|COM|Protocol|dataBits",   comSettings.protocolSettings.m_dataBits );
            conf.SetProperty( "Serial|COM|Protocol|stopBits",   comSettings.protocolSettings.m_stopBits );
            conf.SetProperty( "Serial|COM|Protocol|parity", comSettings.protocolSettings.m_parity );

            conf.SetProperty ( "Serial|COM|Protocol|handshake", comSettings.protocolSettings.m_handshake );
        }
    }
}
