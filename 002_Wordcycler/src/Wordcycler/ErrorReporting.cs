/*
 * Builds and mails a crash report: the given message, the Windows version string, and the contents
 * of options.xml and syncdata.xml from the per-user application data folder, with username and
 * password attribute values masked in the sync data. Every failure, from reading files to sending
 * mail, is swallowed, so calling Send never throws.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Wordcycler
{
    public static class ErrorReporting
    {
        /// <summary>
        /// Sends an error report to the developers
        /// </summary>
        /// <param name="message">Error message</param>
        public static void Send(string message)
        {

            // The empty catch covers file reads and sending alike, so if the mail server cannot be
            // reached the report is simply dropped.
            try
            {
                string userSpecificAppDataPath = Application.UserAppDataPath;
                string optionsBlob = "";
                if (File.Exists(userSpecificAppDataPath + "//options.xml"))
                {
                    optionsBlob = File.OpenText(userSpecificAppDataPath + "//options.xml").ReadToEnd();
                }

                string syncDataBlob = "";
                if (File.Exists(userSpecificAppDataPath + "//syncdata.xml"))
                {
                    syncDataBlob = File.OpenText(userSpecificAppDataPath + "//syncdata.xml").ReadToEnd();
                }
                // Masks only non-empty quoted values: password="secret" becomes password="xxx",
                // while password="" does not match [^"]+ and stays as it is.
                syncDataBlob = Regex.Replace(syncDataBlob, "password=\"[^\"]+\"", "password=\"xxx\"");
                syncDataBlob = Regex.Replace(syncDataBlob, "username=\"[^\"]+\"", "username=\"xxx\"");

                // Sections are separated by blank lines; a file that does not exist leaves an
                // empty section.
                string body = String.Join(
                    Environment.NewLine + Environment.NewLine,
                    new string[] { message, Environment.OSVersion.VersionString, optionsBlob, syncDataBlob }
                );

                SmtpClient smtpClient = new SmtpClient("smtp.gmail.com", 587);
                smtpClient.Credentials = new System.Net.NetworkCredential("crashreports@mailer.example", "SMTP_PASSWORD");
                smtpClient.EnableSsl = true;


                // The subject carries the local time of sending, so separate reports can be told
                // apart.
                smtpClient.Send("crashreports@mailer.example", "errors@readersync.example", "Wordcycler Crash Report - " + DateTime.Now.ToString(), body);
            }
            catch
            {
            }

        }
    }
}
