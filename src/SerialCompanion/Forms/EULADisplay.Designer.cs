namespace SerialCompanion.Forms
{
    partial class EULADisplay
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
            this.m_licenceTextBox = new System.Windows.Forms.TextBox();
            this.m_acceptButton = new System.Windows.Forms.Button();
            this.m_declineButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // m_licenceTextBox
            //
            this.m_licenceTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_licenceTextBox.Location = new System.Drawing.Point( 12, 12 );
            this.m_licenceTextBox.Multiline = true;
            this.m_licenceTextBox.Name = "m_licenceTextBox";
            this.m_licenceTextBox.ReadOnly = true;
            this.m_licenceTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_licenceTextBox.Size = new System.Drawing.Size( 460, 300 );
            this.m_licenceTextBox.TabIndex = 0;
            // Placeholder for the licence text.
            this.m_licenceTextBox.Text = "LICENCE AGREEMENT\r\n\r\nThis text stands for the licence agreement of this program. "
                + "By choosing Accept you agree to its terms; choosing Decline ends the program.";
            //
            // m_acceptButton
            //
            this.m_acceptButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_acceptButton.Location = new System.Drawing.Point( 316, 324 );
            this.m_acceptButton.Name = "m_acceptButton";
            this.m_acceptButton.Size = new System.Drawing.Size( 75, 25 );
            this.m_acceptButton.TabIndex = 1;
            this.m_acceptButton.Text = "Accept";
            this.m_acceptButton.Click += new System.EventHandler( this.OnAcceptClick );
            //
            // m_declineButton
            //
            this.m_declineButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_declineButton.Location = new System.Drawing.Point( 397, 324 );
            this.m_declineButton.Name = "m_declineButton";
            this.m_declineButton.Size = new System.Drawing.Size( 75, 25 );
            this.m_declineButton.TabIndex = 2;
            this.m_declineButton.Text = "Decline";
            this.m_declineButton.Click += new System.EventHandler( this.OnDeclineClick );
            //
            // EULADisplay
            //
            this.ClientSize = new System.Drawing.Size( 484, 361 );
            this.Controls.Add( this.m_licenceTextBox );
            this.Controls.Add( this.m_acceptButton );
            this.Controls.Add( this.m_declineButton );
            this.Name = "EULADisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Licence agreement";
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox m_licenceTextBox;
        private System.Windows.Forms.Button m_acceptButton;
        private System.Windows.Forms.Button m_declineButton;
    }
}
