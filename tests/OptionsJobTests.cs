/*
 * Tests that set the options dialog's controls by name, press its save button, and check both the
 * prompts each save raises and the XML files written under the user app-data path. The first test
 * walks one save through several refusals until it succeeds, then opens a new dialog to see the
 * saved values read back. The second switches to the advanced tab, whose folder load finishes
 * through a posted completion, and checks the folder list and each folder's size choice. App.Main
 * outlives each test, so flags a test turns on are reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Core;
using Wordcycler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Options dialog's jobs, driven through its controls as a user would.
    /// </summary>
    public class OptionsJobTests
    {
        /// <summary>
        /// Hands a BackgroundWorker's completion to this thread's queue, as the program's context
        /// does (Mono's WindowsFormsSynchronizationContext posts to the thread that first used it).
        /// </summary>
        class ThreadContext : SynchronizationContext
        {
            /// <summary>
            /// The handle is created in the constructor on the thread that builds this context, so
            /// BeginInvoke queues every posted callback to that thread, where the
            /// Application.DoEvents loop in the test runs it.
            /// </summary>
            readonly Control _control = new Control();

            public ThreadContext()
            {
                _control.CreateControl();
            }

            /// <summary>
            /// Only Post is overridden; Send and the other members keep the base
            /// SynchronizationContext behaviour.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                _control.BeginInvoke(d, state);
            }
        }

        /// <summary>
        /// The search includes nested controls because the second argument is true, and it takes
        /// the first match; a name with no match throws IndexOutOfRangeException instead of
        /// returning null.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void Save(Form dialog)
        {
            Find<Button>(dialog, "saveButton").PerformClick();
        }

        /// <summary>
        /// Reads "&lt;name&gt;.xml" from Application.UserAppDataPath and returns its root element;
        /// a missing file makes XDocument.Load throw.
        /// </summary>
        static XElement Saved(string name)
        {
            return XDocument.Load(Path.Combine(Application.UserAppDataPath, name + ".xml")).Root;
        }

        [Fact]
        public void OptionsSaveTheLoginReaderAndFlagsAndWarn()
        {
            // Reading App.Main first makes sure the main object exists before its syncer, options
            // and reader are cleared below.
            var main = App.Main;
            using (new StubServer())
            {
                Directory.CreateDirectory("E:/documents");
                File.WriteAllLines("E:/volume.txt", new[] { "Kindle", "WC-TEST-1" });
                // Clearing the credentials, the serial number and the reader makes the dialog open
                // blank, so every value checked after the save comes from the controls set here.
                main.Syncer.SetCredentials("", "");
                main.WordcyclerOptions.ReaderSerialNumber = "";
                main.Reader = new ReaderManager("", "");
                try
                {
                    using (var dialog = new OptionsDialog())
                    {
                        dialog.Show();
                        Find<TextBox>(dialog, "username").Text = "reader@example.com";
                        Find<TextBox>(dialog, "password").Text = "wrong";
                        var drive = Find<ComboBox>(dialog, "driveLetterBox");
                        drive.SelectedValue = 'E';
                        // Setting SelectedValue from code does not raise SelectionChangeCommitted,
                        // which fires only on a user's pick, so the protected handler is called
                        // through reflection; the dialog then fills the location box from drive E.
                        typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(drive, new object[] { EventArgs.Empty });
                        Assert.Equal("documents", Find<TextBox>(dialog, "location").Text);
                        Find<RadioButton>(dialog, "radioEpub").Checked = true;
                        Find<CheckBox>(dialog, "boxSyncOnInsert").Checked = true;
                        Find<CheckBox>(dialog, "boxEjectAutomatically").Checked = true;
                        var kindlegen = Find<CheckBox>(dialog, "checkKindlegen");
                        kindlegen.Checked = true;
                        Find<TextBox>(dialog, "textKindlegen").Text = "/no/kindlegen";

                        // A Kindle with EPUB: Yes switches to MOBI; Kindlegen missing refuses to save.
                        var texts = App.Answer(() => Save(dialog), DialogResult.Yes, DialogResult.OK);
                        Assert.Contains("is a Kindle", texts[0]);
                        Assert.StartsWith("Cannot find Kindlegen", texts[1]);
                        Assert.True(Find<RadioButton>(dialog, "radioMobi").Checked);

                        Find<RadioButton>(dialog, "radioEpub").Checked = true;
                        kindlegen.Checked = false;
                        // On the second attempt the format is back to EPUB and the converter is
                        // off; both prompts are answered No, and the wrong password is reported
                        // while the dialog stays open.
                        texts = App.Answer(() => Save(dialog), DialogResult.No, DialogResult.No);
                        Assert.StartsWith("Username and password are invalid", texts[1]);
                        Assert.True(dialog.Visible);

                        Find<TextBox>(dialog, "password").Text = "secret";
                        // With the right password the save raises only one prompt and closes the
                        // dialog.
                        Assert.Single(App.Answer(() => Save(dialog), DialogResult.No, DialogResult.No));
                        Assert.False(dialog.Visible);
                    }

                    // Attribute values in document order: both flags true, the serial from the
                    // second line of E:/volume.txt, and the folder name.
                    Assert.Equal("True True WC-TEST-1 documents", string.Join(" ", Saved("options").Descendants().Attributes().Select(a => a.Value)));
                    var syncdata = Saved("syncdata");
                    // The first three root attributes are taken in the order they were written:
                    // format, user name, and the user id "1001" that the server returns.
                    Assert.Equal("Epub reader@example.com 1001", string.Join(" ", syncdata.Attributes().Take(3).Select(a => a.Value)));
                    Assert.NotEqual("", syncdata.Attribute("token").Value);
                    // The raw in-memory token text appears nowhere in the file, so the token
                    // attribute holds it in another form.
                    Assert.DoesNotContain(main.Syncer.Token, syncdata.ToString());

                    using (var dialog = new OptionsDialog())
                    {
                        // The new dialog is never shown and its fields are filled from the saved
                        // state; the password box comes back disabled.
                        Assert.Equal("reader@example.com False E documents True True True", string.Join(" ", Find<TextBox>(dialog, "username").Text,
                            Find<TextBox>(dialog, "password").Enabled, Find<ComboBox>(dialog, "driveLetterBox").SelectedValue, Find<TextBox>(dialog, "location").Text,
                            Find<RadioButton>(dialog, "radioEpub").Checked, Find<CheckBox>(dialog, "boxSyncOnInsert").Checked, Find<CheckBox>(dialog, "boxEjectAutomatically").Checked));
                    }
                }
                finally
                {
                    // The first save turned these two flags on, and the other tests expect them
                    // off on the shared App.Main.
                    main.WordcyclerOptions.SyncOnInsert = main.WordcyclerOptions.AutomaticallyEject = false;
                }
            }
        }

        [Fact]
        public void AdvancedTabLoadsFoldersForSubscribersAndSavesTheChoice()
        {
            using (var server = new StubServer())
            {
                // Passing false to App.LogIn leaves the account unsubscribed, so the first visit
                // to the tab shows the non-subscriber label.
                var syncer = App.LogIn(server, false);
                syncer.SyncedFolders = new List<FolderInfo> { new FolderInfo { Name = "Read Later", Id = "unread" } };
                syncer.DownloadFormat = DownloadFormats.Mobi;
                syncer.UseKindlegen = false;
                using (var dialog = new OptionsDialog())
                {
                    dialog.Show();
                    var tabs = Find<TabControl>(dialog, "tabControl1");
                    // Selecting tab 0 first makes the advanced tab a new selection on every call.
                    // ThreadContext is installed only while the tab changes, so work started there
                    // captures it, and the previous context is put back right after. Events are
                    // then pumped every 20 ms until the loading label hides or 10 s pass.
                    Action enter = () =>
                    {
                        var context = SynchronizationContext.Current;
                        SynchronizationContext.SetSynchronizationContext(new ThreadContext());
                        tabs.SelectedIndex = 0;
                        tabs.SelectedTab = Find<TabPage>(dialog, "tabAdvanced");
                        SynchronizationContext.SetSynchronizationContext(context);
                        var clock = Stopwatch.StartNew();
                        do
                        {
                            Application.DoEvents();
                            Thread.Sleep(20);
                        }
                        while (Find<Label>(dialog, "labelLoading").Visible && clock.ElapsedMilliseconds < 10000);
                    };
                    enter();
                    var label = Find<Label>(dialog, "labelNonSubscriber");
                    Assert.True(label.Visible && label.Text.Contains("not a subscription"));

                    // After this server call, a second visit to the tab loads the folder list
                    // instead of showing the label.
                    server.Control("stub/subscribe", "username=reader@example.com");
                    enter();
                    var list = Find<CheckedListBox>(dialog, "listFolders");
                    var combo = Find<ComboBox>(dialog, "comboSize");
                    // Items follow the server's folder order, and only Read Later is checked
                    // because it is the only folder synced at this point.
                    Assert.Equal("Read Later,Starred,Science", string.Join(",", list.Items.Cast<Folder>()));
                    Assert.Equal(new[] { 0 }, list.CheckedIndices.Cast<int>());
                    // Science, at index 2, is checked, and its size box starts at index 0.
                    list.SelectedIndex = 2;
                    list.SetItemChecked(2, true);
                    Assert.Equal(0, combo.SelectedIndex);
                    // Size 1 is picked for Science; after moving to Starred and checking it, the
                    // box is disabled and still shows 1.
                    combo.SelectedIndex = 1;
                    list.SelectedIndex = 1;
                    list.SetItemChecked(1, true);
                    Assert.False(combo.Enabled);
                    Assert.Equal(1, combo.SelectedIndex);
                    // On Read Later the box is enabled again and shows 0, so the size is kept per
                    // folder, not shared.
                    list.SelectedIndex = 0;
                    Assert.True(combo.Enabled);
                    Assert.Equal(0, combo.SelectedIndex);
                    Assert.Empty(App.Answer(() => Save(dialog), DialogResult.No));
                }
                // Science (3001) is saved Packaged from the size index 1 picked above, and the
                // rows follow the order in which the boxes were checked: unread, then 3001, then
                // starred.
                Assert.Equal("unread Individual,3001 Packaged,starred Packaged", string.Join(",",
                    Saved("syncdata").Descendants("folder").Select(x => x.Attribute("id").Value + " " + x.Attribute("downloadtype").Value)));
            }
        }
    }
}
