/*
 * Shows the result of an update check and, for a new version, offers its download and release
 * notes. SetTextMethod copies the public text fields into the controls and picks the buttons:
 * Download, What's new and Abort appear only when NewVersionAvail is set and Error is not;
 * otherwise OK appears alone. Load runs SetTextMethod, so the first view matches the fields.
 * Closing clears Root.IsUpdatefeldActive. Both link buttons read their addresses from UpdateInfo,
 * which Parse must have filled first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using DE.Oneshell.Utilities;

namespace DE.Oneshell.Windows.Forms
{
    /// <summary>
    /// Zeigt das Ergebnis der Suche nach Aktualisierungen. The caller sets the texts and the flags
    /// Error and NewVersionAvail before Show, and again before invoking myDelegateSetText.
    /// </summary>
    public class Updatefeld : Form
    {
        private IContainer components;
        private Label information;
        private Label extendedInformation;
        private Button download;
        private Button whatIsNew;
        private Button abort;
        private Button ok;

        public string DownloadText;
        public string WhatIsNewText;
        public string AbortText;
        public string OkText;
        public string TitleText;
        public string InformationText;
        public string ExtendedInformationText;
        public bool Error = false;
        public bool NewVersionAvail = false;

        /// <summary>
        /// Bound to SetTextMethod in the constructor, so a caller holding only this field can
        /// refresh the window with the current field values.
        /// </summary>
        public Updatefeld.SetText myDelegateSetText;

        public Updatefeld()
        {
            this.InitializeComponent();
            this.myDelegateSetText = new Updatefeld.SetText(SetTextMethod);
        }

        public delegate void SetText();

        public void SetTextMethod()
        {
            this.Text = this.TitleText;
            this.information.Text = this.InformationText;
            this.extendedInformation.Text = this.ExtendedInformationText;
            this.download.Text = this.DownloadText;
            this.whatIsNew.Text = this.WhatIsNewText;
            this.abort.Text = this.AbortText;
            this.ok.Text = this.OkText;

            // Download and What's new only for a new version; otherwise OK alone.
            bool newVersion = this.NewVersionAvail && !this.Error;
            // Abort and OK sit at the same point (305, 96), so exactly one of them may show. For
            // example, NewVersionAvail true with Error true gives newVersion false, and only OK
            // shows.
            this.download.Visible = newVersion;
            this.whatIsNew.Visible = newVersion;
            this.abort.Visible = newVersion;
            this.ok.Visible = !newVersion;
        }

        private void UpdatefeldLoad(object sender, EventArgs e)
        {
            this.SetTextMethod();
        }

        private void UpdatefeldFormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the flag lets the window be opened again after it closes.
            Root.IsUpdatefeldActive = false;
        }

        private void DownloadClick(object sender, EventArgs e)
        {
            // Passes the address read by UpdateInfo.Parse to Process.Start.
            Process.Start(UpdateInfo.DownloadUrl);
        }

        private void WhatIsNewClick(object sender, EventArgs e)
        {
            Process.Start(UpdateInfo.WhatIsNewUrl);
        }

        private void CloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Abort and OK share CloseClick, so either one simply closes the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.information = new System.Windows.Forms.Label();
            this.extendedInformation = new System.Windows.Forms.Label();
            this.download = new System.Windows.Forms.Button();
            this.whatIsNew = new System.Windows.Forms.Button();
            this.abort = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.information.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.information.Location = new System.Drawing.Point(12, 12);
            this.information.Name = "information";
            this.information.Size = new System.Drawing.Size(400, 23);
            this.information.TabIndex = 0;
            this.extendedInformation.Location = new System.Drawing.Point(12, 41);
            this.extendedInformation.Name = "extendedInformation";
            this.extendedInformation.Size = new System.Drawing.Size(400, 46);
            this.extendedInformation.TabIndex = 1;
            this.download.Location = new System.Drawing.Point(93, 96);
            this.download.Name = "download";
            this.download.Size = new System.Drawing.Size(100, 23);
            this.download.TabIndex = 2;
            this.download.UseVisualStyleBackColor = true;
            this.download.Click += new System.EventHandler(this.DownloadClick);
            this.whatIsNew.Location = new System.Drawing.Point(199, 96);
            this.whatIsNew.Name = "whatIsNew";
            this.whatIsNew.Size = new System.Drawing.Size(100, 23);
            this.whatIsNew.TabIndex = 3;
            this.whatIsNew.UseVisualStyleBackColor = true;
            this.whatIsNew.Click += new System.EventHandler(this.WhatIsNewClick);
            this.abort.Location = new System.Drawing.Point(305, 96);
            this.abort.Name = "abort";
            this.abort.Size = new System.Drawing.Size(100, 23);
            this.abort.TabIndex = 4;
            this.abort.UseVisualStyleBackColor = true;
            this.abort.Click += new System.EventHandler(this.CloseClick);
            this.ok.Location = new System.Drawing.Point(305, 96);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(100, 23);
            this.ok.TabIndex = 5;
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.CloseClick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 131);
            this.Controls.Add(this.information);
            this.Controls.Add(this.extendedInformation);
            this.Controls.Add(this.download);
            this.Controls.Add(this.whatIsNew);
            this.Controls.Add(this.abort);
            this.Controls.Add(this.ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Updatefeld";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdatefeldFormClosed);
            this.Load += new System.EventHandler(this.UpdatefeldLoad);
            this.ResumeLayout(false);
        }
    }
}
