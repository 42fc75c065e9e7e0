/*
 * Connects the settings controls to the shared Program.sSerialSettings and runs a polled terminal
 * over one SerialClient. Control events write every field back to the shared settings; presets and
 * the framing reset write into those settings and then refill the controls, with m_refreshing
 * muting the change handlers while that happens. Connect either opens a client to a remote address
 * or, in COM mode, starts a local COMBridge once and connects through it on loopback. A 20 ms
 * timer then pulls new data, passes only the fresh bytes to the selected transformer, and drops
 * the client when it reports DETACHED. A null m_client means disconnected, and the layout and
 * button text follow it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace SerialCompanion.Forms
{
    /// <summary>
    /// The terminal: connection settings and presets on the left, the console on the right. A
    /// timer polls the connected SerialClient and writes what it received through the selected
    /// transformer.
    /// </summary>
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Owns the console's scroll and stick behaviour; key and scroll events are passed to it.
        /// </summary>
        private ConsoleHelper m_consoleHelper;
        /// <summary>
        /// Null whenever no connection is open; ShowConnection, the timer and the key handler all
        /// branch on this.
        /// </summary>
        private SerialClient  m_client;
        /// <summary>
        /// Created on the first COM connect and kept for later connects, together with the port it
        /// listens on.
        /// </summary>
        private COMBridge     m_bridge;
        private int           m_bridgePort;

        /// <summary>
        /// The transformer combo items are added in this list's order, so a combo index maps
        /// straight back to a name here.
        /// </summary>
        private List<string>  m_transformerNames = TransformerRegistry.GetTransformers();
        // Set while the controls are filled from the settings, so that filling them writes nothing back.
        private bool          m_refreshing;

        public MainWindow()
        {
            InitializeComponent();

            m_consoleHelper = new ConsoleHelper( m_console );
            m_scrollBar.Scroll += m_consoleHelper.OnScroll;

            foreach ( var mode in Enum.GetValues( typeof( SerialSettings.ClientMode ) ) ) m_modeComboBox.Items.Add( mode );
            m_portComboBox.Items.AddRange( SerialPort.GetPortNames() );
            foreach ( var baud in SerialCOMSettings.GetPossibleBaudrates() ) m_baudComboBox.Items.Add( baud );
            foreach ( var dataBits in Enum.GetValues( typeof( SerialProtocolSettings.DataSize ) ) ) m_dataBitsComboBox.Items.Add( dataBits );
            // StopBits.None is not a framing that a serial port accepts.
            m_stopBitsComboBox.Items.AddRange( new object[] { StopBits.One, StopBits.OnePointFive, StopBits.Two } );
            foreach ( var parity in Enum.GetValues( typeof( Parity ) ) ) m_parityComboBox.Items.Add( parity );
            foreach ( var handshake in Enum.GetValues( typeof( Handshake ) ) ) m_handshakeComboBox.Items.Add( handshake );
            foreach ( var name in m_transformerNames ) m_transformerComboBox.Items.Add( TransformerRegistry.GetSerialTransformer( name ).GetDisplayName() );

            var savedTransformer = Program.sUserSettings.AppSettings.m_selectedTransformer;
            // A saved name that is no longer registered is ignored, and the current transformer
            // stays selected.
            if ( m_transformerNames.Contains( savedTransformer ) ) Program.sSelectedTransformer = TransformerRegistry.GetSerialTransformer( savedTransformer );

            // Presets are listed first, then the controls take the current settings, and the state
            // shows the disconnected state.
            FillPresets();
            RefreshSettings();
            ShowConnection();

            m_timer.Start();
        }

        /// <summary>
        /// Lists the presets and selects the saved one, without applying it.
        /// </summary>
        private void FillPresets()
        {
            Program.LoadPresets();

            m_refreshing = true;
            m_presetComboBox.Items.Clear();
            foreach ( var preset in Program.presets ) m_presetComboBox.Items.Add( preset );
            // FindIndex gives -1 when no preset matches the saved name, and Math.Max then falls
            // back to the first preset.
            var selected = Program.presets.FindIndex( p => p.ToString() == Program.sUserSettings.AppSettings.m_selectedPreset );
            // This runs under m_refreshing, so OnPresetChanged returns early and the selected
            // preset is not applied here.
            m_presetComboBox.SelectedIndex = Math.Max( selected, 0 );
            m_refreshing = false;
        }

        private void RefreshSettings()
        {
            var settings = Program.sSerialSettings;

            m_refreshing = true;
            m_modeComboBox.SelectedItem      = settings.clientMode;
            m_portComboBox.Text              = settings.comSettings.comPort;
            m_baudComboBox.SelectedItem      = settings.comSettings.baud;
            m_dataBitsComboBox.SelectedItem  = settings.comSettings.protocolSettings.m_dataBits;
            m_stopBitsComboBox.SelectedItem  = settings.comSettings.protocolSettings.m_stopBits;
            m_parityComboBox.SelectedItem    = settings.comSettings.protocolSettings.m_parity;
            m_handshakeComboBox.SelectedItem = settings.comSettings.protocolSettings.m_handshake;
            m_addressTextBox.Text            = settings.ipSettings.ipAddress;
            m_ipPortUpDown.Value             = settings.ipSettings.port;
            m_framingLabel.Text              = settings.comSettings.protocolSettings.ToString();
            m_refreshing = false;

            // Set after the guard is cleared, so a change of index runs OnTransformerChanged,
            // which stores the transformer name in the app settings.
            m_transformerComboBox.SelectedIndex = m_transformerNames.IndexOf( Program.sSelectedTransformer.GetType().Name );
        }

        private void OnSettingChanged( object sender, EventArgs e )
        {
            if ( m_refreshing ) return;

            var settings = Program.sSerialSettings;

            // Every control is read back at each change, not only the one that fired, so the
            // settings object matches the whole panel.
            settings.clientMode                               = ( SerialSettings.ClientMode )m_modeComboBox.SelectedItem;
            settings.comSettings.comPort                      = m_portComboBox.Text;
            settings.comSettings.baud                         = ( int )m_baudComboBox.SelectedItem;
            settings.comSettings.protocolSettings.m_dataBits  = ( SerialProtocolSettings.DataSize )m_dataBitsComboBox.SelectedItem;
            settings.comSettings.protocolSettings.m_stopBits  = ( StopBits )m_stopBitsComboBox.SelectedItem;
            settings.comSettings.protocolSettings.m_parity    = ( Parity )m_parityComboBox.SelectedItem;
            settings.comSettings.protocolSettings.m_handshake = ( Handshake )m_handshakeComboBox.SelectedItem;
            settings.ipSettings.ipAddress                     = m_addressTextBox.Text;
            // The up-down allows 0 to 65535, so the decimal always fits in a ushort.
            settings.ipSettings.port                          = ( ushort )m_ipPortUpDown.Value;

            m_framingLabel.Text = settings.comSettings.protocolSettings.ToString();
        }

        private void OnResetFramingClick( object sender, EventArgs e )
        {
            Program.sSerialSettings.comSettings.protocolSettings.Reset();
            // Refilling the controls shows the reset framing and updates the framing label.
            RefreshSettings();
        }

        private void OnTransformerChanged( object sender, EventArgs e )
        {
            var name = m_transformerNames[ m_transformerComboBox.SelectedIndex ];

            Program.sSelectedTransformer                            = TransformerRegistry.GetSerialTransformer( name );
            Program.sUserSettings.AppSettings.m_selectedTransformer = name;
        }

        private void OnPresetChanged( object sender, EventArgs e )
        {
            if ( m_refreshing ) return;

            var preset = ( Preset )m_presetComboBox.SelectedItem;

            // The preset is copied into the shared settings, and RefreshSettings below then shows
            // the result in the controls.
            preset.GrabSettings( Program.sSerialSettings );
            Program.sSelectedTransformer                       = preset.GetTransformer();
            Program.sUserSettings.AppSettings.m_selectedPreset = preset.ToString();

            RefreshSettings();
        }

        private void OnSavePresetClick( object sender, EventArgs e )
        {
            // Overwrites the selected preset with the current settings and transformer.
            var preset = ( Preset )m_presetComboBox.SelectedItem;

            preset.ApplySettings( Program.sSerialSettings );
            preset.SetTransformer( Program.sSelectedTransformer );
            preset.Save();
        }

        private void OnSaveAsPresetClick( object sender, EventArgs e )
        {
            var name = m_presetNameTextBox.Text;
            // An empty name saves nothing.
            if ( name == "" ) return;

            var preset = ( Preset )m_presetComboBox.SelectedItem;

            preset.ApplySettings( Program.sSerialSettings );
            preset.SetTransformer( Program.sSelectedTransformer );
            // The new preset's name becomes the selected one, so FillPresets selects it. The
            // settings already match it, so it does not need to be applied.
            Program.sUserSettings.AppSettings.m_selectedPreset = preset.SaveAs( name ).ToString();

            FillPresets();
        }

        private void OnConnectClick( object sender, EventArgs e )
        {
            // The same button toggles, and a live client means this click disconnects.
            if ( m_client != null )
            {
                Disconnect();
                return;
            }

            var settings = Program.sSerialSettings;

            if ( settings.clientMode == SerialSettings.ClientMode.COM )
            {
                if ( m_bridge == null )
                {
                    m_bridge     = new COMBridge();
                    m_bridgePort = m_bridge.Start();
                    // A background thread, so a running bridge does not keep the process alive
                    // after the window closes.
                    new Thread( m_bridge.Run ) { IsBackground = true }.Start();
                }

                // The client reaches the serial port through the bridge on the loopback port that
                // Start returned. It configures and attaches only if the connection came up.
                m_client = new SerialClient( new IPEndPoint( IPAddress.Loopback, m_bridgePort ) );
                if ( m_client.Available )
                {
                    m_client.Configure( settings );
                    m_client.AttachCOM();
                }
            }
            else
            {
                m_client = new SerialClient( settings.ipSettings.ipAddress, settings.ipSettings.port );
            }

            // A failed connection leaves m_client null, so the window stays in its Connect state.
            if ( !m_client.Available ) m_client = null;

            ShowConnection();
        }

        private void Disconnect()
        {
            // The mode can be read from the settings here because the settings panel is disabled
            // while connected, so clientMode cannot change between connect and disconnect.
            if ( Program.sSerialSettings.clientMode == SerialSettings.ClientMode.COM ) m_client.DetachCOM();
            m_client.Stop();
            m_client = null;

            ShowConnection();
        }

        private void ShowConnection()
        {
            m_settingsPanel.Enabled = m_client == null;
            m_connectButton.Text    = m_client == null ? "Connect" : "Disconnect";
            m_stateLabel.Text       = m_client == null ? SerialClient.AttachmentState.DETACHED.ToString() : m_client.GetAttachmentState().ToString();
        }

        private void OnTimerTick( object sender, EventArgs e )
        {
            if ( m_client == null ) return;

            // Update appends what arrived at the stream's end; the transformer reads from where the
            // last tick stopped.
            var reader   = m_client.GetReader();
            // Example: the position is 100 and Update appends 12 bytes, leaving it at 112. It is
            // rewound to 100 so that the transformer reads exactly those 12 new bytes.
            var readFrom = reader.BaseStream.Position;

            m_client.Update();

            if ( reader.BaseStream.Position != readFrom )
            {
                reader.BaseStream.Position = readFrom;
                Program.sSelectedTransformer.Transform( reader, m_consoleHelper );

                // The scroll range is the pixel distance from the first character to the last. It
                // is clamped at 0 for an empty or one-line console.
                m_scrollBar.Maximum = Math.Max( 0, m_console.GetPositionFromCharIndex( m_console.TextLength ).Y - m_console.GetPositionFromCharIndex( 0 ).Y );
            }

            // Once the client reports DETACHED, it is stopped and dropped, so the next tick and
            // ShowConnection treat the window as disconnected.
            if ( m_client.GetAttachmentState() == SerialClient.AttachmentState.DETACHED )
            {
                m_client.Stop();
                m_client = null;
            }

            ShowConnection();
        }

        private void OnStickChanged( object sender, EventArgs e )
        {
            m_consoleHelper.CanStick = m_stickCheckBox.Checked;
        }

        private void OnConsoleKeyPress( object sender, KeyPressEventArgs e )
        {
            if ( m_client != null ) m_client.OnKeyPress( e );
            // Marked handled in both cases, so typed keys never edit the console text; they reach
            // the client only while connected.
            e.Handled = true;
        }

        private void OnConsoleKeyDown( object sender, KeyEventArgs e )
        {
            // Keys pressed in the console go to the helper, while typed characters go to the
            // client through OnConsoleKeyPress.
            m_consoleHelper.OnKey( e );
        }
    }
}
