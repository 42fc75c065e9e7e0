using System.Windows.Forms;

namespace SerialCompanion.Forms
{
    /// <summary>
    /// Tells the user, once, that this build is an early-access one (its version is below 1.0).
    /// </summary>
    public partial class MB_EarlyAccess : Form
    {
        public MB_EarlyAccess()
        {
            InitializeComponent();

            m_messageLabel.Text = string.Format( "This is an early-access build (version {0}).\r\n\r\n"
                                                 + "Its version is below 1.0: features may change and faults may remain.",
                                                 GitVersionInformation.SemVer );
        }
    }
}
