using System.Windows.Forms;

namespace Wordcycler
{
    /// <summary>
    /// Shows the report of the last sync, read-only
    /// </summary>
    public partial class SyncReport : Form
    {
        public SyncReport()
        {
            InitializeComponent();

            textReport.Text = MainInterface.GetMainInterfaceObject().Syncer.SyncReport;
        }
    }
}
