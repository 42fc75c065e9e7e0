using System;
using System.Windows.Forms;

namespace SerialCompanion.Forms
{
    /// <summary>
    /// Shows the licence text. With RequiresAccept the user must Accept or Decline; Result is OK
    /// only after Accept.
    /// </summary>
    public partial class EULADisplay : Form
    {
        private bool m_requiresAccept;

        public DialogResult Result { get; private set; } = DialogResult.Cancel;

        public bool RequiresAccept
        {
            get { return m_requiresAccept; }
            set
            {
                m_requiresAccept        = value;
                m_declineButton.Visible = value;
            }
        }

        public EULADisplay()
        {
            InitializeComponent();
        }

        private void OnAcceptClick( object sender, EventArgs e )
        {
            Result = DialogResult.OK;
            Close();
        }

        private void OnDeclineClick( object sender, EventArgs e )
        {
            Result = DialogResult.Cancel;
            Close();
        }
    }
}
