namespace SerialCompanion.Forms
{
    partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_settingsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_presetLabel = new System.Windows.Forms.Label();
            this.m_presetComboBox = new System.Windows.Forms.ComboBox();
            this.m_savePresetButton = new System.Windows.Forms.Button();
            this.m_presetNameTextBox = new System.Windows.Forms.TextBox();
            this.m_saveAsPresetButton = new System.Windows.Forms.Button();
            this.m_modeLabel = new System.Windows.Forms.Label();
            this.m_modeComboBox = new System.Windows.Forms.ComboBox();
            this.m_portLabel = new System.Windows.Forms.Label();
            this.m_portComboBox = new System.Windows.Forms.ComboBox();
            this.m_baudLabel = new System.Windows.Forms.Label();
            this.m_baudComboBox = new System.Windows.Forms.ComboBox();
            this.m_dataBitsLabel = new System.Windows.Forms.Label();
            this.m_dataBitsComboBox = new System.Windows.Forms.ComboBox();
            this.m_stopBitsLabel = new System.Windows.Forms.Label();
            this.m_stopBitsComboBox = new System.Windows.Forms.ComboBox();
            this.m_parityLabel = new System.Windows.Forms.Label();
            this.m_parityComboBox = new System.Windows.Forms.ComboBox();
            this.m_handshakeLabel = new System.Windows.Forms.Label();
            this.m_handshakeComboBox = new System.Windows.Forms.ComboBox();
            this.m_framingLabel = new System.Windows.Forms.Label();
            this.m_resetFramingButton = new System.Windows.Forms.Button();
            this.m_addressLabel = new System.Windows.Forms.Label();
            this.m_addressTextBox = new System.Windows.Forms.TextBox();
            this.m_ipPortLabel = new System.Windows.Forms.Label();
            this.m_ipPortUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_bottomPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_connectButton = new System.Windows.Forms.Button();
            this.m_stateLabel = new System.Windows.Forms.Label();
            this.m_transformerComboBox = new System.Windows.Forms.ComboBox();
            this.m_stickCheckBox = new System.Windows.Forms.CheckBox();
            this.m_console = new System.Windows.Forms.RichTextBox();
            this.m_scrollBar = new System.Windows.Forms.VScrollBar();
            this.m_timer = new System.Windows.Forms.Timer( this.components );
            this.m_settingsPanel.SuspendLayout();
            this.m_bottomPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // m_settingsPanel
            //
            this.m_settingsPanel.AutoScroll = true;
            this.m_settingsPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_settingsPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_settingsPanel.WrapContents = false;
            this.m_settingsPanel.Name = "m_settingsPanel";
            this.m_settingsPanel.Size = new System.Drawing.Size( 190, 648 );
            this.m_settingsPanel.Controls.Add( this.m_presetLabel );
            this.m_settingsPanel.Controls.Add( this.m_presetComboBox );
            this.m_settingsPanel.Controls.Add( this.m_savePresetButton );
            this.m_settingsPanel.Controls.Add( this.m_presetNameTextBox );
            this.m_settingsPanel.Controls.Add( this.m_saveAsPresetButton );
            this.m_settingsPanel.Controls.Add( this.m_modeLabel );
            this.m_settingsPanel.Controls.Add( this.m_modeComboBox );
            this.m_settingsPanel.Controls.Add( this.m_portLabel );
            this.m_settingsPanel.Controls.Add( this.m_portComboBox );
            this.m_settingsPanel.Controls.Add( this.m_baudLabel );
            this.m_settingsPanel.Controls.Add( this.m_baudComboBox );
            this.m_settingsPanel.Controls.Add( this.m_dataBitsLabel );
            this.m_settingsPanel.Controls.Add( this.m_dataBitsComboBox );
            this.m_settingsPanel.Controls.Add( this.m_stopBitsLabel );
            this.m_settingsPanel.Controls.Add( this.m_stopBitsComboBox );
            this.m_settingsPanel.Controls.Add( this.m_parityLabel );
            this.m_settingsPanel.Controls.Add( this.m_parityComboBox );
            this.m_settingsPanel.Controls.Add( this.m_handshakeLabel );
            this.m_settingsPanel.Controls.Add( this.m_handshakeComboBox );
            this.m_settingsPanel.Controls.Add( this.m_framingLabel );
            this.m_settingsPanel.Controls.Add( this.m_resetFramingButton );
            this.m_settingsPanel.Controls.Add( this.m_addressLabel );
            this.m_settingsPanel.Controls.Add( this.m_addressTextBox );
            this.m_settingsPanel.Controls.Add( this.m_ipPortLabel );
            this.m_settingsPanel.Controls.Add( this.m_ipPortUpDown );
            //
            // m_presetLabel
            //
            this.m_presetLabel.Name = "m_presetLabel";
            this.m_presetLabel.AutoSize = true;
            this.m_presetLabel.Text = "Preset";
            this.m_presetLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_presetLabel.TabIndex = 0;
            //
            // m_presetComboBox
            //
            this.m_presetComboBox.Name = "m_presetComboBox";
            this.m_presetComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_presetComboBox.SelectedIndexChanged += new System.EventHandler( this.OnPresetChanged );
            this.m_presetComboBox.TabIndex = 1;
            //
            // m_savePresetButton
            //
            this.m_savePresetButton.Name = "m_savePresetButton";
            this.m_savePresetButton.Size = new System.Drawing.Size( 100, 25 );
            this.m_savePresetButton.Text = "Save";
            this.m_savePresetButton.Click += new System.EventHandler( this.OnSavePresetClick );
            this.m_savePresetButton.TabIndex = 2;
            //
            // m_presetNameTextBox
            //
            this.m_presetNameTextBox.Name = "m_presetNameTextBox";
            this.m_presetNameTextBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_presetNameTextBox.TabIndex = 3;
            //
            // m_saveAsPresetButton
            //
            this.m_saveAsPresetButton.Name = "m_saveAsPresetButton";
            this.m_saveAsPresetButton.Size = new System.Drawing.Size( 100, 25 );
            this.m_saveAsPresetButton.Text = "Save as";
            this.m_saveAsPresetButton.Click += new System.EventHandler( this.OnSaveAsPresetClick );
            this.m_saveAsPresetButton.TabIndex = 4;
            //
            // m_modeLabel
            //
            this.m_modeLabel.Name = "m_modeLabel";
            this.m_modeLabel.AutoSize = true;
            this.m_modeLabel.Text = "Mode";
            this.m_modeLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_modeLabel.TabIndex = 5;
            //
            // m_modeComboBox
            //
            this.m_modeComboBox.Name = "m_modeComboBox";
            this.m_modeComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_modeComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_modeComboBox.TabIndex = 6;
            //
            // m_portLabel
            //
            this.m_portLabel.Name = "m_portLabel";
            this.m_portLabel.AutoSize = true;
            this.m_portLabel.Text = "COM port";
            this.m_portLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_portLabel.TabIndex = 7;
            //
            // m_portComboBox
            //
            this.m_portComboBox.Name = "m_portComboBox";
            this.m_portComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_portComboBox.TextChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_portComboBox.TabIndex = 8;
            //
            // m_baudLabel
            //
            this.m_baudLabel.Name = "m_baudLabel";
            this.m_baudLabel.AutoSize = true;
            this.m_baudLabel.Text = "Baud";
            this.m_baudLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_baudLabel.TabIndex = 9;
            //
            // m_baudComboBox
            //
            this.m_baudComboBox.Name = "m_baudComboBox";
            this.m_baudComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_baudComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_baudComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_baudComboBox.TabIndex = 10;
            //
            // m_dataBitsLabel
            //
            this.m_dataBitsLabel.Name = "m_dataBitsLabel";
            this.m_dataBitsLabel.AutoSize = true;
            this.m_dataBitsLabel.Text = "Data bits";
            this.m_dataBitsLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_dataBitsLabel.TabIndex = 11;
            //
            // m_dataBitsComboBox
            //
            this.m_dataBitsComboBox.Name = "m_dataBitsComboBox";
            this.m_dataBitsComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_dataBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_dataBitsComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_dataBitsComboBox.TabIndex = 12;
            //
            // m_stopBitsLabel
            //
            this.m_stopBitsLabel.Name = "m_stopBitsLabel";
            this.m_stopBitsLabel.AutoSize = true;
            this.m_stopBitsLabel.Text = "Stop bits";
            this.m_stopBitsLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_stopBitsLabel.TabIndex = 13;
            //
            // m_stopBitsComboBox
            //
            this.m_stopBitsComboBox.Name = "m_stopBitsComboBox";
            this.m_stopBitsComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_stopBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_stopBitsComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_stopBitsComboBox.TabIndex = 14;
            //
            // m_parityLabel
            //
            this.m_parityLabel.Name = "m_parityLabel";
            this.m_parityLabel.AutoSize = true;
            this.m_parityLabel.Text = "Parity";
            this.m_parityLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_parityLabel.TabIndex = 15;
            //
            // m_parityComboBox
            //
            this.m_parityComboBox.Name = "m_parityComboBox";
            this.m_parityComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_parityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_parityComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_parityComboBox.TabIndex = 16;
            //
            // m_handshakeLabel
            //
            this.m_handshakeLabel.Name = "m_handshakeLabel";
            this.m_handshakeLabel.AutoSize = true;
            this.m_handshakeLabel.Text = "Handshake";
            this.m_handshakeLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_handshakeLabel.TabIndex = 17;
            //
            // m_handshakeComboBox
            //
            this.m_handshakeComboBox.Name = "m_handshakeComboBox";
            this.m_handshakeComboBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_handshakeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_handshakeComboBox.SelectedIndexChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_handshakeComboBox.TabIndex = 18;
            //
            // m_framingLabel
            //
            this.m_framingLabel.Name = "m_framingLabel";
            this.m_framingLabel.AutoSize = true;
            this.m_framingLabel.TabIndex = 19;
            //
            // m_resetFramingButton
            //
            this.m_resetFramingButton.Name = "m_resetFramingButton";
            this.m_resetFramingButton.Size = new System.Drawing.Size( 100, 25 );
            this.m_resetFramingButton.Text = "Reset framing";
            this.m_resetFramingButton.Click += new System.EventHandler( this.OnResetFramingClick );
            this.m_resetFramingButton.TabIndex = 20;
            //
            // m_addressLabel
            //
            this.m_addressLabel.Name = "m_addressLabel";
            this.m_addressLabel.AutoSize = true;
            this.m_addressLabel.Text = "IP address";
            this.m_addressLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_addressLabel.TabIndex = 21;
            //
            // m_addressTextBox
            //
            this.m_addressTextBox.Name = "m_addressTextBox";
            this.m_addressTextBox.Size = new System.Drawing.Size( 160, 23 );
            this.m_addressTextBox.TextChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_addressTextBox.TabIndex = 22;
            //
            // m_ipPortLabel
            //
            this.m_ipPortLabel.Name = "m_ipPortLabel";
            this.m_ipPortLabel.AutoSize = true;
            this.m_ipPortLabel.Text = "IP port";
            this.m_ipPortLabel.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 0 );
            this.m_ipPortLabel.TabIndex = 23;
            //
            // m_ipPortUpDown
            //
            this.m_ipPortUpDown.Name = "m_ipPortUpDown";
            this.m_ipPortUpDown.Size = new System.Drawing.Size( 160, 23 );
            this.m_ipPortUpDown.Maximum = new decimal( new int[] { 65535, 0, 0, 0 } );
            this.m_ipPortUpDown.ValueChanged += new System.EventHandler( this.OnSettingChanged );
            this.m_ipPortUpDown.TabIndex = 24;
            //
            // m_bottomPanel
            //
            this.m_bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_bottomPanel.Name = "m_bottomPanel";
            this.m_bottomPanel.Size = new System.Drawing.Size( 800, 32 );
            this.m_bottomPanel.Controls.Add( this.m_connectButton );
            this.m_bottomPanel.Controls.Add( this.m_stateLabel );
            this.m_bottomPanel.Controls.Add( this.m_transformerComboBox );
            this.m_bottomPanel.Controls.Add( this.m_stickCheckBox );
            //
            // m_connectButton
            //
            this.m_connectButton.Name = "m_connectButton";
            this.m_connectButton.Size = new System.Drawing.Size( 100, 25 );
            this.m_connectButton.Text = "Connect";
            this.m_connectButton.Click += new System.EventHandler( this.OnConnectClick );
            this.m_connectButton.TabIndex = 0;
            //
            // m_stateLabel
            //
            this.m_stateLabel.Name = "m_stateLabel";
            this.m_stateLabel.AutoSize = true;
            this.m_stateLabel.Margin = new System.Windows.Forms.Padding( 3, 8, 3, 3 );
            this.m_stateLabel.TabIndex = 1;
            //
            // m_transformerComboBox
            //
            this.m_transformerComboBox.Name = "m_transformerComboBox";
            this.m_transformerComboBox.Size = new System.Drawing.Size( 100, 23 );
            this.m_transformerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_transformerComboBox.SelectedIndexChanged += new System.EventHandler( this.OnTransformerChanged );
            this.m_transformerComboBox.TabIndex = 2;
            //
            // m_stickCheckBox
            //
            this.m_stickCheckBox.Name = "m_stickCheckBox";
            this.m_stickCheckBox.Text = "Stick to the bottom";
            this.m_stickCheckBox.AutoSize = true;
            this.m_stickCheckBox.CheckedChanged += new System.EventHandler( this.OnStickChanged );
            this.m_stickCheckBox.TabIndex = 3;
            //
            // m_console
            //
            this.m_console.BackColor = System.Drawing.Color.Black;
            this.m_console.ForeColor = System.Drawing.Color.LightGray;
            this.m_console.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_console.Font = new System.Drawing.Font( System.Drawing.FontFamily.GenericMonospace, 9F );
            this.m_console.Name = "m_console";
            this.m_console.ReadOnly = true;
            this.m_console.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.m_console.TabIndex = 0;
            this.m_console.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnConsoleKeyDown );
            this.m_console.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.OnConsoleKeyPress );
            //
            // m_scrollBar
            //
            this.m_scrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_scrollBar.Name = "m_scrollBar";
            this.m_scrollBar.Maximum = 0;
            //
            // m_timer
            //
            this.m_timer.Interval = 20;
            this.m_timer.Tick += new System.EventHandler( this.OnTimerTick );
            //
            // MainWindow
            //
            this.ClientSize = new System.Drawing.Size( 800, 680 );
            this.Controls.Add( this.m_console );
            this.Controls.Add( this.m_scrollBar );
            this.Controls.Add( this.m_settingsPanel );
            this.Controls.Add( this.m_bottomPanel );
            this.Name = "MainWindow";
            this.Text = "Serial terminal";
            this.m_settingsPanel.ResumeLayout( false );
            this.m_settingsPanel.PerformLayout();
            this.m_bottomPanel.ResumeLayout( false );
            this.m_bottomPanel.PerformLayout();
            this.ResumeLayout( false );
        }

        private System.Windows.Forms.FlowLayoutPanel m_settingsPanel;
        private System.Windows.Forms.Label m_presetLabel;
        private System.Windows.Forms.ComboBox m_presetComboBox;
        private System.Windows.Forms.Button m_savePresetButton;
        private System.Windows.Forms.TextBox m_presetNameTextBox;
        private System.Windows.Forms.Button m_saveAsPresetButton;
        private System.Windows.Forms.Label m_modeLabel;
        private System.Windows.Forms.ComboBox m_modeComboBox;
        private System.Windows.Forms.Label m_portLabel;
        private System.Windows.Forms.ComboBox m_portComboBox;
        private System.Windows.Forms.Label m_baudLabel;
        private System.Windows.Forms.ComboBox m_baudComboBox;
        private System.Windows.Forms.Label m_dataBitsLabel;
        private System.Windows.Forms.ComboBox m_dataBitsComboBox;
        private System.Windows.Forms.Label m_stopBitsLabel;
        private System.Windows.Forms.ComboBox m_stopBitsComboBox;
        private System.Windows.Forms.Label m_parityLabel;
        private System.Windows.Forms.ComboBox m_parityComboBox;
        private System.Windows.Forms.Label m_handshakeLabel;
        private System.Windows.Forms.ComboBox m_handshakeComboBox;
        private System.Windows.Forms.Label m_framingLabel;
        private System.Windows.Forms.Button m_resetFramingButton;
        private System.Windows.Forms.Label m_addressLabel;
        private System.Windows.Forms.TextBox m_addressTextBox;
        private System.Windows.Forms.Label m_ipPortLabel;
        private System.Windows.Forms.NumericUpDown m_ipPortUpDown;
        private System.Windows.Forms.FlowLayoutPanel m_bottomPanel;
        private System.Windows.Forms.Button m_connectButton;
        private System.Windows.Forms.Label m_stateLabel;
        private System.Windows.Forms.ComboBox m_transformerComboBox;
        private System.Windows.Forms.CheckBox m_stickCheckBox;
        private System.Windows.Forms.RichTextBox m_console;
        private System.Windows.Forms.VScrollBar m_scrollBar;
        private System.Windows.Forms.Timer m_timer;
    }
}
