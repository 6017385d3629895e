/*
 * Main window of a drive backup tool that keeps running in the system tray. It builds one group
 * box per drive ident passed to AddDriveGroupBoxMethod and runs that drive's backup on its own
 * BackgroundWorker. Every child control is named with "_" plus the ident, and handlers find the
 * controls again by that name. StartBackupMethod packs the drive's controls into a WorkerArguments
 * object, and DriveBackupWorkerDoWork registers a SyncMethods run in syncMethods. The progress and
 * completion handlers then update and reset those controls on the UI thread. Closing only hides
 * the window until an exit item sets Root.IsShuttingDown, and SetText reapplies the current
 * language here and in the open diff, rule and update windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using DE.Oneshell;
using DE.Oneshell.Collections.Generic;
using DE.Oneshell.Diagnostics;
using DE.Oneshell.Utilities;
using DE.Oneshell.Windows.Forms;
using Microsoft.Win32;

namespace SimpleDriveBackup
{
    public class Mainmenu : Form
    {
        /// <summary>
        /// The five delegate types match the signatures of AddDriveGroupBoxMethod,
        /// RemoveDriveGroupBoxMethod, UpdateDriveGroupBoxMethod, StartBackupMethod and
        /// AddLanguageMethod, and the constructor stores those methods in the matching public
        /// fields.
        /// </summary>
        public delegate void AddDriveGroupBox(string ident, string uuid);

        public delegate void RemoveDriveGroupBox(string ident);

        public delegate void UpdateDriveGroupBox(string ident, string uuid);

        public delegate void StartBackup(string ident);

        public delegate void AddLanguage(string ident, string language);

        /// <summary>
        /// The user's Personal folder, then the platform separator, then "SimpleDriveBackup". The
        /// constructor creates this directory when it does not exist yet.
        /// </summary>
        public String SimpleDriveBackupFolder =
            System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar +
            "SimpleDriveBackup";        

        // include the info form
        public Infofeld info;

        // include the update form
        public Updatefeld update;
        /// <summary>
        /// Set once in the constructor. These fields are public, so code outside the form can reach
        /// these methods, including the private StartBackupMethod.
        /// </summary>
        public AddDriveGroupBox myDelegateAddDriveGroupBox;
        public RemoveDriveGroupBox myDelegateRemoveDriveGroupBox;
        public UpdateDriveGroupBox myDelegateUpdateDriveGroupBox;
        public StartBackup myDelegateStartBackup;
        public AddLanguage myDelegateAddLanguage;
        /// <summary>
        /// Idents of the drives that currently have a group box. MoveDriveGroupBoxes stacks the
        /// boxes in the order this collection enumerates them, and AddDriveGroupBoxMethod uses it
        /// to reject an ident it already shows.
        /// </summary>
        public StringArray myDrives = new StringArray();
        private IContainer components;
        private ToolStripMenuItem languageToolStripMenuItem;

        // all available languages
        public Dictionary<string, ToolStripMenuItem> availLanguages = new Dictionary<string, ToolStripMenuItem>();
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem aufAktualisierungPrüfenToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private BackgroundWorker showAllDrivesBackgroundWorker;
        private ToolStripMenuItem spracheToolStripMenuItem;

        /// <summary>
        /// One BackgroundWorker per drive ident. It is created together with the group box, removed
        /// together with it, and looked up here by StartBackupMethod.
        /// </summary>
        private Dictionary<string, BackgroundWorker> driveWorker = new Dictionary<string, BackgroundWorker>();
        private ToolTip toolTip1;
        /// <summary>
        /// These control fields are reassigned on every AddDriveGroupBoxMethod call, so they only
        /// ever point at the most recently added drive. Other methods find a drive's controls
        /// through Controls by name instead.
        /// </summary>
        private Label driveDuration;
        private Button driveBackupOpen;
        private Button driveOpen;
        private Button driveScan;
        private Button driveBackup;
        private Button driveBackupStop;
        private ProgressBar driveProgressBar;
        private Label driveStatus;
        private Label driveUUID;
        private Label driveName;
        private GroupBox driveGroupBox;
        private Button driveSettings;
        private BackgroundWorker driveBackupWorker;

        /// <summary>
        /// Maps a drive ident to its running SyncMethods. Worker threads add entries and UI
        /// handlers read or remove them, so every access locks this dictionary. An entry lives from
        /// the start of DoWork until RunWorkerCompleted.
        /// </summary>
        private Dictionary<string, SyncMethods> syncMethods = new Dictionary<string, SyncMethods>();

        // Use the system tray
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStripNotifyIcon;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem dateiToolStripMenuItem;
        private ToolStripMenuItem beendenToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem extrasToolStripMenuItem;
        private ToolStripMenuItem überSimpleDriveBackupToolStripMenuItem;
        private ToolStripMenuItem überSimpleDriveBackupToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem alleLAufwerkeToolStripMenuItem;

        public Mainmenu()
        {
            InitializeComponent();

            if (!Directory.Exists(SimpleDriveBackupFolder))
            {
                Directory.CreateDirectory(SimpleDriveBackupFolder);
            }

            Program.MainForm = this;

            // Each field is bound to this instance's method, so a call through it acts on this
            // form's controls and collections.
            myDelegateAddDriveGroupBox = AddDriveGroupBoxMethod;
            myDelegateRemoveDriveGroupBox = RemoveDriveGroupBoxMethod;
            myDelegateUpdateDriveGroupBox = UpdateDriveGroupBoxMethod;
            myDelegateStartBackup = StartBackupMethod;
            myDelegateAddLanguage = AddLanguageMethod;

            // Initialisiere das Menü und die Form mit allen Textwerten
            SetText();

            // This replaces the process-wide certificate check. From here on every HTTPS request
            // made through ServicePointManager, not only the update check, is accepted only when
            // the server certificate's hash string equals the fixed value in
            // CheckCustomCertifcate, whatever sslPolicyErrors or the chain say.
            ServicePointManager.ServerCertificateValidationCallback = CheckCustomCertifcate;
        }

        // Diese Methode ist verantwortlich für die Zertifikatsprüfung bei der Aktualisierungsprüfung
        private bool CheckCustomCertifcate(object sender, X509Certificate certification, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            //Wenn wir den Hash vergleichen und diesen mit dem Zertifikat nicht übereinstimmmt dann verwerfen wir als Client die Verbindung
            if (certification.GetCertHashString().Equals("236E782D575F93004750C6E92DABD50BB43B69BD"))
            {
                //Der richtige Public-Key, hier können wir den Request nun durchlassen
                return true;
            }
            //Zertifikat ist nicht gültig - wir.. brechen die Verbindung ab
            return false;
        }

        // Hier beginnt die Methodensteuerung

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Shows the window again after Form1_FormClosing hid it. A double click on the tray
            // icon does the same.
            Visible = true;
        }

        /// <summary>
        /// IsShuttingDown has to be set before Application.Exit. While it is false, Form1_FormClosing
        /// cancels every close and only hides the window. beendenToolStripMenuItem_Click repeats
        /// these steps, so keep both in step.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Befreie den Mutex
            Root._mutex.ReleaseMutex();

            // Sage beendet das Programm zu einem zeitkritischen Startpunkt
            Root.IsShuttingDown = true;

            // Entferne das Systemtraymenü
            notifyIcon1.Dispose();

            // Beende das Programm
            Application.Exit();
        }

        /// <summary>
        /// Any close request is cancelled while Root.IsShuttingDown is false, and the form is
        /// hidden instead. The process therefore stays alive with only the tray icon until one of
        /// the two exit items runs.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!Root.IsShuttingDown)
            {
                Visible = false;
                e.Cancel = true;
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Visible = true;
        }

        /// <summary>
        /// File menu counterpart of the tray's exit item. Disposing notifyIcon1 takes the icon out
        /// of the tray before the message loop ends.
        /// </summary>
        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Befreie den Mutex
            Root._mutex.ReleaseMutex();

            // Sage beendet das Programm zu einem zeitkritischen Startpunkt
            Root.IsShuttingDown = true;

            // Entferne das Systemtraymenü
            notifyIcon1.Dispose();

            // Beende das Programm
            Application.Exit();
        }

        /// <summary>
        /// Root.IsInfofeldActive decides between creating a new Infofeld and restoring the one held
        /// in info. Both About items share that flag and field, so these handlers never create a
        /// second window while the flag is set.
        /// </summary>
        private void überSimpleDriveBackupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Root.IsInfofeldActive)
            {
                Root.IsInfofeldActive = true;
                info = new Infofeld();
                info.Show();
            }
            else
            {
                info.WindowState = FormWindowState.Normal;
                info.Focus();
            }
        }

        /// <summary>
        /// Tray menu twin of the handler above, with the same flag and the same window.
        /// </summary>
        private void überSimpleDriveBackupToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (!Root.IsInfofeldActive)
            {
                Root.IsInfofeldActive = true;
                info = new Infofeld();
                info.Show();
            }
            else
            {
                info.WindowState = FormWindowState.Normal;
                info.Focus();
            }
        }

        /// <summary>
        /// Stacks the boxes from top to bottom: the first at y = 28 and each next one 192 pixels
        /// lower. The third drive lands at 28 + 2 × 192 = 412, and with a box height of 187 this
        /// leaves a 5 pixel gap. Every ident in myDrives must have its box in Controls, or the
        /// lookup returns null.
        /// </summary>
        public void MoveDriveGroupBoxes()
        {
            int lastY = 28;

            foreach (string drive in myDrives)
            {
                Controls["driveGroupBox_" + drive].Location = new Point(13, lastY);
                lastY = lastY + 192;
            }
        }

        /// <summary>
        /// Does nothing for an ident without a box. The UUID is read from the box's label before
        /// RemoveByKey, because GetUUID can no longer find it once the box is gone. The remaining
        /// boxes are then moved up to close the gap.
        /// </summary>
        public void RemoveDriveGroupBoxMethod(string ident)
        {
            if (Controls.ContainsKey("driveGroupBox_" + ident))
            {
                myDrives.Remove(ident);
                driveWorker.Remove(ident);
                Program.diffForms.Remove(GetUUID(ident));

                Controls.RemoveByKey("driveGroupBox_" + ident);
                MoveDriveGroupBoxes();
            }
        }

        /// <summary>
        /// Takes the last character of the button's name, so "driveScan_e" gives "e". This holds
        /// only while every ident is a single character.
        /// </summary>
        private string GetIdent(Object sender)
        {
            return (((Button) sender).Name.Substring(((Button) sender).Name.Length-1, 1));
        }

        /// <summary>
        /// Resolves the button's ident and then reads the UUID from that drive's driveUUID label.
        /// It fails with a null reference when the group box is no longer in Controls.
        /// </summary>
        private string GetUUID(Object sender)
        {
            string ident = GetIdent(sender);
            return (this.Controls["driveGroupBox_" + ident].Controls["driveUUID_" + ident].Text);
        }

        /// <summary>
        /// Same label lookup, starting from an ident that is already known.
        /// </summary>
        private string GetUUID(string ident)
        {
            return (this.Controls["driveGroupBox_" + ident].Controls["driveUUID_" + ident].Text);
        }

        /// <summary>
        /// Runs from the constructor, before any drive box exists, and again after each language
        /// change. It rewrites the menu texts and each drive's tooltips, then has every open
        /// DiffForm and RuleForm refresh through Invoke.
        /// </summary>
        public void SetText()
        {
            dateiToolStripMenuItem.Text = Lng.GetValue("MainFile");
            extrasToolStripMenuItem.Text = Lng.GetValue("MainExtras");
            toolStripMenuItem3.Text = Lng.GetValue("MainHelp");

            beendenToolStripMenuItem.Text = Lng.GetValue("MainClose");
            toolStripMenuItem2.Text = Lng.GetValue("MainClose");
            überSimpleDriveBackupToolStripMenuItem1.Text = String.Format(Lng.GetValue("MainAbout"), Root.ProductName);
            überSimpleDriveBackupToolStripMenuItem.Text = String.Format(Lng.GetValue("MainAbout"), Root.ProductName);
            alleLAufwerkeToolStripMenuItem.Text = Lng.GetValue("MainAllDrives");
            toolStripMenuItem1.Text = String.Format(Lng.GetValue("MainOpenSDB"), Root.ProductName);
            spracheToolStripMenuItem.Text = Lng.GetValue("MainLanguage");
            aufAktualisierungPrüfenToolStripMenuItem.Text = Lng.GetValue("MainUpdate");

            foreach (string drive in myDrives)
            {
                toolTip1.SetToolTip(Controls["driveGroupBox_" + drive].Controls["driveBackupOpen_" + drive],
                    Lng.GetValue("MainOpenBackup"));
                toolTip1.SetToolTip(Controls["driveGroupBox_" + drive].Controls["driveOpen_" + drive],
                    Lng.GetValue("MainOpenSource"));
                toolTip1.SetToolTip(Controls["driveGroupBox_" + drive].Controls["driveBackup_" + drive],
                    Lng.GetValue("MainStartBackup"));
                toolTip1.SetToolTip(Controls["driveGroupBox_" + drive].Controls["driveScan_" + drive],
                    Lng.GetValue("MainStartDiff"));
                toolTip1.SetToolTip(Controls["driveGroupBox_" + drive].Controls["driveSettings_" + drive],
                    Lng.GetValue("MainOpenSettings"));
            }

            foreach (DiffForm diffForm in Program.diffForms.Values)
            {
                diffForm.Invoke(diffForm.myDelegateSetText);
            }

            foreach (RuleForm ruleForm in Program.ruleForms.Values)
            {
                ruleForm.Invoke(ruleForm.myDelegateSetText);
            }

            // The update window's texts depend on how the last check ended. Its Error and
            // NewVersionAvail flags choose the same message pair that
            // AufAktualisierungPrüfenToolStripMenuItemClick chose, now in the new language.
            if (Root.IsUpdatefeldActive)
            {
                update.DownloadText = Lng.GetValue("UpdateDownload");
                update.WhatIsNewText = Lng.GetValue("UpdateWhatIsNew");
                update.AbortText = Lng.GetValue("UpdateAbort");
                update.OkText = Lng.GetValue("UpdateOk");
                update.TitleText = Lng.GetValue("UpdateTitle");

                if (!update.Error)
                {
                    if (!update.NewVersionAvail)
                    {
                        update.InformationText = Lng.GetValue("UpdateInformationNotNew");
                        update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationNotNew");
                    }
                    else
                    {
                        update.InformationText = String.Format(Lng.GetValue("UpdateInformationNew"), UpdateInfo.Version);
                        update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationNew");
                    }
                }
                else
                {
                    update.InformationText = Lng.GetValue("UpdateInformationError");
                    update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationError");
                }

                update.Invoke(update.myDelegateSetText);
            }
        }

        /// <summary>
        /// Config.GetRule runs even for an ident that is already shown. The early return keeps
        /// myDrives and driveWorker in step, so driveWorker.Add below never meets an existing key.
        /// </summary>
        public void AddDriveGroupBoxMethod(string ident, string uuid)
        {
            Rule rule = Config.GetRule(uuid);

            if (myDrives.Contains(ident))
            {
                return;
            }

            // The ident is recorded before the controls are built. MoveDriveGroupBoxes at the end
            // therefore includes the new box, which is why the box must already be in Controls by
            // then.
            myDrives.Add(ident);

            driveDuration = new Label();
            driveBackupOpen = new Button();
            driveOpen = new Button();
            driveScan = new Button();
            driveBackup = new Button();
            driveBackupStop = new Button();
            driveProgressBar = new ProgressBar();
            driveStatus = new Label();
            driveUUID = new Label();
            driveName = new Label();
            driveGroupBox = new GroupBox();
            driveSettings = new Button();

            // Each drive gets its own worker, so backups on different drives can run at the same
            // time. They still share syncMethods and its lock.
            driveBackupWorker = new BackgroundWorker();
            driveWorker.Add(ident, driveBackupWorker);
            driveGroupBox.SuspendLayout();
            driveGroupBox.Controls.Add(driveDuration);
            driveGroupBox.Controls.Add(driveStatus);
            driveGroupBox.Controls.Add(driveProgressBar);
            driveGroupBox.Controls.Add(driveBackup);
            driveGroupBox.Controls.Add(driveBackupStop);
            driveGroupBox.Controls.Add(driveScan);
            driveGroupBox.Controls.Add(driveOpen);
            driveGroupBox.Controls.Add(driveBackupOpen);
            driveGroupBox.Controls.Add(driveUUID);
            driveGroupBox.Controls.Add(driveName);
            driveGroupBox.Controls.Add(driveSettings);

            //
            // driveDuration
            //
            driveDuration.Location = new Point(362, 122);
            driveDuration.Name = "driveDuration_" + ident;
            driveDuration.Size = new Size(157, 23);
            driveDuration.TabIndex = 9;
            driveDuration.Visible = false;
            driveDuration.TextAlign = ContentAlignment.TopRight;
            //
            // driveStatus
            //
            driveStatus.Location = new Point(7, 122);
            driveStatus.Name = "driveStatus_" + ident;
            driveStatus.Size = new Size(349, 23);
            driveStatus.TabIndex = 8;
            driveStatus.Visible = false;
            //
            // driveProgressBar
            //
            driveProgressBar.Location = new Point(7, 92);
            driveProgressBar.Name = "driveProgressBar_" + ident;
            driveProgressBar.Size = new Size(512, 23);
            driveProgressBar.TabIndex = 7;
            driveProgressBar.Visible = false;
            //
            // driveBackup
            //
            driveBackup.Image = Icons.start_sync;
            driveBackup.Location = new Point(45, 149);
            driveBackup.Name = "driveBackup_" + ident;
            driveBackup.Size = new Size(32, 32);
            driveBackup.TabIndex = 6;
            driveBackup.UseVisualStyleBackColor = true;
            driveBackup.Click += DriveBackupClick;
            toolTip1.SetToolTip(driveBackup, Lng.GetValue("MainStartBackup"));
            
            //
            // driveBackupStop_
            //
            driveBackupStop.Image = Icons.stop;
            driveBackupStop.Location = new Point(83, 149);
            driveBackupStop.Name = "driveBackupStop_" + ident;
            driveBackupStop.Size = new Size(32, 32);
            driveBackupStop.TabIndex = 6;
            driveBackupStop.UseVisualStyleBackColor = true;
            driveBackupStop.Visible = false;
            driveBackupStop.Click += DriveBackupStopClick;
            toolTip1.SetToolTip(driveBackupStop, Lng.GetValue("MainStopBackup"));
            //
            // driveScan
            //
            driveScan.Image = Icons.scan;
            driveScan.Location = new Point(7, 149);
            driveScan.Name = "driveScan_" + ident;
            driveScan.Size = new Size(32, 32);
            driveScan.TabIndex = 5;
            driveScan.Tag = "";
            driveScan.UseVisualStyleBackColor = true;
            driveScan.Click += DriveScanClick;
            toolTip1.SetToolTip(driveScan, Lng.GetValue("MainStartDiff"));
            //
            // driveOpen
            //
            driveOpen.Image = Icons.drive_dir;
            driveOpen.Location = new Point(411, 149);
            driveOpen.Name = "driveOpen_" + ident;
            driveOpen.Size = new Size(32, 32);
            driveOpen.TabIndex = 4;
            driveOpen.UseVisualStyleBackColor = true;
            driveOpen.Click += DriveOpenClick;
            toolTip1.SetToolTip(driveOpen, Lng.GetValue("MainOpenSource"));
            //
            // driveBackupOpen
            //
            driveBackupOpen.Image = Icons.backup_dir;
            driveBackupOpen.Location = new Point(449, 149);
            driveBackupOpen.Name = "driveBackupOpen_" + ident;
            driveBackupOpen.Size = new Size(32, 32);
            driveBackupOpen.TabIndex = 3;
            driveBackupOpen.UseVisualStyleBackColor = true;
            driveBackupOpen.Click += DriveBackupOpenClick;
            toolTip1.SetToolTip(driveBackupOpen, Lng.GetValue("MainOpenBackup"));
            //
            // driveUUID
            //
            driveUUID.Location = new Point(7, 58);
            driveUUID.Name = "driveUUID_" + ident;
            driveUUID.Size = new Size(512, 20);
            driveUUID.TabIndex = 2;
            // GetUUID later reads this text back, which makes the label the only link from a box
            // to its rule.
            driveUUID.Text = rule.UUID;
            driveUUID.TextAlign = ContentAlignment.MiddleLeft;
            //
            // driveName
            //
            driveName.Font = new Font("Microsoft Sans Serif", 25.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            driveName.Location = new Point(7, 20);
            driveName.Name = "driveName_" + ident;
            driveName.Size = new Size(512, 38);
            driveName.TabIndex = 1;
            driveName.Text = rule.Name;
            driveName.TextAlign = ContentAlignment.MiddleLeft;
            //
            // driveSettings
            //
            driveSettings.Image = Icons.config;
            driveSettings.Location = new Point(487, 149);
            driveSettings.Name = "driveSettings_" + ident;
            driveSettings.Size = new Size(32, 32);
            driveSettings.TabIndex = 0;
            driveSettings.UseVisualStyleBackColor = true;
            driveSettings.Click += DriveRuleClick;
            toolTip1.SetToolTip(driveSettings, Lng.GetValue("MainOpenSettings"));
            //
            // driveGroupBox
            //
            driveGroupBox.Location = new Point(13, 28);
            driveGroupBox.Name = "driveGroupBox_" + ident;
            driveGroupBox.Size = new Size(525, 187);
            driveGroupBox.TabIndex = 12;
            driveGroupBox.TabStop = false;
            // 
            // driveBackupWorker
            // 
            driveBackupWorker.WorkerReportsProgress = true;
            // Cancellation is enabled, but the stop button on this form sets stopSync in
            // syncMethods rather than calling CancelAsync.
            driveBackupWorker.WorkerSupportsCancellation = true;
            driveBackupWorker.DoWork += DriveBackupWorkerDoWork;
            driveBackupWorker.ProgressChanged += DriveBackupWorkerProgressChanged;
            driveBackupWorker.RunWorkerCompleted += DriveBackupWorkerRunWorkerCompleted;

            // This must come before MoveDriveGroupBoxes, which looks up a box for every ident in
            // myDrives.
            Controls.Add(driveGroupBox);

            driveGroupBox.ResumeLayout(false);

            MoveDriveGroupBoxes();
        }

        // Action that must be performed on the UI thread
        public void UpdateDriveGroupBoxMethod(string ident, string uuid)
        {
            // When a box shows this rule's UUID, its name is refreshed. The box is removed once
            // the rule is inactive, unless Program.ShowAll is set.
            Rule rule = Config.GetRule(uuid);

            if ((Controls.ContainsKey("driveGroupBox_" + ident) &&
                 Controls["driveGroupBox_" + ident].Controls["driveUUID_" + ident].Text == rule.UUID))
            {
                Controls["driveGroupBox_" + ident].Controls["driveName_" + ident].Text = rule.Name;

                if (!rule.Active && !Program.ShowAll)
                {
                    RemoveDriveGroupBoxMethod(ident);
                }
            }
            else
            {
                if (rule.Active || Program.ShowAll)
                {
                    string drive = ident.ToUpper();

                    // With no matching box, one is added only for an active rule, or when ShowAll
                    // is set, and only when a file named by the rule UUID sits in the drive's
                    // root. Ident "e" checks "E:\" followed by the UUID.
                    if (File.Exists(drive + ":" + Path.DirectorySeparatorChar + rule.UUID))
                    {
                        AddDriveGroupBoxMethod(ident, rule.UUID);
                    }
                }
            }
        }

        private void Button1Click(object sender, EventArgs e)
        {
            
        }

        // Starte Diff-Vergleich
        private void DriveScanClick(object sender, EventArgs e)
        {
            // One DiffForm per rule UUID. The lookup in Program.diffForms decides between opening
            // a new form for this rule and ident and restoring the one already open.
            string ident = GetIdent(sender);
            Rule rule = Config.GetRule(GetUUID(ident));

            if (!Program.diffForms.ContainsKey(rule.UUID))
            {
                DiffForm df = new DiffForm();
                df.rule = rule;
                df.ident = ident;
                df.Show();
            }
            else
            {
                Program.diffForms[rule.UUID].WindowState = FormWindowState.Normal;
                Program.diffForms[rule.UUID].Focus();
            }
        }



        private void StartBackupMethod(string ident)
        {
            // wa carries the ident, the UUID and this drive's controls to the worker and back. The
            // progress and completion handlers touch the controls only through wa, never by name.
            WorkerArguments wa = new WorkerArguments();
            wa.ident = ident;
            wa.uuid = GetUUID(wa.ident);

            //Given the UUID of Rule, check the associated 
            //DiffForm ready flag
            if (Program.diffForms.ContainsKey(wa.uuid))
            {
                // Returns silently while the drive's DiffForm is busy. DriveBackupClick shows a
                // message for this same case before it calls this method.
                if (!Program.diffForms[wa.uuid].ready)
                {
                    return;
                }
            }

            // DeActivate Buttons
            wa.driveBackupButton = (Button)Controls["driveGroupBox_" + wa.ident].Controls["driveBackup_" + wa.ident];
            wa.driveBackupStopButton = (Button)Controls["driveGroupBox_" + wa.ident].Controls["driveBackupStop_" + wa.ident];
            wa.driveScanButton = (Button) Controls["driveGroupBox_" + wa.ident].Controls["driveScan_" + wa.ident];
            wa.driveSettingsButton = (Button) Controls["driveGroupBox_" + wa.ident].Controls["driveSettings_" + wa.ident];
            wa.driveProgressBar = (ProgressBar) Controls["driveGroupBox_" + wa.ident].Controls["driveProgressBar_" + wa.ident];
            wa.driveDuration = (Label)Controls["driveGroupBox_" + wa.ident].Controls["driveDuration_" + wa.ident];
            wa.driveStatus = (Label) Controls["driveGroupBox_" + wa.ident].Controls["driveStatus_" + wa.ident];

            // Backup, scan and settings stay disabled until DriveBackupWorkerRunWorkerCompleted
            // enables them again. This keeps the backup button from starting the worker while it
            // is busy.
            wa.driveBackupButton.Enabled = false;
            wa.driveBackupStopButton.Visible = true;
            wa.driveScanButton.Enabled = false;
            wa.driveSettingsButton.Enabled = false;
            wa.driveProgressBar.Visible = true;
            wa.driveProgressBar.Value = 0;
            wa.driveDuration.Visible = true;
            wa.driveStatus.Visible = true;

            // RunWorkerAsync throws when this drive's worker is still running, so the worker must
            // be idle here.
            driveWorker[wa.ident].RunWorkerAsync(wa);
        }

        private void DriveBackupStopClick(object sender, EventArgs e)
        {
            string ident = GetIdent(sender);
            // Takes the same lock the worker uses to add the entry and the completion handler uses
            // to remove it. The stop button is visible only while a run is in progress.
            lock (syncMethods)
                syncMethods[ident].stopSync = true;
        }

        // Starte Backup 
        private void DriveBackupClick(object sender, EventArgs e)
        {
            string ident = GetIdent(sender);
            string uuid = GetUUID(ident);

            //Given the UUID of Rule, check the associated 
            //DiffForm ready flag
            if (Program.diffForms.ContainsKey(uuid))
            {
                // Tells the user that a diff is still running instead of starting a backup.
                // Without a DiffForm for this UUID the backup starts directly.
                if (!Program.diffForms[uuid].ready)
                {
                    MessageBox.Show(Lng.GetValue("DiffIsOnWork"), Lng.GetValue("DiffInProgress"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            StartBackupMethod(ident);
        }

        // Öffne die Regeleinstellungen
        private void DriveRuleClick(object sender, EventArgs e)
        {
            // One RuleForm per rule UUID, following the same open-or-restore pattern as the scan
            // button.
            Rule rule = Config.GetRule(GetUUID(sender));
            string ident = GetIdent(sender);

            if (!Program.ruleForms.ContainsKey(rule.UUID))
            {
                RuleForm rf = new RuleForm();
                rf.rule = rule;
                rf.ident = ident;
                rf.Show();
            }
            else
            {
                Program.ruleForms[rule.UUID].WindowState = FormWindowState.Normal;
                Program.ruleForms[rule.UUID].Focus();
            }
        }

        // Öffne das Backupverzeichnis
        private void DriveBackupOpenClick(object sender, EventArgs e)
        {
            Rule rule = Config.GetRule(GetUUID(sender));

            // Starts Explorer from the %windir% folder, with the rule's Target as its argument.
            MyProcess.StartProcess(
                System.Environment.GetEnvironmentVariable("windir") + System.IO.Path.DirectorySeparatorChar +
                "explorer.exe", rule.Target, false);
        }

        // Öffne die Quelle des Backups
        private void DriveOpenClick(object sender, EventArgs e)
        {
            string ident = GetIdent(sender);
            // The ident becomes a drive root: "e" opens "E:\".
            string drive = ident.ToUpper();
            MyProcess.StartProcess(
                System.Environment.GetEnvironmentVariable("windir") + System.IO.Path.DirectorySeparatorChar +
                "explorer.exe", drive + ":" + System.IO.Path.DirectorySeparatorChar, false);
        }

        // Starte die Anwendung wenn alles geladen ist
        private void Form1Load(object sender, EventArgs e)
        {
            // Starte die Suche nach allen aktuellen Laufwerken
            showAllDrivesBackgroundWorker.RunWorkerAsync();

            // Starte den Hintergrundprozess für das Scannen nach Laufwerken
            Program.StartLogicalDrives();

            // Runs after both drive scans have been started.
            Program.SetLanguages();

            // These are static events, so they keep a reference to this form for as long as it
            // stays subscribed.
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLogon:
                    break;
                case SessionSwitchReason.SessionLogoff:
                    break;
                case SessionSwitchReason.SessionLock:
                    break;
                case SessionSwitchReason.SessionUnlock:
                    break;
            }
        }

        private void AlleLAufwerkeToolStripMenuItemClick(object sender, EventArgs e)
        {
            // AddLogicalDrives runs synchronously on the UI thread here. The item is disabled for
            // that time, and ShowAll is set first so the drive pass sees the new setting.
            alleLAufwerkeToolStripMenuItem.Checked = !alleLAufwerkeToolStripMenuItem.Checked;
            alleLAufwerkeToolStripMenuItem.Enabled = false;
            Program.ShowAll = alleLAufwerkeToolStripMenuItem.Checked;
            Program.AddLogicalDrives();
            alleLAufwerkeToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// The item's Name holds the ident, which LanguageToolStripMenuItemClick copies into
        /// Config.Language. The current language is checked and disabled so it cannot be picked
        /// again. A second call with the same ident throws in availLanguages.Add after the item is
        /// already in the menu.
        /// </summary>
        public void AddLanguageMethod(string ident, string language)
        {
            languageToolStripMenuItem = new ToolStripMenuItem();
            languageToolStripMenuItem.Name = ident;
            languageToolStripMenuItem.Size = new Size(152, 22);
            languageToolStripMenuItem.Text = language;
            languageToolStripMenuItem.Click += LanguageToolStripMenuItemClick;
            if (Config.Language == ident)
            {
                languageToolStripMenuItem.Checked = true;
                languageToolStripMenuItem.Enabled = false;
            }
            spracheToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {languageToolStripMenuItem});

            availLanguages.Add(ident, languageToolStripMenuItem);
        }

        private void LanguageToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The new language is written to Config before ReadLng, and ReadLng is called with it
            // in place.
            string oldLanguage = Config.Language;
            // Set the requested language
            Config.Language = ((ToolStripMenuItem) sender).Name;

            // On success the checks move to the new item, every text is rewritten and
            // Config.CreateNew is called. On failure the old language is put back and nothing else
            // changes.
            if (Lng.ReadLng())
            {
                foreach (string key in availLanguages.Keys)
                {
                    if (Config.Language == availLanguages[key].Name)
                    {
                        availLanguages[key].Checked = true;
                        availLanguages[key].Enabled = false;
                    }
                    else
                    {
                        availLanguages[key].Checked = false;
                        availLanguages[key].Enabled = true;
                    }
                }

                SetText();
                Config.CreateNew();
            }
            else
            {
                Config.Language = oldLanguage;
            }
        }

        /// <summary>
        /// Runs on a worker thread. The ident is registered in syncMethods first so the stop button
        /// can reach this run. That Add throws if a previous run's entry was not yet removed.
        /// GetDiff comes before StartBackup. An error is kept in wa, because RunWorkerCompleted
        /// could not read the result after DoWork threw.
        /// </summary>
        private void DriveBackupWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            WorkerArguments wa = (WorkerArguments) e.Argument;
            BackgroundWorker worker = (BackgroundWorker) sender;

            try
            {
                SyncMethods syncMethods = new SyncMethods(wa.ident, wa.uuid);
                // Two drives' workers and the UI thread use this dictionary.
                lock (this.syncMethods)
                    this.syncMethods.Add(wa.ident, syncMethods);

                syncMethods.worker = worker;
                syncMethods.wa = wa;

                syncMethods.GetDiff();
                syncMethods.StartBackup();

                // Delays RunWorkerCompleted, which hides the progress controls, so the last
                // reported status stays on screen for about two seconds.
                Thread.Sleep(2000);
            }
            catch (Exception ex)
            {
                wa.error = ex;
            }

            // Set on both paths, so RunWorkerCompleted always gets wa back, either with or without
            // an error.
            e.Result = wa;
        }

        private void DriveBackupWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. UserState must be the WorkerArguments, and ProgressPercentage
            // must lie within the bar's range (0 to 100 by default), or setting Value throws.
            WorkerArguments wa = (WorkerArguments) e.UserState;

            wa.driveProgressBar.Value = e.ProgressPercentage;
            wa.driveStatus.Text = wa.status;
            wa.driveDuration.Text = wa.duration;
        }

        private void DriveBackupWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Each reset below goes through wa, so it only affects the drive whose run just ended.
            WorkerArguments wa = (WorkerArguments) e.Result;

            if (wa.error != null)
            {
                // MessageBox.Show blocks, so the buttons come back and the syncMethods entry is
                // removed only after the user closes the box.
                MessageBox.Show(wa.error.Message);
            }

            // Aktiviere die Buttons
            wa.driveBackupButton.Enabled = true;
            wa.driveBackupStopButton.Visible = false;
            wa.driveScanButton.Enabled = true;
            wa.driveSettingsButton.Enabled = true;
            wa.driveProgressBar.Visible = false;
            wa.driveDuration.Visible = false;
            wa.driveProgressBar.Value = 0;
            wa.driveStatus.Visible = false;
            wa.driveStatus.Text = Lng.GetValue("SyncInitialize");
            wa.driveDuration.Text = "";

            // Removing the entry lets the next run for this ident add a new one without a
            // duplicate key.
            lock (syncMethods)
                syncMethods.Remove(wa.ident);
        }

        private void ShowAllDrivesBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // The menu item belongs to the UI thread.
            Invoke((MethodInvoker) delegate
            {
                alleLAufwerkeToolStripMenuItem.Enabled = false;
                Program.ShowAll = alleLAufwerkeToolStripMenuItem.Checked;
            });
            // Invoke waits for the delegate to finish, so ShowAll already holds the menu item's
            // value when AddLogicalDrives starts on this worker thread.
            Program.AddLogicalDrives();
        }

        private void ShowAllDrivesBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread, so the item can be re-enabled directly.
            alleLAufwerkeToolStripMenuItem.Enabled = true;
        }

        private void AufAktualisierungPrüfenToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Root.IsUpdatefeldActive lets only one update window be built through this handler.
            // Later clicks restore the window held in update.
            if (!Root.IsUpdatefeldActive)
            {
                Root.IsUpdatefeldActive = true;
                update = new Updatefeld();
                update.DownloadText = Lng.GetValue("UpdateDownload");
                update.WhatIsNewText = Lng.GetValue("UpdateWhatIsNew");
                update.AbortText = Lng.GetValue("UpdateAbort");
                update.OkText = Lng.GetValue("UpdateOk");
                update.TitleText = Lng.GetValue("UpdateTitle");

                try
                {
                    // The request runs on the UI thread and blocks it until the response arrives.
                    // HTTPS here goes through the certificate check set in the constructor.
                    if (!UpdateInfo.Parse(
                        Program.GetUrlResponse("https://updates.example/site.php/de/programs/xmlhttprequest/infos/id/2?current_version=" +
                                               MyApplication.GetMajorAndMinor())))
                    {
                        // A parse failure is turned into an exception, so it shares the error
                        // texts and the Error flag with network failures.
                        throw new Exception();
                    }

                    // Only major and minor versions are compared. A remote version that differs in
                    // those two parts, even a lower one, counts as new.
                    if (MyApplication.GetMajorAndMinor(UpdateInfo.Version) == MyApplication.GetMajorAndMinor())
                    {
                        update.InformationText = Lng.GetValue("UpdateInformationNotNew");
                        update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationNotNew");
                    }
                    else
                    {
                        update.InformationText = String.Format(Lng.GetValue("UpdateInformationNew"), UpdateInfo.Version);
                        update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationNew");
                        // SetText reads this flag, and Error below, to pick the matching texts
                        // after a language change.
                        update.NewVersionAvail = true;
                    }
                }
                catch (Exception)
                {
                    update.InformationText = Lng.GetValue("UpdateInformationError");
                    update.ExtendedInformationText = Lng.GetValue("UpdateExtendedInformationError");
                    update.Error = true;
                }

                // The window is shown whether the check succeeded or failed, with the texts chosen
                // above.
                update.Show();
            }
            else
            {
                update.WindowState = FormWindowState.Normal;
                update.Focus();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tray icon, its context menu and the tooltip, so disposing it
            // also takes the icon out of the tray.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mainmenu));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.überSimpleDriveBackupToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extrasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleLAufwerkeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.spracheToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.aufAktualisierungPrüfenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.überSimpleDriveBackupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.showAllDrivesBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStripNotifyIcon.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStripNotifyIcon;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "SimpleDriveBackup Center";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStripNotifyIcon
            // 
            this.contextMenuStripNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripSeparator2,
            this.überSimpleDriveBackupToolStripMenuItem1,
            this.toolStripSeparator1,
            this.toolStripMenuItem2});
            this.contextMenuStripNotifyIcon.Name = "contextMenuStrip1";
            this.contextMenuStripNotifyIcon.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStripNotifyIcon.ShowImageMargin = false;
            this.contextMenuStripNotifyIcon.Size = new System.Drawing.Size(190, 82);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItem1.Text = "SimpleDriveBackup öffnen";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(186, 6);
            // 
            // überSimpleDriveBackupToolStripMenuItem1
            // 
            this.überSimpleDriveBackupToolStripMenuItem1.Name = "überSimpleDriveBackupToolStripMenuItem1";
            this.überSimpleDriveBackupToolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
            this.überSimpleDriveBackupToolStripMenuItem1.Text = "Über SimpleDriveBackup";
            this.überSimpleDriveBackupToolStripMenuItem1.Click += new System.EventHandler(this.überSimpleDriveBackupToolStripMenuItem1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(189, 22);
            this.toolStripMenuItem2.Text = "Beenden";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.extrasToolStripMenuItem,
            this.toolStripMenuItem3});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(567, 24);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.beendenToolStripMenuItem});
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.dateiToolStripMenuItem.Text = "Datei";
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // extrasToolStripMenuItem
            // 
            this.extrasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alleLAufwerkeToolStripMenuItem,
            this.toolStripSeparator3,
            this.spracheToolStripMenuItem});
            this.extrasToolStripMenuItem.Name = "extrasToolStripMenuItem";
            this.extrasToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.extrasToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.extrasToolStripMenuItem.Text = "Extras";
            // 
            // alleLAufwerkeToolStripMenuItem
            // 
            this.alleLAufwerkeToolStripMenuItem.Name = "alleLAufwerkeToolStripMenuItem";
            this.alleLAufwerkeToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.alleLAufwerkeToolStripMenuItem.Text = "Alle Laufwerke anzeigen";
            this.alleLAufwerkeToolStripMenuItem.Click += new System.EventHandler(this.AlleLAufwerkeToolStripMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(198, 6);
            // 
            // spracheToolStripMenuItem
            // 
            this.spracheToolStripMenuItem.Name = "spracheToolStripMenuItem";
            this.spracheToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.spracheToolStripMenuItem.Text = "Sprache";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aufAktualisierungPrüfenToolStripMenuItem,
            this.toolStripSeparator4,
            this.überSimpleDriveBackupToolStripMenuItem});
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(44, 20);
            this.toolStripMenuItem3.Text = "Hilfe";
            // 
            // aufAktualisierungPrüfenToolStripMenuItem
            // 
            this.aufAktualisierungPrüfenToolStripMenuItem.Name = "aufAktualisierungPrüfenToolStripMenuItem";
            this.aufAktualisierungPrüfenToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.aufAktualisierungPrüfenToolStripMenuItem.Text = "Auf Aktualisierung prüfen";
            this.aufAktualisierungPrüfenToolStripMenuItem.Click += new System.EventHandler(this.AufAktualisierungPrüfenToolStripMenuItemClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(207, 6);
            // 
            // überSimpleDriveBackupToolStripMenuItem
            // 
            this.überSimpleDriveBackupToolStripMenuItem.Name = "überSimpleDriveBackupToolStripMenuItem";
            this.überSimpleDriveBackupToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.überSimpleDriveBackupToolStripMenuItem.Text = "Über SimpleDriveBackup";
            this.überSimpleDriveBackupToolStripMenuItem.Click += new System.EventHandler(this.überSimpleDriveBackupToolStripMenuItem_Click);
            // 
            // showAllDrivesBackgroundWorker
            // 
            this.showAllDrivesBackgroundWorker.WorkerSupportsCancellation = true;
            this.showAllDrivesBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ShowAllDrivesBackgroundWorkerDoWork);
            this.showAllDrivesBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ShowAllDrivesBackgroundWorkerRunWorkerCompleted);
            // 
            // Mainmenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(1, 1);
            this.ClientSize = new System.Drawing.Size(567, 501);
            this.Controls.Add(this.menuStrip1);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Mainmenu";
            this.Text = "SimpleDriveBackup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1Load);
            this.contextMenuStripNotifyIcon.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
