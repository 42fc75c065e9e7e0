/*
 * Integration tests that drive the main window and the serial client through their real controls
 * and the static settings on Program. xUnit makes a new instance for each test, so the
 * constructor's reset clears what an earlier test left in that shared state. One test uses a
 * loopback TcpListener as the remote peer to check receiving, sending and disconnecting. Another
 * saves a preset, selects it in the window and checks settings, controls and the saved copy. The
 * last connects to a closed port to check the failure path.
 */
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SerialCompanion.Forms;
using Xunit;

namespace SerialCompanion.Tests
{
    public class WindowTests
    {
        public WindowTests()
        {
            TestEnvironment.Reset();
        }

        /// <summary>
        /// Invokes the protected OnKeyPress through reflection, one event per character, so the
        /// control's own key handling runs without a real keyboard; "\r" stands for Enter.
        /// </summary>
        static void Type( Control control, string keys )
        {
            var onKeyPress = typeof( Control ).GetMethod( "OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance );
            foreach ( var key in keys ) onKeyPress.Invoke( control, new object[] { new KeyPressEventArgs( key ) } );
        }

        [Fact]
        public void WindowShowsWhatArrivesAndSendsTypedLinesInIPMode()
        {
            // Port 0 lets the system pick a free port, and the bound port is then read back from
            // LocalEndpoint into the IP settings.
            var listener = new TcpListener( IPAddress.Loopback, 0 );
            listener.Start();
            Program.sSerialSettings.clientMode           = SerialSettings.ClientMode.IP;
            Program.sSerialSettings.ipSettings.ipAddress = "127.0.0.1";
            Program.sSerialSettings.ipSettings.port      = ( ushort )( ( IPEndPoint )listener.LocalEndpoint ).Port;

            using ( var window = new MainWindow() )
            {
                window.Show();
                var connect = TestEnvironment.Find<Button>( window, "m_connectButton" );
                var console = TestEnvironment.Find<RichTextBox>( window, "m_console" );

                connect.PerformClick();
                // Blocks until the window's connect attempt reaches the listener, so the
                // connection must already be under way when the click returns.
                var peer = listener.AcceptTcpClient();
                Assert.Equal( "ATTACHED", TestEnvironment.Find<Label>( window, "m_stateLabel" ).Text );
                Assert.False( TestEnvironment.Find<Panel>( window, "m_settingsPanel" ).Enabled );

                peer.GetStream().Write( Encoding.ASCII.GetBytes( "hello\r\n" ), 0, 7 );
                // Incoming text shows up only after the window's handlers have run, so the test
                // waits for it instead of checking the console at once.
                Assert.True( TestEnvironment.PumpUntil( () => console.Text.Contains( "hello" ) ) );

                // A line goes out on Enter; the keys are not typed into the console.
                Type( console, "hi" );
                // Expecting false after the 300 ms limit shows that nothing went out before Enter.
                Assert.False( TestEnvironment.PumpUntil( () => peer.Available > 0, 300 ) );
                Type( console, "\r" );
                // Three bytes are expected: typing "h", "i", "\r" sends "hi" followed by a line
                // feed, not a carriage return.
                Assert.True( TestEnvironment.PumpUntil( () => peer.Available == 3 ) );
                var line = new byte[ 3 ];
                peer.GetStream().Read( line, 0, 3 );
                Assert.Equal( "hi\n", Encoding.ASCII.GetString( line ) );
                Assert.DoesNotContain( "hi", console.Text );

                // A second click on the same button disconnects and unlocks the settings panel
                // again.
                connect.PerformClick();
                Assert.Equal( "Connect", connect.Text );
                Assert.True( TestEnvironment.Find<Panel>( window, "m_settingsPanel" ).Enabled );

                // A connection that the peer resets ends detached when the next line goes out.
                connect.PerformClick();
                peer = listener.AcceptTcpClient();
                // Lingering on with a zero timeout makes Close send a reset instead of a normal
                // shutdown, so the window's next write fails.
                peer.Client.LingerState = new LingerOption( true, 0 );
                peer.Close();
                Type( console, "\r" );
                Assert.True( TestEnvironment.PumpUntil( () => connect.Text == "Connect" ) );
            }
            listener.Stop();
        }

        [Fact]
        public void ChosenPresetAppliesItsSettingsAndSaveAsKeepsThem()
        {
            // Every field set here differs from the default, so each assertion after selection
            // shows the value came from the preset.
            var benchSettings = new SerialSettings { clientMode = SerialSettings.ClientMode.IP };
            benchSettings.ipSettings.port                       = 6000;
            benchSettings.comSettings.baud                      = 115200;
            benchSettings.comSettings.protocolSettings.m_parity = Parity.Even;
            var bench = new Preset( "Bench" );
            bench.ApplySettings( benchSettings );
            bench.SetTransformer( "BasicHexTransformer" );
            bench.Save();

            using ( var window = new MainWindow() )
            {
                window.Show();
                var presets = TestEnvironment.Find<ComboBox>( window, "m_presetComboBox" );
                Assert.Equal( "* Default", presets.Text );

                presets.SelectedIndex = presets.FindStringExact( "Bench" );
                var settings = Program.sSerialSettings;
                Assert.Equal( SerialSettings.ClientMode.IP, settings.clientMode );
                Assert.Equal( 6000, settings.ipSettings.port );
                Assert.Equal( 115200, settings.comSettings.baud );
                Assert.IsType<BasicHexTransformer>( Program.sSelectedTransformer );
                Assert.Equal( "Bench", Program.sUserSettings.AppSettings.m_selectedPreset );
                Assert.Equal( "BasicHexTransformer", Program.sUserSettings.AppSettings.m_selectedTransformer );
                Assert.Equal( 115200, TestEnvironment.Find<ComboBox>( window, "m_baudComboBox" ).SelectedItem );
                Assert.Equal( "Hex", TestEnvironment.Find<ComboBox>( window, "m_transformerComboBox" ).Text );
                // Label reads data bits/stop bits, parity and handshake, so even parity shows as
                // "p:even".
                Assert.Equal( "8/1 p:even hs:none", TestEnvironment.Find<Label>( window, "m_framingLabel" ).Text );

                // Resetting framing changes parity back to None but keeps the baud rate, as the
                // saved copy checked below shows.
                TestEnvironment.Find<Button>( window, "m_resetFramingButton" ).PerformClick();
                Assert.Equal( Parity.None, settings.comSettings.protocolSettings.m_parity );
                Assert.Equal( "8/1 p:none hs:none", TestEnvironment.Find<Label>( window, "m_framingLabel" ).Text );

                var saveAs = TestEnvironment.Find<Button>( window, "m_saveAsPresetButton" );
                saveAs.PerformClick();
                // Before a name is entered, Save As leaves the list at two entries, so no preset
                // is added.
                Assert.Equal( 2, presets.Items.Count );

                TestEnvironment.Find<TextBox>( window, "m_presetNameTextBox" ).Text = "Copy";
                saveAs.PerformClick();
                Assert.Equal( "Copy", presets.Text );
            }

            // Loading the preset again by name reads what Save As stored, so this checks the saved
            // values rather than the window's state.
            var copy = new Preset( "Copy" );
            var copied = new SerialSettings();
            copy.GrabSettings( copied );
            Assert.Equal( 115200, copied.comSettings.baud );
            Assert.Equal( Parity.None, copied.comSettings.protocolSettings.m_parity );
            Assert.IsType<BasicHexTransformer>( copy.GetTransformer() );
        }

        [Fact]
        public void RefusedConnectionIsReportedAndLeavesTheClientUnavailable()
        {
            var listener = new TcpListener( IPAddress.Loopback, 0 );
            listener.Start();
            var port = ( ( IPEndPoint )listener.LocalEndpoint ).Port;
            // Stopping the listener frees the port, so the connection attempt to it is refused.
            listener.Stop();
            Program.sSerialSettings.clientMode = SerialSettings.ClientMode.IP;

            int messages = 0;
            SerialClient client;
            // Each form opened during construction is counted and closed, so the error message
            // does not block the test; exactly one must appear.
            using ( TestEnvironment.OnOpenForms( form => { messages++; form.Close(); } ) )
            {
                client = new SerialClient( "127.0.0.1", port );
            }

            Assert.Equal( 1, messages );
            Assert.False( client.Available );
            Assert.Equal( SerialClient.AttachmentState.DETACHED, client.GetAttachmentState() );

            // Without a connection nothing is read or sent, in either mode.
            client.OnKeyPress( new KeyPressEventArgs( '\r' ) );
            client.Update();
            Program.sSerialSettings.clientMode = SerialSettings.ClientMode.COM;
            client.Update();
        }
    }
}
