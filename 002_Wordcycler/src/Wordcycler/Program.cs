/*
 * Starts the tray application once per user session: a named mutex keeps a second copy from
 * running, then the MainInterface singleton is created and a message loop without a main form
 * runs. Any exception that escapes the loop is offered to the user through the error report
 * dialog.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Wordcycler
{
    /// <summary>
    /// Wordcycler programme object
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Name of the mutex that marks a running instance.
        /// </summary>
        private const string mutex_id = "70bebf74-3ded-4537-9cc9-837b91e2f806-wordcycler";

        /// <summary>
        /// Instantiates mainInterface singleton, then runs programme
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (Mutex mutex = new Mutex(false, mutex_id))
            {
                bool hasHandle = false;
                try
                {
                    // WaitOne throws AbandonedMutexException when a previous owner ended without
                    // releasing the mutex; the empty catch lets startup continue in that case.
                    try
                    {
                        // Waits up to five seconds for another instance to let go; if it still
                        // holds the mutex, this process exits without showing anything.
                        hasHandle = mutex.WaitOne(5000, false);
                        if (hasHandle == false)
                            return;
                    }
                    catch (AbandonedMutexException)
                    {
                    }

                    try
                    {
                        // Creating the singleton builds the tray icon, scheduler and syncer;
                        // Application.Run without a form then runs until Application.Exit is
                        // called.
                        MainInterface.GetMainInterfaceObject();
                        Application.Run();
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // The full exception text goes to the dialog; any failure while
                            // showing it is swallowed so the mutex is still released.
                            SendErrorReport errorReportDialog = new SendErrorReport(e.ToString());
                            errorReportDialog.ShowDialog();
                            errorReportDialog.Activate();
                            errorReportDialog.BringToFront();
                        }
                        catch
                        {
                        }

                    }
                }
                finally
                {
                    // The mutex is released only when WaitOne granted it.
                    if (hasHandle)
                        mutex.ReleaseMutex();
                }

            }
        }
    }
}
