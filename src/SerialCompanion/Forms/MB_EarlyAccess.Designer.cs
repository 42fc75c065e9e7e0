namespace SerialCompanion.Forms
{
    partial class MB_EarlyAccess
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
            this.m_messageLabel = new System.Windows.Forms.Label();
            this.m_okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // m_messageLabel
            //
            this.m_messageLabel.Location = new System.Drawing.Point( 12, 12 );
            this.m_messageLabel.Name = "m_messageLabel";
            this.m_messageLabel.Size = new System.Drawing.Size( 360, 80 );
            this.m_messageLabel.TabIndex = 0;
            //
            // m_okButton
            //
            this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Location = new System.Drawing.Point( 297, 100 );
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Size = new System.Drawing.Size( 75, 25 );
            this.m_okButton.TabIndex = 1;
            this.m_okButton.Text = "OK";
            //
            // MB_EarlyAccess
            //
            this.AcceptButton = this.m_okButton;
            this.ClientSize = new System.Drawing.Size( 384, 137 );
            this.Controls.Add( this.m_messageLabel );
            this.Controls.Add( this.m_okButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MB_EarlyAccess";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Early access";
            this.ResumeLayout( false );
        }

        private System.Windows.Forms.Label m_messageLabel;
        private System.Windows.Forms.Button m_okButton;
    }
}
