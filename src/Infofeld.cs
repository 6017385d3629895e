/*
 * Shows the program's name and its "major.minor" version. Load fills both labels from
 * Root.ProductName and MyApplication. Closing clears Root.IsInfofeldActive, so the window may be
 * opened again.
 */
namespace SimpleDriveBackup
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DE.Oneshell;
    using DE.Oneshell.Utilities;

    /// <summary>
    /// Das Infofenster: Name und Version des Programms.
    /// </summary>
    public class Infofeld : Form
    {
        private IContainer components;
        private Label productName;
        private Label version;

        public Infofeld()
        {
            this.InitializeComponent();
        }

        private void InfofeldLoad(object sender, EventArgs e)
        {
            // InfoAbout is used as a format string whose {0} takes the product name.
            this.Text = String.Format(Lng.GetValue("InfoAbout"), Root.ProductName);
            this.productName.Text = Root.ProductName;
            // For an assembly version of 2.1.5, this gives "Version 2.1".
            this.version.Text = "Version " + MyApplication.GetMajorAndMinor();
        }

        private void InfofeldFormClosed(object sender, FormClosedEventArgs e)
        {
            Root.IsInfofeldActive = false;
        }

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
            this.productName = new System.Windows.Forms.Label();
            this.version = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.productName.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.productName.Location = new System.Drawing.Point(12, 12);
            this.productName.Name = "productName";
            this.productName.Size = new System.Drawing.Size(310, 38);
            this.productName.TabIndex = 0;
            this.productName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.version.Location = new System.Drawing.Point(12, 56);
            this.version.Name = "version";
            this.version.Size = new System.Drawing.Size(310, 23);
            this.version.TabIndex = 1;
            this.version.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 91);
            this.Controls.Add(this.productName);
            this.Controls.Add(this.version);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Infofeld";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.InfofeldFormClosed);
            this.Load += new System.EventHandler(this.InfofeldLoad);
            this.ResumeLayout(false);
        }
    }
}
