using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Xml;

namespace SerialCompanion
{
    public class Preset
    {
        private SerialSettings m_settings;
        private ConfFile       m_confFile;

        private const string baseDir = "Presets";

        public bool   IsDefault  => m_name.Equals(sDefaultName);
        public string FilePath   => Path.Combine(baseDir, m_name + ".xml");
        public string UserFilePath => Path.Combine(Program.AppDataDir, FilePath);
        public bool   IsUserFile => m_confFile.Path == UserFilePath;

        private string m_name       = sDefaultName;
        private string m_transformer = "BasicTextTransformer";

        private static readonly string sDefaultName = "* Default";

        public Preset()
        {
            m_settings = new SerialSettings();
        }

        public Preset( string name )
        {
            m_name      = name;
            m_settings  = new SerialSettings();

            Load();
        }

        public ISerialTransformer GetTransformer()
        {
            return TransformerRegistry.GetSerialTransformer( m_transformer ?? "BasicTextTransformer" );
        }

        public void SetTransformer( string transformerName )
        {
            m_transformer = transformerName;
        }

        public void SetTransformer( ISerialTransformer transformer )
        {
            SetTransformer( transformer.GetType().Name );
        }

        public void ApplySettings( SerialSettings settings )
        {
            m_settings.ipSettings.port = settings.ipSettings.port;

            m_settings.comSettings.baud = settings.comSettings.baud;

            m_settings.comSettings.protocolSettings.m_dataBits = settings.comSettings.protocolSettings.m_dataBits;
            m_settings.comSettings.protocolSettings.m_stopBits = settings.comSettings.protocolSettings.m_stopBits;
            m_settings.comSettings.protocolSettings.m_parity   = settings.comSettings.protocolSettings.m_parity;

            m_settings.comSettings.protocolSettings.m_handshake = settings.comSettings.protocolSettings.m_handshake;

            m_settings.clientMode = settings.clientMode;
        }

        public void GrabSettings( SerialSettings settings )
        {
            settings.ipSettings.port = m_settings.ipSettings.port;

            settings.comSettings.baud = m_settings.comSettings.baud;

            settings.comSettings.protocolSettings.m_dataBits = m_settings.comSettings.protocolSettings.m_dataBits;
            settings.comSettings.protocolSettings.m_stopBits = m_settings.comSettings.protocolSettings.m_stopBits;
            settings.comSettings.protocolSettings.m_parity   = m_settings.comSettings.protocolSettings.m_parity;

            settings.comSettings.protocolSettings.m_handshake = m_settings.comSettings.protocolSettings.m_handshake;

            settings.clientMode = m_settings.clientMode;
        }

        public void LoadSettings()
        {
            m_confFile.GetProperty( "Transformer|id", ref m_transformer );

            m_confFile.GetProperty<SerialSettings.ClientMode>( "Serial|mode", ref m_settings.clientMode );

            m_confFile.GetProperty( "Serial|IP|port", ref m_settings.ipSettings.port );

            m_confFile.GetProperty( "Serial|COM|baud", ref m_settings.comSettings.baud );

            m_confFile.GetProperty<SerialProtocolSettings.DataSize>( "Serial|COM|Protocol|dataBits", ref m_settings.comSettings.protocolSettings.m_dataBits );
            m_confFile.GetProperty<StopBits>( "Serial|COM|Protocol|stopBits", ref m_settings.comSettings.protocolSettings.m_stopBits );
            m_confFile.GetProperty<Parity>( "Serial|COM|Protocol|parity", ref m_settings.comSettings.protocolSettings.m_parity );

            m_confFile.GetProperty<Handshake>( "Serial|COM|Protocol|handshake", ref m_settings.comSettings.protocolSettings.m_handshake );
        }

        public void SaveSettings()
        {
            m_confFile.SetProperty( "Transformer|id", m_transformer );

            m_confFile.SetProperty( "Serial|mode", m_settings.clientMode );

            m_confFile.SetProperty( "Serial|IP|port", m_settings.ipSettings.port );

            m_confFile.SetProperty( "Serial|COM|baud", m_settings.comSettings.baud );

            m_confFile.SetProperty( "Serial|COM|Protocol|dataBits", m_settings.comSettings.protocolSettings.m_dataBits );
            m_confFile.SetProperty( "Serial|COM|Protocol|stopBits", m_settings.comSettings.protocolSettings.m_stopBits );
            m_confFile.SetProperty( "Serial|COM|Protocol|parity", m_settings.comSettings.protocolSettings.m_parity );

            m_confFile.SetProperty( "Serial|COM|Protocol|handshake", m_settings.comSettings.protocolSettings.m_handshake );
        }

        private bool LoadSystem()
        {
            m_confFile = new ConfFile( "Preset", FilePath );
            if ( !File.Exists( FilePath ) ) return false;
            if ( !m_confFile.Load() ) return false;

            LoadSettings();

            return true;
        }

        private bool LoadUser()
        {
            m_confFile = new ConfFile( "Preset", UserFilePath );
            if ( !File.Exists( UserFilePath ) ) return false;
            if ( !m_confFile.Load() ) return false;

            LoadSettings();

            return true;
        }

        public bool Load()
        {
            return LoadUser() || LoadSystem();
        }

        public void Save()
        {
            if ( IsDefault ) return;

#if !DEBUG
            if ( Program.IsInstalled && !IsUserFile )
            {
                var tempSettings = new SerialSettings();
                var tempTransformer = m_transformer;

                GrabSettings( tempSettings );
                LoadUser();

                m_transformer = tempTransformer;

                ApplySettings( tempSettings );
            }
#endif

            SaveSettings();
            m_confFile.Save();
        }

        public Preset SaveAs( string newName )
        {
            var preset = new Preset( newName );
            preset.ApplySettings( m_settings );
            preset.SetTransformer( m_transformer );
            preset.Save();
            return preset;
        }

        public static List<Preset> Scan()
        {
            var presets = new List<Preset>();

            foreach ( var fpath in Directory.Exists( baseDir ) ? Directory.EnumerateFiles( baseDir, "*.xml" ) : Enumerable.Empty<string>() )
            {
                var xmlFile = new XmlDocument();
                xmlFile.XmlResolver = null;
                xmlFile.Load( fpath );

                if ( xmlFile.DocumentElement.Name != "Preset" ) continue;

                string name = Path.GetFileNameWithoutExtension( fpath );

                presets.Add( new Preset( name ) );
            }

            if ( !Directory.Exists( Path.Combine( Program.AppDataDir, baseDir ) ) ) return presets;

            foreach ( var fpath in Directory.EnumerateFiles( Path.Combine( Program.AppDataDir, baseDir ), "*.xml" ) )
            {
                var xmlFile = new XmlDocument();
                xmlFile.XmlResolver = null;
                xmlFile.Load( fpath );

                if ( xmlFile.DocumentElement.Name != "Preset" ) continue;

                string name = Path.GetFileNameWithoutExtension( fpath );

                // Skip if this preset already existed in the system list
                if ( presets.Any( p => p.ToString() == name ) ) continue;

                presets.Add( new Preset( name ) );
            }

            return presets;
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
