/*
 * Backs the options window: the constructor copies the current reader, sync and syncer settings
 * into the controls, the event handlers keep dependent controls enabled or disabled as the user
 * edits, and saveButton_Click validates everything before writing it back to the shared Options
 * and InstapaperSyncer objects and saving both. Instapaper folders are fetched only when the
 * Advanced tab is entered. LoadFolders runs on a BackgroundWorker and leaves its result in
 * _instapaper and _validCredentials. PopulateFolders then fills the checklist and builds
 * _syncedFolders. Until that load succeeds _syncedFolders is null, and saving leaves the syncer's
 * folder list alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using Core;

namespace Wordcycler
{
    public partial class OptionsDialog : Form
    {
        /// <summary>
        /// Shared application object; _options and _syncer below are taken from it and are the
        /// objects saveButton_Click writes to.
        /// </summary>
        MainInterface mainInterface;
        Options _options;
        InstapaperSyncer _syncer;

        /// <summary>
        /// Removable drives found when the dialog opened; saving and the Kindle check look up the
        /// chosen letter here with Single, and the list is not refreshed while the dialog is open.
        /// </summary>
        IEnumerable<DriveInformation> drives;
        /// <summary>
        /// Set by LoadFolders on the worker thread and read by PopulateFolders; false only when the
        /// token request threw an OAuthException.
        /// </summary>
        bool _validCredentials;
        /// <summary>
        /// _linked means a reader serial number is stored; _present means the reader was found at
        /// startup. Together they decide whether choosing a drive asks about relinking, and both
        /// become true once a drive is chosen.
        /// </summary>
        bool _linked;
        bool _present;

        /// <summary>
        /// Working copy of the folders to sync, edited by the checklist and the size box; null
        /// until PopulateFolders succeeds.
        /// </summary>
        List<FolderInfo> _syncedFolders;

        /// <summary>
        /// Connection built by LoadFolders; null after a load means the connection failed with
        /// something other than an OAuth error.
        /// </summary>
        InstapaperInterface _instapaper;
        /// <summary>
        /// Username the folder list was last loaded for, so tabAdvanced_Enter reloads only when it
        /// changes.
        /// </summary>
        string _username;

        public OptionsDialog()
        {
            InitializeComponent();

            mainInterface = MainInterface.GetMainInterfaceObject();
            _options = mainInterface.WordcyclerOptions;
            _syncer = mainInterface.Syncer;

            // Keeps the stored name for later comparison; when setting username.Text changes it,
            // username_TextChanged runs and disables the password box because the name matches the
            // stored one.
            _username = username.Text = _syncer.Username;

            radioMobi.Checked = _syncer.DownloadFormat == DownloadFormats.Mobi;
            radioEpub.Checked = _syncer.DownloadFormat == DownloadFormats.Epub;

            // A stored serial number means a device was linked before, whether or not it is
            // plugged in now.
            _linked = !(String.IsNullOrEmpty(_options.ReaderSerialNumber));

            string location = mainInterface.Reader.GetReaderLocation();
            // A null or empty location means the linked reader was not found; otherwise its first
            // character is used below as the drive letter.
            _present = !(((location ?? "") == ""));

            drives = mainInterface.Reader.GetRemovableDrives();
            SortedDictionary<char, string> drivesDict = new SortedDictionary<char, string>();
            // The space key is the "no device" entry; it sorts before any drive letter, so it
            // appears first in the drop-down.
            drivesDict.Add(' ', "");

            foreach (DriveInformation drive in drives)
            {
                string text = drive.VolumeLabel + " (" + drive.DriveLetter + ":)";
                // Each entry displays as label plus letter, e.g. "Kindle (E:)". Add throws on a
                // repeated key, so each drive letter is expected once.
                drivesDict.Add(drive.DriveLetter, text);
            }

            // Binding a dictionary yields KeyValuePair items; with ValueMember "Key",
            // SelectedValue is the char drive letter that the handlers cast to.
            driveLetterBox.DataSource = new BindingSource(drivesDict, null);
            driveLetterBox.DisplayMember = "Value";
            driveLetterBox.ValueMember = "Key";

            if (drivesDict.Count == 0)
            {
                driveLetterBox.Enabled = false;
            }

            if (_present)
            {
                // E.g. a location of "E:\..." selects the E entry and enables the folder picker.
                driveLetterBox.SelectedValue = location.ToCharArray()[0];
                groupFolder.Enabled = true;
            }
            else
            {
                driveLetterBox.SelectedValue = ' ';
                groupFolder.Enabled = false;
            }

            if (_linked && !_present)
            {
                labelExplaination.Visible = true;
            }

            this.location.Text = _options.ReaderDocumentPath;

            boxEjectAutomatically.Checked = _options.AutomaticallyEject;
            boxSyncOnInsert.Checked = _options.SyncOnInsert;

            checkKindlegen.Checked = _syncer.UseKindlegen;
            textKindlegen.Text = _syncer.KindlegenPath;

            // Eject applies only after automatic syncing, so it is usable only while
            // sync-on-insert is checked; boxSyncOnInsert_CheckedChanged keeps this in step.
            boxEjectAutomatically.Enabled = boxSyncOnInsert.Checked;

            // These handlers act on folder data, which exists only after PopulateFolders has
            // filled the list and set _syncedFolders.
            listFolders.SelectedIndexChanged += (s, e) => {FolderSelected();};
            listFolders.ItemCheck += FolderChecked;
            comboSize.SelectedIndexChanged += comboSize_SelectedIndexChanged;

            // The folder list is fetched lazily, when the Advanced tab is entered.
            tabAdvanced.Enter += tabAdvanced_Enter;
         }


        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Validates in order, and each question or error can return early and leave the dialog
        /// open with nothing saved: empty folder selection, top-level article folder, a Kindle
        /// volume not set to Mobipocket (only an offer to switch), a missing Kindlegen file, and
        /// changed credentials. Values are written and saved only after all of these pass.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            // _syncedFolders is null when the folder list never loaded, so this warning applies
            // only after the Advanced tab loaded successfully.
            if (_syncedFolders != null && _syncedFolders.Count == 0)
            {
                var result = MessageBox.Show("No folders are selected for syncing.  If the options are left this way, " +
                                "nothing will happen when the device is synced.  Do you want to continue saving the options?", "Wordycler", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return;
                }
            }


            if (location.Text == "")
            {
                var result = MessageBox.Show("You've chosen to store the articles at the top-level of the device.  Most reading " +
                    "devices have specific subfolders for storing articles.  Do you want to continue saving the options?",
                    "Wordcycler", MessageBoxButtons.YesNo);

                if (result == DialogResult.No)
                {
                    return;
                }
            }

            // A space is the blank entry, meaning no device is chosen.
            char driveLetter = (char)driveLetterBox.SelectedValue;

            if (driveLetter != ' ')
            {
                DriveInformation drive = drives.Single(x => x.DriveLetter == driveLetter);
                // Matches on the volume label only, e.g. a drive labelled "Kindle" while ePub is
                // selected.
                if (drive.VolumeLabel.Contains("Kindle") && !radioMobi.Checked)
                {
                    var result = MessageBox.Show("It appears that your device is a Kindle.  If it is, the article " +
                        "format should be mobipocket.  Do you want to change it?", "Wordcycler", MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        radioMobi.Checked = true;
                    }
                }
            }

            // Checked only while Kindlegen use is on; the text must name an existing file.
            if (checkKindlegen.Checked && !File.Exists(textKindlegen.Text))
            {
                MessageBox.Show("Cannot find Kindlegen.  Please either uncheck 'Use Amazon's Kindlegen,' or locate kindlegen.exe on your hard drive.",
                    "Wordcycler", MessageBoxButtons.OK);
                return;
            }

            // try to save new username and password
            if (password.Enabled && username.Text != _syncer.Username)
            {
                // The password box is enabled only when the name differs from the stored one (see
                // username_TextChanged); invalid credentials can still be saved if the user
                // agrees.
                if (!mainInterface.Syncer.ValidCredentials(username.Text, password.Text))
                {
                    var result = MessageBox.Show("Username and password are invalid.  Continue saving?", "Wordcycler",
                        MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }


                mainInterface.Syncer.SetCredentials(username.Text, password.Text);
            }

            // everything's validated - save options
            // make sure to save, in case the authorization changed
            if (this._syncedFolders != null)
            {
                // Replaces the syncer's list with the edited copy only when the folders were
                // loaded in this dialog.
                _syncer.SyncedFolders = this._syncedFolders;
            }

            _syncer.KindlegenPath = textKindlegen.Text;
            _syncer.UseKindlegen = checkKindlegen.Checked;

            _options.AutomaticallyEject = boxEjectAutomatically.Checked;
            _options.SyncOnInsert = boxSyncOnInsert.Checked;

            _syncer.DownloadFormat =
                radioMobi.Checked ? DownloadFormats.Mobi : DownloadFormats.Epub;


            // The reader link changes only when a drive is selected; choosing the blank entry
            // keeps the previous serial number and path.
            if (driveLetterBox.Enabled && (char)driveLetterBox.SelectedValue != ' ')
            {
                _options.ReaderSerialNumber = drives.Single(x =>
                    x.DriveLetter == (char) driveLetterBox.SelectedValue).SerialNumber;
                _options.ReaderDocumentPath = location.Text;
                // A new ReaderManager is built from the saved serial number and path, so later
                // reader lookups use the newly linked device.
                mainInterface.Reader = new ReaderManager(_options.ReaderSerialNumber, _options.ReaderDocumentPath);   
            }

            // Both stores are saved, since fields of each were changed above.
            _options.SaveOptions();
            _syncer.SaveSyncData();

            Close();
        }

        private void boxSyncOnInsert_CheckedChanged(object sender, EventArgs e)
        {
            boxEjectAutomatically.Enabled = boxSyncOnInsert.Checked;
        }

        // path searching
        private void browseButton_Click(object sender, EventArgs e)
        {
            string path = BrowseFolder();

            if (!String.IsNullOrEmpty(path))
            {
                location.Text = path;
            }
        }

        /// <summary>
        /// Opens a folder picker on the chosen drive and returns the folder relative to the drive
        /// root, or null when cancelled. A folder on another drive either asks again (OK recurses
        /// into a fresh picker) or gives up on Cancel.
        /// </summary>
        string BrowseFolder()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            string path;
            if (location.Text.Length > 0)
            {
                // E.g. drive E and location "documents" start the picker at E:\documents.
                path = driveLetterBox.SelectedValue.ToString() + ":\\" + location.Text;
            }
            else
            {
                path = driveLetterBox.SelectedValue.ToString() + ":\\";
            }

            folderBrowserDialog.SelectedPath = path;
            DialogResult result = folderBrowserDialog.ShowDialog();

            if (result == DialogResult.Cancel)
            {
                return null;
            }

            string selectedPath = folderBrowserDialog.SelectedPath;
            char driveLetter = selectedPath[0];


            // Compared by first character only, so the chosen folder must be on the same drive
            // letter.
            if (driveLetter != (char)driveLetterBox.SelectedValue)
            {
                DialogResult tryAgain =
                    MessageBox.Show("Location selected is not on the reading device.  Please "
                    + "choose another folder.", "Wordcycler", MessageBoxButtons.OKCancel);
                if (tryAgain == DialogResult.OK)
                {
                    return BrowseFolder();
                }
                else if (tryAgain == DialogResult.Cancel)
                {
                    return null;
                }
            }


            // The pattern matches the letter, a colon and one backslash, so E:\documents\news
            // becomes documents\news; picking the drive root gives an empty string, which
            // browseButton_Click ignores.
            string doc = Regex.Replace(selectedPath, (( driveLetter + ":\\\\")), "");
            return doc;

        }

        /// <summary>
        /// Raised only for a choice the user makes, not when the constructor sets SelectedValue.
        /// The blank entry clears and disables the folder group.
        /// </summary>
        private void driveLetterBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            char driveLetter = (char)driveLetterBox.SelectedValue;

            if (driveLetter == ' ')
            {
                location.Text = "";
                groupFolder.Enabled = false;
                return;
            }
            else if (location.Text.IndexOf(driveLetter) == 0)
            {
                // Keeps the current folder when its text already begins with the chosen letter.
                return;
            }
            else if (_linked && !_present)
            {
                // Only asked when a device is linked but absent; declining returns before the
                // folder text or link flags change.
                DialogResult result = MessageBox.Show("This will link Wordcycler to a different device.  Continue?", "Wordcycler", MessageBoxButtons.YesNo);

                if (result == DialogResult.No)
                {
                    return;
                }
                else
                {
                    labelExplaination.Visible = false;
                }
            }


            // SelectedItem is a KeyValuePair whose ToString includes the display text, e.g. "[E,
            // Kindle (E:)]", so this tests the volume label; Kindle volumes default to the
            // documents folder.
            if (driveLetterBox.SelectedItem.ToString().Contains("Kindle"))
            {
                location.Text = "documents";
            }
            else
            {
                location.Text = "";
            }

            groupFolder.Enabled = true;

            // From here on the chosen drive counts as linked and present, so later changes no
            // longer ask about relinking.
            _linked = true;
            _present = true;
        }

        private void linkKindlegen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.amazon.com/gp/feature.html?ie=UTF8&docId=1000234621");
        }

        private void checkKindlegen_CheckedChanged(object sender, EventArgs e)
        {
            textKindlegen.Enabled = checkKindlegen.Checked;
            buttonKindlegen.Enabled = checkKindlegen.Checked;
        }







        /// <summary>
        /// Brings comboSize in line with the selected folder: blank and disabled when it is not
        /// synced, fixed to the bundle for starred folders, and otherwise showing its stored type.
        /// </summary>
        private void FolderSelected()
        {
            // Relies on the list holding Folder items and on _syncedFolders being set, both true
            // once PopulateFolders has run.
            Folder selectedFolder = (Folder) listFolders.SelectedItem;
            string value = selectedFolder.Id;
            FolderInfo syncedFolder = _syncedFolders.SingleOrDefault(x => x.Id == value);

            if (syncedFolder == null)
            {
                comboSize.SelectedIndex = -1;
                comboSize.Enabled = false;
                return;
            }

            if (selectedFolder.Starred)
            {
                comboSize.Enabled = false;
                // Setting SelectedIndex raises comboSize_SelectedIndexChanged, which writes the
                // index back as a DownloadType. A starred folder's entry therefore ends up as
                // Packaged.
                comboSize.SelectedIndex = 1;
            }
            else
            {
                comboSize.Enabled = true;
                comboSize.SelectedIndex = (syncedFolder.DownloadType == DownloadTypes.Individual) ? 0 : 1;
            }
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so NewValue tells which way it is going.
        /// </summary>
        private void FolderChecked(object sender, ItemCheckEventArgs args)
        {
            // Uses the selected item, not the event's index; it is null while PopulateFolders
            // checks items before anything is selected, so those initial checks add nothing here.
            Folder checkedFolder = (Folder) listFolders.SelectedItem;

            if (checkedFolder == null)
            {
                return;
            }

            if (args.NewValue == CheckState.Checked)
            {
                // Reuses the syncer's saved entry, with its download type, when the folder was
                // synced before; otherwise the entry starts as Individual.
                var folder = _syncer.SyncedFolders.SingleOrDefault(x => x.Id == checkedFolder.Id);

                if (folder == null)
                {
                    folder = new FolderInfo { Name = checkedFolder.Name, Exists = true,
                        Id = checkedFolder.Id, DownloadType = DownloadTypes.Individual}; 
                }
                _syncedFolders.Add(folder);

                if (checkedFolder.Starred)
                {
                    comboSize.Enabled = false;
                    // Setting the index raises comboSize_SelectedIndexChanged, which stores the
                    // type on the entry just added.
                    comboSize.SelectedIndex = 1;
                }
                else
                {
                    comboSize.Enabled = true;
                    comboSize.SelectedIndex = (folder.DownloadType == DownloadTypes.Individual) ? 0 : 1;
                }
            }
            else
            {
                // Removed before the index is reset, so the -1 write in
                // comboSize_SelectedIndexChanged finds no entry.
                _syncedFolders.RemoveAll(x => x.Id == checkedFolder.Id);
                comboSize.SelectedIndex = -1;
                comboSize.Enabled = false;
            }



        }

        private void comboSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = ((Folder) listFolders.SelectedItem).Id;
            // Only entries in _syncedFolders are changed; unsynced folders have none, so moving
            // the box for them records nothing.
            var folder = _syncedFolders.SingleOrDefault(x => x.Id == value);

            if (folder != null)
            {
                // Index 0 is "Individual Articles" (Individual) and index 1 is "All-In-One
                // Bundle" (Packaged).
                folder.DownloadType = (comboSize.SelectedIndex == 0) ? DownloadTypes.Individual : DownloadTypes.Packaged;
            }

        }

        /// <summary>
        /// Reloads folders when the username changed since the last load or the list is empty,
        /// disabling the controls and showing the loading text until PopulateFolders reports. The
        /// Kindlegen controls are then derived from the format: ePub clears and disables the
        /// Kindlegen option.
        /// </summary>
        private void tabAdvanced_Enter(object sender, EventArgs e)
        {
            if (username.Text != _username || listFolders.Items.Count == 0)
            {
                _username = username.Text;

                listFolders.Enabled = false;
                labelDownload.Enabled = false;
                comboSize.Enabled = false;
                labelLoading.Visible = true;
                labelBadLogin.Visible = false;
                labelNonSubscriber.Visible = false;
                labelTimeOut.Visible = false;

                // Cleared now so PopulateFolders appends to an empty list.
                listFolders.Items.Clear();

                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += LoadFolders;
                worker.RunWorkerCompleted += PopulateFolders;

                // LoadFolders runs on a pool thread; PopulateFolders runs after it finishes, on
                // the UI thread that started the worker.
                worker.RunWorkerAsync();
            }


            if (radioEpub.Checked)
            {
                checkKindlegen.Checked = false;

            }

            checkKindlegen.Enabled = radioMobi.Checked;
            textKindlegen.Enabled = checkKindlegen.Enabled && checkKindlegen.Checked;
            buttonKindlegen.Enabled = checkKindlegen.Enabled && checkKindlegen.Checked;

        }


        /// <summary>
        /// Only records the outcome in fields for PopulateFolders: a new non-empty username
        /// requests a fresh token from username and password, otherwise the stored token and secret
        /// are reused.
        /// </summary>
        private void LoadFolders(object sender, DoWorkEventArgs e)
        {
            // try to connect
            _instapaper = null; // destroy any old instapaper instances, in case the user goes back and changes the username
            _validCredentials = true;

            try
            {
                if (username.Text != _syncer.Username && !String.IsNullOrEmpty(username.Text))
                {
                    // can't use saved token - get a new one
                    oAuthInterface.oAuthInstapaper oAuth = new oAuthInterface.oAuthInstapaper();
                    oAuth.xAuthAccessTokenGet(username.Text, password.Text);

                    _instapaper = new InstapaperInterface(oAuth);
                }
                else
                {
                    _instapaper = new InstapaperInterface(_syncer.Token, _syncer.TokenSecret);
                }
            }
            catch (oAuthInterface.OAuthException) // the OAuth error is thrown if there's a bad oAuth response
            {
                _validCredentials = false;
            }
            catch (Exception) // any other exception means that there was a communication problem
            {

            }
        }

        /// <summary>
        /// Shows one status and stops, checked in this order: rejected login, non-subscriber
        /// account, then any other failure (null _instapaper) shown as a timeout.
        /// </summary>
        private void PopulateFolders(object sender, RunWorkerCompletedEventArgs e)
        {
            labelLoading.Visible = false;

            if (!_validCredentials)
            {
                labelBadLogin.Visible = true;
                listFolders.Enabled = false;
                comboSize.Enabled = false;
                return;
            }

            if (_instapaper != null && !_instapaper.Subscriber)
            {
                labelNonSubscriber.Visible = true;
                listFolders.Enabled = false;
                comboSize.Enabled = false;
                return;
            }

            if (_instapaper == null)
            {
                labelTimeOut.Visible = true;
                listFolders.Enabled = false;
                comboSize.Enabled = false;
                return;
            }


            _syncedFolders = new List<FolderInfo>();
            // Saved selections belong to the stored account only; a different account starts with
            // just the unread folder.
            bool useSyncedFolders = (_username == _syncer.Username);

            // preserve user selection of previous valid accounts
            if (useSyncedFolders)
            {
                // A new list built from the syncer's entries, so adding and removing entries here
                // does not change the syncer's list until saving.
                _syncedFolders = _syncer.SyncedFolders.Select(x => new FolderInfo(x)).ToList();
            }
            else // unread is always synced
            {
                _syncedFolders.Add(new FolderInfo { Name = "Read Later", Id = "unread" });
            }

            foreach (Folder folder in _instapaper.Folders)
            {
                // Items are added and checked one at a time, so Count - 1 is the row just added.
                this.listFolders.Items.Add(folder);
                if (useSyncedFolders)
                {
                    if (_syncedFolders.Any(x => x.Id == folder.Id))
                        this.listFolders.SetItemChecked(this.listFolders.Items.Count - 1, true);
                }
                else
                {
                    if (folder.Id == "unread")
                        this.listFolders.SetItemChecked(this.listFolders.Items.Count - 1, true);
                }
            }

            this.listFolders.Enabled = true;
            this.comboSize.Enabled = true;
            this.labelDownload.Enabled = true;

            // Raises SelectedIndexChanged, so FolderSelected sets comboSize for the first folder.
            listFolders.SetSelected(0, true); // select first item by default, and load info
        }

        private void buttonKindlegen_Click(object sender, EventArgs e)
        {
            string path = BrowseForKindlegen();

            if (!String.IsNullOrEmpty(path))
            {
                textKindlegen.Text = path;
            }
        }

        /// <summary>
        /// Returns the chosen .exe path, or null when cancelled; the dialog starts from the current
        /// text, or the C: root when it is empty.
        /// </summary>
        string BrowseForKindlegen()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Find Kindlegen";
            openFileDialog.Filter = "Executables (*.exe)|*.exe";

            if (textKindlegen.TextLength > 0)
            {
                openFileDialog.InitialDirectory = textKindlegen.Text;
            }
            else
            {
                openFileDialog.InitialDirectory = "c:\\";
            }

            DialogResult result = openFileDialog.ShowDialog();

            if (result == DialogResult.Cancel)
            {
                return null;
            }

            return openFileDialog.FileName;
        }

        private void linkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.articlesync.example/help.html");
        }

        private void username_TextChanged(object sender, EventArgs e)
        {
            // A password is needed only for a new or empty username; the stored account reuses its
            // saved token, so its password box stays disabled.
            if (username.Text != this._syncer.Username || String.IsNullOrEmpty(username.Text))
            {
                password.Enabled = true;
                passwordLabel.Enabled = true;
            }
            else // same username; don't show password
            {
                password.Enabled = false;
                passwordLabel.Enabled = false;
            }
        }
    }
}
