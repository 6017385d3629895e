/*
 * Shows, for one rule, what a backup of its drive would create and copy. Load registers the form
 * in Program.diffForms under the rule's UUID, sets the texts and starts diffWorker. DoWork runs
 * SyncMethods.GetDiff away from the UI thread and hands the instance on through e.Result.
 * RunWorkerCompleted then fills the text box from Ergebnis.txt in the rule's target and fills in
 * the counts, or shows the error, and sets ready. The rule and ident fields must be set before
 * Show, because Load and SetTextMethod read the rule.
 */
namespace SimpleDriveBackup
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Zeigt, was eine Sicherung des Laufwerks anlegen und kopieren würde.
    /// </summary>
    public class DiffForm : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private TextBox result;
        private GroupBox groupBox2;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label copyDirectories;
        private Label copyFiles;
        private Label copySize;
        private BackgroundWorker diffWorker;

        /// <summary>
        /// Read on Load, on closing and for the title, so this must be set before the form is
        /// shown.
        /// </summary>
        public Rule rule;

        /// <summary>
        /// The drive handed to SyncMethods together with the rule's UUID, for example "e".
        /// </summary>
        public string ident = string.Empty;

        /// <summary>
        /// Becomes true when the scan has ended; until then a backup of this drive is refused.
        /// </summary>
        public bool ready = false;

        public DiffForm.SetText myDelegateSetText;

        public DiffForm()
        {
            this.InitializeComponent();
            this.myDelegateSetText = new DiffForm.SetText(SetTextMethod);
        }

        private void DiffFormLoad(object sender, EventArgs e)
        {
            // The entry lasts until the form closes; other code finds this scan through it.
            Program.diffForms.Add(this.rule.UUID, this);
            this.SetTextMethod();
            this.diffWorker.RunWorkerAsync();
        }

        private void DiffFormFormClosed(object sender, FormClosedEventArgs e)
        {
            Program.diffForms.Remove(this.rule.UUID);
        }

        private void DiffWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a worker thread, so it touches no control; the form reads the result in
            // the completion handler.
            SyncMethods syncMethods = new SyncMethods(this.ident, this.rule.UUID);
            syncMethods.GetDiff();
            e.Result = syncMethods;
        }

        private void DiffWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // On failure the counters stay empty, but ready is still set below.
                this.result.Text = e.Error.Message;
            }
            else
            {
                SyncMethods syncMethods = (SyncMethods)e.Result;
                // Ergebnis.txt lists the folders and files that GetDiff found.
                this.result.Lines = File.ReadAllLines(this.rule.Target + Path.DirectorySeparatorChar + "Ergebnis.txt");
                this.copyDirectories.Text = syncMethods.copyDirectories.Count.ToString();
                this.copyFiles.Text = syncMethods.copyFiles.Count.ToString();
                // Converts bytes to megabytes with two decimals. For example, 2097152 bytes /
                // 1048576 gives "2.00".
                this.copySize.Text = (syncMethods.fileSize / 1048576m).ToString("0.00");
            }
            // This is set on both paths, so a caller waiting for the scan finishes even after an
            // error.
            this.ready = true;
        }

        public void SetTextMethod()
        {
            // The title joins the localized heading and the rule's name, for example "<heading> -
            // Stick".
            this.Text = Lng.GetValue("DiffScanresult") + " - " + this.rule.Name;
            this.groupBox1.Text = Lng.GetValue("DiffScanresult");
            this.groupBox2.Text = Lng.GetValue("DiffTableOfContents");
            this.label1.Text = Lng.GetValue("DiffCopyDirectories") + ":";
            this.label2.Text = Lng.GetValue("DiffCopyFiles") + ":";
            this.label3.Text = Lng.GetValue("DiffCopySize") + ":";
        }

        public delegate void SetText();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.result = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.copyDirectories = new System.Windows.Forms.Label();
            this.copyFiles = new System.Windows.Forms.Label();
            this.copySize = new System.Windows.Forms.Label();
            this.diffWorker = new System.ComponentModel.BackgroundWorker();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.groupBox1.Controls.Add(this.result);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(509, 300);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.result.Location = new System.Drawing.Point(6, 19);
            this.result.Multiline = true;
            this.result.Name = "result";
            this.result.ReadOnly = true;
            this.result.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.result.Size = new System.Drawing.Size(497, 275);
            this.result.TabIndex = 0;
            this.result.WordWrap = false;
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.copyDirectories);
            this.groupBox2.Controls.Add(this.copyFiles);
            this.groupBox2.Controls.Add(this.copySize);
            this.groupBox2.Location = new System.Drawing.Point(12, 318);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(509, 100);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(350, 23);
            this.label1.TabIndex = 0;
            this.label2.Location = new System.Drawing.Point(6, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(350, 23);
            this.label2.TabIndex = 1;
            this.label3.Location = new System.Drawing.Point(6, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(350, 23);
            this.label3.TabIndex = 2;
            this.copyDirectories.Location = new System.Drawing.Point(362, 19);
            this.copyDirectories.Name = "copyDirectories";
            this.copyDirectories.Size = new System.Drawing.Size(141, 23);
            this.copyDirectories.TabIndex = 3;
            this.copyDirectories.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.copyFiles.Location = new System.Drawing.Point(362, 44);
            this.copyFiles.Name = "copyFiles";
            this.copyFiles.Size = new System.Drawing.Size(141, 23);
            this.copyFiles.TabIndex = 4;
            this.copyFiles.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.copySize.Location = new System.Drawing.Point(362, 69);
            this.copySize.Name = "copySize";
            this.copySize.Size = new System.Drawing.Size(141, 23);
            this.copySize.TabIndex = 5;
            this.copySize.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.diffWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DiffWorkerDoWork);
            this.diffWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DiffWorkerRunWorkerCompleted);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(531, 430);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiffForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DiffFormFormClosed);
            this.Load += new System.EventHandler(this.DiffFormLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
