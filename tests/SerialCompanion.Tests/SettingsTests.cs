/*
 * Checks how settings are stored and read back. ConfFile turns "|" key paths into nested XML
 * elements and writes only after a value changes. UserSettings survive a save and reload, presets
 * are found in the application-data folder, SerialCOMSettings round-trip through binary form, and
 * TransformerRegistry keeps the first registration of a name. Each test runs in a fresh temporary
 * folder set by Reset.
 */
using System.IO;
using System.IO.Ports;
using Xunit;

namespace SerialCompanion.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            TestEnvironment.Reset();
        }

        [Fact]
        public void ConfFileResolvesKeyPathsAndKeepsValuesOfMissingKeys()
        {
            var path = Path.GetFullPath( "conf.xml" );
            var conf = new ConfFile( "Root", path );
            conf.SetProperty( "Serial|COM|baud", 9600 );
            conf.SetProperty( "Serial|COM|Protocol|parity", "even" );
            conf.Save();

            // The last segment of a key path becomes an attribute and the segments before it
            // become nested elements, so baud lands on COM.
            Assert.Contains( "<COM baud=\"9600\">", File.ReadAllText( path ) );

            // A second ConfFile on the same path loads what the first one saved.
            var read = new ConfFile( "Root", path );
            int baud = 0;
            Assert.True( read.GetProperty( "Serial|COM|baud", ref baud ) );
            Assert.Equal( 9600, baud );

            // Enum names match whatever their case.
            Parity parity = Parity.None;
            Assert.True( read.GetProperty( "Serial|COM|Protocol|parity", ref parity ) );
            Assert.Equal( Parity.Even, parity );

            int missing = 5;
            // A missing attribute and a missing element both return false and leave the ref value
            // at 5.
            Assert.False( read.GetProperty( "Serial|COM|speed", ref missing ) );
            Assert.False( read.GetProperty( "Serial|IP|port", ref missing ) );
            Assert.Equal( 5, missing );

            StopBits stopBits = StopBits.Two;
            // The value is set but not saved, so it is read from memory. "seven" names no StopBits
            // member, so the read fails and Two is kept.
            read.SetProperty( "Serial|COM|Protocol|stopBits", "seven" );
            Assert.False( read.GetProperty( "Serial|COM|Protocol|stopBits", ref stopBits ) );
            Assert.Equal( StopBits.Two, stopBits );
        }

        [Fact]
        public void ConfFileSavesOnlyWhenAValueChanged()
        {
            var path = Path.GetFullPath( "conf.xml" );
            var conf = new ConfFile( "Root", path );
            conf.SetProperty( "A|b", "1" );
            conf.Save();
            // Deleting the file shows whether a later Save writes anything.
            File.Delete( path );

            conf.SetProperty( "A|b", "1" );
            conf.Save();
            // Setting the same value again counts as no change, so Save writes no file.
            Assert.False( File.Exists( path ) );

            conf.SetProperty( "A|b", "2" );
            conf.Save();
            Assert.True( File.Exists( path ) );

            // A bare file name is saved in the working folder.
            new ConfFile( "Root", "bare.xml" ).Save();
            Assert.True( File.Exists( "bare.xml" ) );
        }

        [Fact]
        public void UserSettingsSurviveARestart()
        {
            var settings = Program.sUserSettings;
            settings.SerialSettings.clientMode                             = SerialSettings.ClientMode.IP;
            settings.SerialSettings.ipSettings.ipAddress                   = "127.0.0.2";
            settings.SerialSettings.ipSettings.port                        = 6001;
            settings.SerialSettings.comSettings.comPort                    = "/dev/ttyS1";
            settings.SerialSettings.comSettings.baud                       = 115200;
            settings.SerialSettings.comSettings.protocolSettings.m_dataBits  = SerialProtocolSettings.DataSize.Seven;
            settings.SerialSettings.comSettings.protocolSettings.m_stopBits  = StopBits.Two;
            settings.SerialSettings.comSettings.protocolSettings.m_parity    = Parity.Odd;
            settings.SerialSettings.comSettings.protocolSettings.m_handshake = Handshake.XOnXOff;
            settings.AppSettings.m_selectedPreset      = "Bench";
            settings.AppSettings.m_selectedTransformer = "BasicHexTransformer";
            settings.Notifications.m_eulaNotice        = true;
            settings.Save();

            // A new UserSettings reloads the file that settings.Save wrote.
            var read = new UserSettings();
            Assert.Equal( SerialSettings.ClientMode.IP, read.SerialSettings.clientMode );
            Assert.Equal( "127.0.0.2", read.SerialSettings.ipSettings.ipAddress );
            Assert.Equal( 6001, read.SerialSettings.ipSettings.port );
            Assert.Equal( "/dev/ttyS1", read.SerialSettings.comSettings.comPort );
            Assert.Equal( 115200, read.SerialSettings.comSettings.baud );
            // ToString gives "data bits/stop bits", then the parity and handshake in lower case.
            Assert.Equal( "7/2 p:odd hs:xonxoff", read.SerialSettings.comSettings.protocolSettings.ToString() );
            Assert.Equal( "Bench", read.AppSettings.m_selectedPreset );
            Assert.Equal( "BasicHexTransformer", read.AppSettings.m_selectedTransformer );
            Assert.True( read.Notifications.m_eulaNotice );
            Assert.False( read.Notifications.m_earlyAccessNotice );

            read.SerialSettings.comSettings.protocolSettings.Reset();
            // Reset returns the protocol to 8 data bits, 1 stop bit, no parity and no handshake.
            Assert.Equal( "8/1 p:none hs:none", read.SerialSettings.comSettings.protocolSettings.ToString() );
        }

        [Fact]
        public void ScanListsTheUsersPresetsWhenTheWorkingFolderHasNone()
        {
            var labSettings = new SerialSettings();
            labSettings.comSettings.baud = 57600;
            var lab = new Preset( "Lab" );
            lab.ApplySettings( labSettings );
            lab.Save();
            Directory.CreateDirectory( Program.AppDataDir );
            // The preset is saved under Presets in the working folder, then the folder is moved
            // into AppDataDir. Scan therefore finds it only in the user's folder.
            Directory.Move( "Presets", Path.Combine( Program.AppDataDir, "Presets" ) );

            var found = Assert.Single( Preset.Scan() );
            Assert.Equal( "Lab", found.ToString() );
            Assert.True( found.IsUserFile );
            var read = new SerialSettings();
            // GrabSettings copies the preset's values into the given settings, so the 57600 baud
            // survives the save and reload.
            found.GrabSettings( read );
            Assert.Equal( 57600, read.comSettings.baud );
        }

        [Fact]
        public void COMSettingsReadBackWhatTheyWrite()
        {
            var settings = new SerialCOMSettings { comPort = "/dev/ttyUSB0", baud = 2400 };
            settings.protocolSettings.m_parity    = Parity.Mark;
            settings.protocolSettings.m_handshake = Handshake.RequestToSend;

            var ms = new MemoryStream();
            settings.Serialize( new BinaryWriter( ms ) );
            ms.Position = 0;

            var read = new SerialCOMSettings();
            read.Deserialize( new BinaryReader( ms ) );
            Assert.Equal( "/dev/ttyUSB0", read.comPort );
            Assert.Equal( 2400, read.baud );
            Assert.Equal( settings.protocolSettings.ToString(), read.protocolSettings.ToString() );
            // Position equal to Length means Deserialize read exactly the bytes Serialize wrote.
            Assert.Equal( ms.Length, ms.Position );
        }

        [Fact]
        public void TransformerRegistryKeepsTheFirstRegistration()
        {
            var first = TransformerRegistry.GetSerialTransformer( "BasicHexTransformer" );
            // Adding a second BasicHexTransformer returns the instance already registered, not the
            // new one.
            Assert.Same( first, TransformerRegistry.AddSerialTransformer( new BasicHexTransformer() ) );
            Assert.Same( first, TransformerRegistry.GetSerialTransformer( "BasicHexTransformer" ) );

            Assert.IsType<BasicTextTransformer>( TransformerRegistry.GetSerialTransformer( "" ) );
            Assert.Null( TransformerRegistry.GetSerialTransformer( "NoSuchTransformer" ) );
            // Reset runs before every test and registers both transformers each time, yet each
            // name appears once, in the order text then hex.
            Assert.Equal( new[] { "BasicTextTransformer", "BasicHexTransformer" }, TransformerRegistry.GetTransformers() );
        }
    }
}
