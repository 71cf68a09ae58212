using System;
using System.Windows.Forms;

namespace Wordcycler
{
    /// <summary>
    /// Shows a crash message and mails it to the developers if the user agrees
    /// </summary>
    public partial class SendErrorReport : Form
    {
        private string _message;

        public SendErrorReport(string message)
        {
            InitializeComponent();

            _message = message;
            textMessage.Text = message;
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            ErrorReporting.Send(_message);
            Close();
        }

        private void buttonDontSend_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
