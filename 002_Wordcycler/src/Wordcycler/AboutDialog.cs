using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Wordcycler
{
    /// <summary>
    /// Shows the version and the home page, and checks for updates on request
    /// </summary>
    public partial class AboutDialog : Form
    {
        MainInterface mainInterface;

        public AboutDialog()
        {
            InitializeComponent();

            mainInterface = MainInterface.GetMainInterfaceObject();
            labelVersion.Text = "Wordcycler " + mainInterface.Version;
            linkHome.Text = MainInterface.HOME_PAGE;
        }

        private void linkHome_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(MainInterface.HOME_PAGE);
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Says "Wordcycler is up to date" when there is nothing newer.
            mainInterface.CheckForUpdate(true);
        }
    }
}
