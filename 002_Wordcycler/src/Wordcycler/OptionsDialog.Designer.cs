namespace Wordcycler
{
    partial class OptionsDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.username = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.password = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.boxSyncOnInsert = new System.Windows.Forms.CheckBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.boxEjectAutomatically = new System.Windows.Forms.CheckBox();
            this.syncingBox = new System.Windows.Forms.GroupBox();
            this.driveLetterBox = new System.Windows.Forms.ComboBox();
            this.location = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabInstapaper = new System.Windows.Forms.TabPage();
            this.boxCredentials = new System.Windows.Forms.GroupBox();
            this.tabReader = new System.Windows.Forms.TabPage();
            this.boxFormat = new System.Windows.Forms.GroupBox();
            this.radioEpub = new System.Windows.Forms.RadioButton();
            this.radioMobi = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelExplaination = new System.Windows.Forms.Label();
            this.groupFolder = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.label7 = new System.Windows.Forms.Label();
            this.groupKindlegen = new System.Windows.Forms.GroupBox();
            this.linkKindlegen = new System.Windows.Forms.LinkLabel();
            this.textKindlegen = new System.Windows.Forms.TextBox();
            this.buttonKindlegen = new System.Windows.Forms.Button();
            this.checkKindlegen = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupFolders = new System.Windows.Forms.GroupBox();
            this.labelTimeOut = new System.Windows.Forms.Label();
            this.labelLoading = new System.Windows.Forms.Label();
            this.labelBadLogin = new System.Windows.Forms.Label();
            this.comboSize = new System.Windows.Forms.ComboBox();
            this.labelDownload = new System.Windows.Forms.Label();
            this.listFolders = new System.Windows.Forms.CheckedListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.labelNonSubscriber = new System.Windows.Forms.Label();
            this.syncingBox.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabInstapaper.SuspendLayout();
            this.boxCredentials.SuspendLayout();
            this.tabReader.SuspendLayout();
            this.boxFormat.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupFolder.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.groupKindlegen.SuspendLayout();
            this.groupFolders.SuspendLayout();
            this.SuspendLayout();
            // 
            // username
            // 
            this.username.Location = new System.Drawing.Point(70, 19);
            this.username.Name = "username";
            this.username.Size = new System.Drawing.Size(169, 20);
            this.username.TabIndex = 0;
            this.username.TextChanged += new System.EventHandler(this.username_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Username:";
            // 
            // password
            // 
            this.password.Location = new System.Drawing.Point(70, 45);
            this.password.Name = "password";
            this.password.PasswordChar = '*';
            this.password.Size = new System.Drawing.Size(169, 20);
            this.password.TabIndex = 2;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(11, 48);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(56, 13);
            this.passwordLabel.TabIndex = 3;
            this.passwordLabel.Text = "Password:";
            // 
            // boxSyncOnInsert
            // 
            this.boxSyncOnInsert.AutoSize = true;
            this.boxSyncOnInsert.Location = new System.Drawing.Point(7, 19);
            this.boxSyncOnInsert.Name = "boxSyncOnInsert";
            this.boxSyncOnInsert.Size = new System.Drawing.Size(190, 17);
            this.boxSyncOnInsert.TabIndex = 4;
            this.boxSyncOnInsert.Text = "Sync automatically on reader insert";
            this.boxSyncOnInsert.UseVisualStyleBackColor = true;
            this.boxSyncOnInsert.CheckedChanged += new System.EventHandler(this.boxSyncOnInsert_CheckedChanged);
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(173, 427);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 23);
            this.saveButton.TabIndex = 5;
            this.saveButton.Text = "Save Options";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(264, 427);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // boxEjectAutomatically
            // 
            this.boxEjectAutomatically.AutoSize = true;
            this.boxEjectAutomatically.Location = new System.Drawing.Point(7, 42);
            this.boxEjectAutomatically.Name = "boxEjectAutomatically";
            this.boxEjectAutomatically.Size = new System.Drawing.Size(162, 17);
            this.boxEjectAutomatically.TabIndex = 9;
            this.boxEjectAutomatically.Text = "Eject after automatic syncing";
            this.boxEjectAutomatically.UseVisualStyleBackColor = true;
            // 
            // syncingBox
            // 
            this.syncingBox.Controls.Add(this.boxSyncOnInsert);
            this.syncingBox.Controls.Add(this.boxEjectAutomatically);
            this.syncingBox.Location = new System.Drawing.Point(7, 304);
            this.syncingBox.Name = "syncingBox";
            this.syncingBox.Size = new System.Drawing.Size(307, 67);
            this.syncingBox.TabIndex = 12;
            this.syncingBox.TabStop = false;
            this.syncingBox.Text = "Syncing behavior";
            // 
            // driveLetterBox
            // 
            this.driveLetterBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.driveLetterBox.FormattingEnabled = true;
            this.driveLetterBox.Location = new System.Drawing.Point(171, 68);
            this.driveLetterBox.Name = "driveLetterBox";
            this.driveLetterBox.Size = new System.Drawing.Size(125, 21);
            this.driveLetterBox.TabIndex = 10;
            this.driveLetterBox.SelectionChangeCommitted += new System.EventHandler(this.driveLetterBox_SelectionChangeCommitted);
            // 
            // location
            // 
            this.location.Enabled = false;
            this.location.Location = new System.Drawing.Point(10, 85);
            this.location.Name = "location";
            this.location.Size = new System.Drawing.Size(210, 20);
            this.location.TabIndex = 10;
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(226, 83);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 12;
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(290, 39);
            this.label3.TabIndex = 13;
            this.label3.Text = "Choose your reader device to \"link\" with Wordcycler. Later, \r\neven if your reader is assigned to a different drive letter, \r\nWordcyler is smart enough to figure that out.";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabInstapaper);
            this.tabControl1.Controls.Add(this.tabReader);
            this.tabControl1.Controls.Add(this.tabAdvanced);
            this.tabControl1.Location = new System.Drawing.Point(10, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(329, 409);
            this.tabControl1.TabIndex = 15;
            // 
            // tabInstapaper
            // 
            this.tabInstapaper.Controls.Add(this.boxCredentials);
            this.tabInstapaper.Location = new System.Drawing.Point(4, 22);
            this.tabInstapaper.Name = "tabInstapaper";
            this.tabInstapaper.Padding = new System.Windows.Forms.Padding(3);
            this.tabInstapaper.Size = new System.Drawing.Size(321, 383);
            this.tabInstapaper.TabIndex = 0;
            this.tabInstapaper.Text = "Instapaper";
            this.tabInstapaper.UseVisualStyleBackColor = true;
            // 
            // boxCredentials
            // 
            this.boxCredentials.Controls.Add(this.username);
            this.boxCredentials.Controls.Add(this.label1);
            this.boxCredentials.Controls.Add(this.passwordLabel);
            this.boxCredentials.Controls.Add(this.password);
            this.boxCredentials.Location = new System.Drawing.Point(6, 6);
            this.boxCredentials.Name = "boxCredentials";
            this.boxCredentials.Size = new System.Drawing.Size(309, 76);
            this.boxCredentials.TabIndex = 10;
            this.boxCredentials.TabStop = false;
            this.boxCredentials.Text = "Account Information";
            // 
            // tabReader
            // 
            this.tabReader.Controls.Add(this.boxFormat);
            this.tabReader.Controls.Add(this.groupBox2);
            this.tabReader.Controls.Add(this.syncingBox);
            this.tabReader.Controls.Add(this.groupFolder);
            this.tabReader.Location = new System.Drawing.Point(4, 22);
            this.tabReader.Name = "tabReader";
            this.tabReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabReader.Size = new System.Drawing.Size(321, 383);
            this.tabReader.TabIndex = 1;
            this.tabReader.Text = "Reader";
            this.tabReader.UseVisualStyleBackColor = true;
            // 
            // boxFormat
            // 
            this.boxFormat.Controls.Add(this.radioEpub);
            this.boxFormat.Controls.Add(this.radioMobi);
            this.boxFormat.Location = new System.Drawing.Point(7, 250);
            this.boxFormat.Name = "boxFormat";
            this.boxFormat.Size = new System.Drawing.Size(308, 48);
            this.boxFormat.TabIndex = 17;
            this.boxFormat.TabStop = false;
            this.boxFormat.Text = "Download Format";
            // 
            // radioEpub
            // 
            this.radioEpub.AutoSize = true;
            this.radioEpub.Location = new System.Drawing.Point(130, 20);
            this.radioEpub.Name = "radioEpub";
            this.radioEpub.Size = new System.Drawing.Size(139, 17);
            this.radioEpub.TabIndex = 1;
            this.radioEpub.TabStop = true;
            this.radioEpub.Text = "ePub (Sony, Nook, etc.)";
            this.radioEpub.UseVisualStyleBackColor = true;
            // 
            // radioMobi
            // 
            this.radioMobi.AutoSize = true;
            this.radioMobi.Location = new System.Drawing.Point(7, 20);
            this.radioMobi.Name = "radioMobi";
            this.radioMobi.Size = new System.Drawing.Size(119, 17);
            this.radioMobi.TabIndex = 0;
            this.radioMobi.TabStop = true;
            this.radioMobi.Text = "Mobipocket (Kindle)";
            this.radioMobi.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelExplaination);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.driveLetterBox);
            this.groupBox2.Location = new System.Drawing.Point(7, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(307, 109);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Reader Device";
            // 
            // labelExplaination
            // 
            this.labelExplaination.AutoSize = true;
            this.labelExplaination.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExplaination.Location = new System.Drawing.Point(6, 68);
            this.labelExplaination.Name = "labelExplaination";
            this.labelExplaination.Size = new System.Drawing.Size(159, 26);
            this.labelExplaination.TabIndex = 14;
            this.labelExplaination.Text = "Wordcycler is linked to a \r\ndevice, but it isn't present.";
            this.labelExplaination.Visible = false;
            // 
            // groupFolder
            // 
            this.groupFolder.Controls.Add(this.label4);
            this.groupFolder.Controls.Add(this.location);
            this.groupFolder.Controls.Add(this.browseButton);
            this.groupFolder.Location = new System.Drawing.Point(7, 124);
            this.groupFolder.Name = "groupFolder";
            this.groupFolder.Size = new System.Drawing.Size(307, 120);
            this.groupFolder.TabIndex = 15;
            this.groupFolder.TabStop = false;
            this.groupFolder.Text = "Article Folder Location";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(282, 52);
            this.label4.TabIndex = 16;
            this.label4.Text = "Choose a folder on the device to save the downloaded\r\narticles.  Rest assured that nothing on your device will be \r\ndeleted - Wordcycler will add a new subfolder in the folder \r\nyou select.";
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.linkHelp);
            this.tabAdvanced.Controls.Add(this.label7);
            this.tabAdvanced.Controls.Add(this.groupKindlegen);
            this.tabAdvanced.Controls.Add(this.groupFolders);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(321, 383);
            this.tabAdvanced.TabIndex = 2;
            this.tabAdvanced.Text = "Advanced Options";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // linkHelp
            // 
            this.linkHelp.AutoSize = true;
            this.linkHelp.LinkArea = new System.Windows.Forms.LinkArea(0, 4);
            this.linkHelp.Location = new System.Drawing.Point(285, 343);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new System.Drawing.Size(29, 17);
            this.linkHelp.TabIndex = 26;
            this.linkHelp.TabStop = true;
            this.linkHelp.Text = "help.";
            this.linkHelp.UseCompatibleTextRendering = true;
            this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 343);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(283, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "For more information about the advanced options, read the";
            // 
            // groupKindlegen
            // 
            this.groupKindlegen.Controls.Add(this.linkKindlegen);
            this.groupKindlegen.Controls.Add(this.textKindlegen);
            this.groupKindlegen.Controls.Add(this.buttonKindlegen);
            this.groupKindlegen.Controls.Add(this.checkKindlegen);
            this.groupKindlegen.Controls.Add(this.label6);
            this.groupKindlegen.Location = new System.Drawing.Point(6, 189);
            this.groupKindlegen.Name = "groupKindlegen";
            this.groupKindlegen.Size = new System.Drawing.Size(309, 131);
            this.groupKindlegen.TabIndex = 24;
            this.groupKindlegen.TabStop = false;
            this.groupKindlegen.Text = "Kindle";
            // 
            // linkKindlegen
            // 
            this.linkKindlegen.AutoSize = true;
            this.linkKindlegen.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.linkKindlegen.Location = new System.Drawing.Point(194, 46);
            this.linkKindlegen.Name = "linkKindlegen";
            this.linkKindlegen.Size = new System.Drawing.Size(92, 17);
            this.linkKindlegen.TabIndex = 15;
            this.linkKindlegen.TabStop = true;
            this.linkKindlegen.Text = "Download it here.";
            this.linkKindlegen.UseCompatibleTextRendering = true;
            this.linkKindlegen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkKindlegen_LinkClicked);
            // 
            // textKindlegen
            // 
            this.textKindlegen.Enabled = false;
            this.textKindlegen.Location = new System.Drawing.Point(9, 98);
            this.textKindlegen.Name = "textKindlegen";
            this.textKindlegen.Size = new System.Drawing.Size(210, 20);
            this.textKindlegen.TabIndex = 13;
            // 
            // buttonKindlegen
            // 
            this.buttonKindlegen.Location = new System.Drawing.Point(225, 98);
            this.buttonKindlegen.Name = "buttonKindlegen";
            this.buttonKindlegen.Size = new System.Drawing.Size(75, 23);
            this.buttonKindlegen.TabIndex = 14;
            this.buttonKindlegen.Text = "Browse...";
            this.buttonKindlegen.UseVisualStyleBackColor = true;
            this.buttonKindlegen.Click += new System.EventHandler(this.buttonKindlegen_Click);
            // 
            // checkKindlegen
            // 
            this.checkKindlegen.AutoSize = true;
            this.checkKindlegen.Location = new System.Drawing.Point(9, 75);
            this.checkKindlegen.Name = "checkKindlegen";
            this.checkKindlegen.Size = new System.Drawing.Size(143, 17);
            this.checkKindlegen.TabIndex = 1;
            this.checkKindlegen.Text = "Use Amazon's Kindlegen";
            this.checkKindlegen.UseVisualStyleBackColor = true;
            this.checkKindlegen.CheckedChanged += new System.EventHandler(this.checkKindlegen_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(300, 39);
            this.label6.TabIndex = 0;
            this.label6.Text = "If you use a Kindle, you can download and use Amazon's free \r\nKindlegen program, which can create cleaner documents \r\nthan Wordcycler's default functionality.";
            // 
            // groupFolders
            // 
            this.groupFolders.Controls.Add(this.labelNonSubscriber);
            this.groupFolders.Controls.Add(this.labelTimeOut);
            this.groupFolders.Controls.Add(this.labelLoading);
            this.groupFolders.Controls.Add(this.labelBadLogin);
            this.groupFolders.Controls.Add(this.comboSize);
            this.groupFolders.Controls.Add(this.labelDownload);
            this.groupFolders.Controls.Add(this.listFolders);
            this.groupFolders.Controls.Add(this.label5);
            this.groupFolders.Location = new System.Drawing.Point(6, 6);
            this.groupFolders.Name = "groupFolders";
            this.groupFolders.Size = new System.Drawing.Size(309, 177);
            this.groupFolders.TabIndex = 23;
            this.groupFolders.TabStop = false;
            this.groupFolders.Text = "Instapaper Folders";
            // 
            // labelTimeOut
            // 
            this.labelTimeOut.AutoSize = true;
            this.labelTimeOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTimeOut.Location = new System.Drawing.Point(186, 100);
            this.labelTimeOut.Name = "labelTimeOut";
            this.labelTimeOut.Size = new System.Drawing.Size(119, 39);
            this.labelTimeOut.TabIndex = 25;
            this.labelTimeOut.Text = "Instapaper is not \r\nresponding. Please \r\ntry again later.";
            this.labelTimeOut.Visible = false;
            // 
            // labelLoading
            // 
            this.labelLoading.AutoSize = true;
            this.labelLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLoading.Location = new System.Drawing.Point(186, 100);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(88, 13);
            this.labelLoading.TabIndex = 24;
            this.labelLoading.Text = "Loading folders...";
            this.labelLoading.Visible = false;
            // 
            // labelBadLogin
            // 
            this.labelBadLogin.AutoSize = true;
            this.labelBadLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBadLogin.Location = new System.Drawing.Point(186, 100);
            this.labelBadLogin.Name = "labelBadLogin";
            this.labelBadLogin.Size = new System.Drawing.Size(117, 65);
            this.labelBadLogin.TabIndex = 23;
            this.labelBadLogin.Text = "Cannot login to \r\nInstapaper. Please \r\ncheck your \r\nusername and \r\npassword.";
            this.labelBadLogin.Visible = false;
            // 
            // comboSize
            // 
            this.comboSize.FormattingEnabled = true;
            this.comboSize.Items.AddRange(new object[] {
            "Individual Articles",
            "All-In-One Bundle"});
            this.comboSize.Location = new System.Drawing.Point(186, 72);
            this.comboSize.Name = "comboSize";
            this.comboSize.Size = new System.Drawing.Size(117, 21);
            this.comboSize.TabIndex = 22;
            // 
            // labelDownload
            // 
            this.labelDownload.AutoSize = true;
            this.labelDownload.Location = new System.Drawing.Point(183, 56);
            this.labelDownload.Name = "labelDownload";
            this.labelDownload.Size = new System.Drawing.Size(81, 13);
            this.labelDownload.TabIndex = 21;
            this.labelDownload.Text = "Download Size:";
            // 
            // listFolders
            // 
            this.listFolders.FormattingEnabled = true;
            this.listFolders.Location = new System.Drawing.Point(10, 56);
            this.listFolders.Name = "listFolders";
            this.listFolders.Size = new System.Drawing.Size(170, 109);
            this.listFolders.TabIndex = 18;
            this.listFolders.ThreeDCheckBoxes = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(310, 26);
            this.label5.TabIndex = 17;
            this.label5.Text = "By default, Wordcycler syncs with the main \"Read Later\" folder. \r\nYou can sync other folders by checking them below.";
            // 
            // labelNonSubscriber
            // 
            this.labelNonSubscriber.AutoSize = true;
            this.labelNonSubscriber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNonSubscriber.Location = new System.Drawing.Point(186, 100);
            this.labelNonSubscriber.Name = "labelNonSubscriber";
            this.labelNonSubscriber.Size = new System.Drawing.Size(121, 39);
            this.labelNonSubscriber.TabIndex = 26;
            this.labelNonSubscriber.Text = "Instapaper account\r\nis not a subscription\r\naccount.";
            this.labelNonSubscriber.Visible = false;
            // 
            // OptionsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(348, 457);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wordcycler Options";
            this.syncingBox.ResumeLayout(false);
            this.syncingBox.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabInstapaper.ResumeLayout(false);
            this.boxCredentials.ResumeLayout(false);
            this.boxCredentials.PerformLayout();
            this.tabReader.ResumeLayout(false);
            this.boxFormat.ResumeLayout(false);
            this.boxFormat.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupFolder.ResumeLayout(false);
            this.groupFolder.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.groupKindlegen.ResumeLayout(false);
            this.groupKindlegen.PerformLayout();
            this.groupFolders.ResumeLayout(false);
            this.groupFolders.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox username;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.CheckBox boxSyncOnInsert;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox boxEjectAutomatically;
        private System.Windows.Forms.GroupBox syncingBox;
        private System.Windows.Forms.ComboBox driveLetterBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.TextBox location;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabInstapaper;
        private System.Windows.Forms.TabPage tabReader;
        private System.Windows.Forms.GroupBox boxCredentials;
        private System.Windows.Forms.GroupBox groupFolder;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelExplaination;
        private System.Windows.Forms.GroupBox boxFormat;
        private System.Windows.Forms.RadioButton radioEpub;
        private System.Windows.Forms.RadioButton radioMobi;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.GroupBox groupFolders;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupKindlegen;
        private System.Windows.Forms.TextBox textKindlegen;
        private System.Windows.Forms.Button buttonKindlegen;
        private System.Windows.Forms.CheckBox checkKindlegen;
        private System.Windows.Forms.LinkLabel linkKindlegen;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckedListBox listFolders;
        private System.Windows.Forms.Label labelDownload;
        private System.Windows.Forms.ComboBox comboSize;
        private System.Windows.Forms.Label labelBadLogin;
        private System.Windows.Forms.Label labelLoading;
        private System.Windows.Forms.Label labelTimeOut;
        private System.Windows.Forms.LinkLabel linkHelp;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labelNonSubscriber;
    }
}
