/*
 * Edits one backup rule in a fixed-size settings window. Before the form is shown, the caller must
 * assign `rule`, and usually `ident`. On load, the form registers itself in `Program.ruleForms`
 * under the rule's UUID, copies the rule's fields into the controls and replaces the designer's
 * German captions with `Lng` texts. Saving requires an existing target directory. It then writes
 * the controls back into the same `Rule` object, passes it to `Config.UpdateRule` and asks the
 * main form to refresh through its delegate. Closing removes the registration again.
 */
namespace SimpleDriveBackup
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

    public class RuleForm : Form
	{
		private IContainer components;
		private FolderBrowserDialog folderBrowserDialog1;
        private CheckBox activate;
        private CheckBox autoSync;
        private Label label7;
        private Label label4;
        private Label label8;
        private Button save;
        private GroupBox groupBox2;
        private Label label1;
        private Button selectTarget;
        private TextBox targetDirectory;
        private TextBox excludeDirectories;
        private Label label2;
        private Label label3;
        private TextBox name;
        private TextBox excludeFiles;
        private Label label5;
        private Label label6;
        private TextBox fileSizeMin;
        private TextBox fileSizeMax;
        private Label Bis;
        private ComboBox fileSizeMinUnit;
        private ComboBox fileSizeMaxUnit;
        private GroupBox groupBox1;

		/// <summary>
		/// Must be set before `Load` fires, because `RuleFormLoad` dereferences it. It is edited in
		/// place on save rather than copied.
		/// </summary>
		public Rule rule;

        /// <summary>
        /// Passed back unchanged, together with the UUID, to the main form's update delegate on
        /// save.
        /// </summary>
        public string ident = string.Empty;

        /// <summary>
        /// Maps a unit name to its position in the unit combo boxes, so the keys must follow the
        /// item order in `InitializeComponent`. For example, "MB" gives index 3 and "" selects the
        /// blank first item. A stored unit that is not a key throws on load.
        /// </summary>
        public Dictionary<string, int> UnitConvert = new Dictionary<string, int>();

		public RuleForm.SetText myDelegateSetText;

		public RuleForm()
		{
			this.InitializeComponent();
			this.myDelegateSetText = new RuleForm.SetText(SetTextMethod);
            this.UnitConvert.Add("", 0);
            this.UnitConvert.Add("Byte", 1);
            this.UnitConvert.Add("KB", 2);
            this.UnitConvert.Add("MB", 3);
            this.UnitConvert.Add("GB", 4);
		}

		private void RuleFormLoad(object sender, EventArgs e)
		{
			// The form is keyed by UUID so that other code can find the open editor for a rule.
			Program.ruleForms.Add(this.rule.UUID, this);
			this.targetDirectory.Text = this.rule.Target;
            this.name.Text = this.rule.Name;
			// The group caption holds the UUID, and `RuleFormFormClosed` reads it back as the
			// removal key.
			this.groupBox1.Text = this.rule.UUID;
            this.excludeFiles.Lines = this.rule.ExcludeFiles;
            this.excludeDirectories.Lines = this.rule.ExcludeDirectories;
            this.fileSizeMin.Text = this.rule.FileSizeMin;
            this.fileSizeMax.Text = this.rule.FileSizeMax;
            this.fileSizeMinUnit.SelectedIndex = this.UnitConvert[this.rule.FileSizeMinUnit];
            this.fileSizeMaxUnit.SelectedIndex = this.UnitConvert[this.rule.FileSizeMaxUnit];
            this.autoSync.Checked = this.rule.AutoSync;
            this.activate.Checked = this.rule.Active;
			// Runs last so the localized captions overwrite the German defaults set by the
			// designer.
			this.SetTextMethod();
		}

		private void RuleFormFormClosed(object sender, FormClosedEventArgs e)
		{
			Program.ruleForms.Remove(this.groupBox1.Text);
		}

		private void SaveClick(object sender, EventArgs e)
		{
			// Only the target directory is validated. Name, exclusion lines and sizes are stored
			// exactly as typed, with the sizes kept as text.
			if (!Directory.Exists(this.targetDirectory.Text))
			{
				MessageBox.Show(Lng.GetValue("RuleErrorNoDirectory"), Lng.GetValue("RuleError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				this.rule.Target = this.targetDirectory.Text;
                this.rule.Name = this.name.Text;
                this.rule.ExcludeFiles = this.excludeFiles.Lines;
                this.rule.ExcludeDirectories = this.excludeDirectories.Lines;
                this.rule.FileSizeMin = this.fileSizeMin.Text;
                this.rule.FileSizeMax = this.fileSizeMax.Text;
                // Stores the unit's name, not its index. For example, selecting "KB" saves "KB",
                // which `UnitConvert` turns back into index 2 on the next load.
                this.rule.FileSizeMinUnit = this.fileSizeMinUnit.Items[this.fileSizeMinUnit.SelectedIndex].ToString();
                this.rule.FileSizeMaxUnit = this.fileSizeMaxUnit.Items[this.fileSizeMaxUnit.SelectedIndex].ToString();
                this.rule.Active = this.activate.Checked;
                this.rule.AutoSync = this.autoSync.Checked;

                // The rule is persisted before the main form is told to redraw, so the refresh
                // sees the saved values.
                Config.UpdateRule(this.rule);

                Program.MainForm.myDelegateUpdateDriveGroupBox.Invoke(this.ident, this.rule.UUID);
			}
		}

		private void SelectTargetClick(object sender, EventArgs e)
		{
			// The dialog opens at the path currently typed. Its choice is taken only on OK and
			// only if that folder exists.
			this.folderBrowserDialog1.SelectedPath = this.targetDirectory.Text;
			DialogResult dialogResult = this.folderBrowserDialog1.ShowDialog();

			if (dialogResult == DialogResult.OK && Directory.Exists(this.folderBrowserDialog1.SelectedPath))
			{
				this.targetDirectory.Text = this.folderBrowserDialog1.SelectedPath;
			}
		}

		public void SetTextMethod()
		{
            this.label7.Text = Lng.GetValue("RuleFileSizeFrom") + ":";
            this.autoSync.Text = Lng.GetValue("RuleYes");
            this.activate.Text = Lng.GetValue("RuleYes");
            this.label8.Text = Lng.GetValue("RuleAutoSync");
            this.label4.Text = Lng.GetValue("RuleUseDrive");
            this.label1.Text = Lng.GetValue("RuleBackupDirectory");
            this.Bis.Text = Lng.GetValue("RuleFileSizeTo") + ":";
            this.label6.Text = Lng.GetValue("RuleFileSize");
            this.label5.Text = Lng.GetValue("RuleExcludeFiles");
            this.label3.Text = Lng.GetValue("RuleName");
            this.label2.Text = Lng.GetValue("RuleExcludeDirectories");
            this.selectTarget.Text = Lng.GetValue("RuleSelectDirectory");
            this.groupBox2.Text = Lng.GetValue("RuleAction");
            this.save.Text = Lng.GetValue("RuleSave");
            this.Text = Lng.GetValue("RuleSettings");
		}

        /// <summary>
        /// Parameterless so that it matches `SetTextMethod`, which `myDelegateSetText` wraps.
        /// </summary>
        public delegate void SetText();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The unit combo boxes here are drop-down lists whose items must stay in the same order as
        /// the `UnitConvert` keys.
        /// </summary>
        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.autoSync = new System.Windows.Forms.CheckBox();
            this.activate = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.fileSizeMaxUnit = new System.Windows.Forms.ComboBox();
            this.fileSizeMinUnit = new System.Windows.Forms.ComboBox();
            this.Bis = new System.Windows.Forms.Label();
            this.fileSizeMax = new System.Windows.Forms.TextBox();
            this.fileSizeMin = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.excludeFiles = new System.Windows.Forms.TextBox();
            this.name = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.excludeDirectories = new System.Windows.Forms.TextBox();
            this.targetDirectory = new System.Windows.Forms.TextBox();
            this.selectTarget = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.save = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.groupBox1.Controls.Add(this.autoSync);
            this.groupBox1.Controls.Add(this.activate);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.fileSizeMaxUnit);
            this.groupBox1.Controls.Add(this.fileSizeMinUnit);
            this.groupBox1.Controls.Add(this.Bis);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.fileSizeMax);
            this.groupBox1.Controls.Add(this.fileSizeMin);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.excludeFiles);
            this.groupBox1.Controls.Add(this.name);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.excludeDirectories);
            this.groupBox1.Controls.Add(this.targetDirectory);
            this.groupBox1.Controls.Add(this.selectTarget);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(509, 393);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.autoSync.Location = new System.Drawing.Point(274, 364);
            this.autoSync.Name = "autoSync";
            this.autoSync.Size = new System.Drawing.Size(104, 24);
            this.autoSync.TabIndex = 23;
            this.autoSync.Text = "Ja";
            this.autoSync.UseVisualStyleBackColor = true;
            this.activate.Location = new System.Drawing.Point(6, 364);
            this.activate.Name = "activate";
            this.activate.Size = new System.Drawing.Size(104, 24);
            this.activate.TabIndex = 22;
            this.activate.Text = "Ja";
            this.activate.UseVisualStyleBackColor = true;
            this.label8.Location = new System.Drawing.Point(272, 338);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(231, 23);
            this.label8.TabIndex = 21;
            this.label8.Text = "Synchronistatin automatisch starten?";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.Location = new System.Drawing.Point(5, 337);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(231, 23);
            this.label4.TabIndex = 20;
            this.label4.Text = "Soll Diese Laufwerk berücksichtigt werden?";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(6, 65);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(230, 23);
            this.label1.TabIndex = 19;
            this.label1.Text = "Backupverzeichnis";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fileSizeMaxUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fileSizeMaxUnit.FormattingEnabled = true;
            this.fileSizeMaxUnit.Items.AddRange(new object[] {
                    "",
                    "Byte",
                    "KB",
                    "MB",
                    "GB"});
            this.fileSizeMaxUnit.Location = new System.Drawing.Point(416, 313);
            this.fileSizeMaxUnit.Name = "fileSizeMaxUnit";
            this.fileSizeMaxUnit.Size = new System.Drawing.Size(86, 21);
            this.fileSizeMaxUnit.TabIndex = 18;
            this.fileSizeMinUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fileSizeMinUnit.FormattingEnabled = true;
            this.fileSizeMinUnit.Items.AddRange(new object[] {
                    "",
                    "Byte",
                    "KB",
                    "MB",
                    "GB"});
            this.fileSizeMinUnit.Location = new System.Drawing.Point(150, 313);
            this.fileSizeMinUnit.Name = "fileSizeMinUnit";
            this.fileSizeMinUnit.Size = new System.Drawing.Size(86, 21);
            this.fileSizeMinUnit.TabIndex = 17;
            this.Bis.Location = new System.Drawing.Point(272, 316);
            this.Bis.Name = "Bis";
            this.Bis.Size = new System.Drawing.Size(32, 16);
            this.Bis.TabIndex = 16;
            this.Bis.Text = "Bis:";
            this.label7.Location = new System.Drawing.Point(6, 316);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(32, 16);
            this.label7.TabIndex = 15;
            this.label7.Text = "Von:";
            this.fileSizeMax.Location = new System.Drawing.Point(310, 313);
            this.fileSizeMax.Name = "fileSizeMax";
            this.fileSizeMax.Size = new System.Drawing.Size(100, 20);
            this.fileSizeMax.TabIndex = 14;
            this.fileSizeMin.Location = new System.Drawing.Point(44, 313);
            this.fileSizeMin.Name = "fileSizeMin";
            this.fileSizeMin.Size = new System.Drawing.Size(100, 20);
            this.fileSizeMin.TabIndex = 13;
            this.label6.Location = new System.Drawing.Point(6, 287);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(496, 23);
            this.label6.TabIndex = 12;
            this.label6.Text = "Dateigröße";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.Location = new System.Drawing.Point(5, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(230, 23);
            this.label5.TabIndex = 11;
            this.label5.Text = "Dateien ausschließen";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.excludeFiles.Location = new System.Drawing.Point(6, 140);
            this.excludeFiles.Multiline = true;
            this.excludeFiles.Name = "excludeFiles";
            this.excludeFiles.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.excludeFiles.Size = new System.Drawing.Size(230, 144);
            this.excludeFiles.TabIndex = 9;
            this.name.Location = new System.Drawing.Point(6, 42);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(496, 20);
            this.name.TabIndex = 7;
            this.label3.Location = new System.Drawing.Point(6, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(230, 23);
            this.label3.TabIndex = 6;
            this.label3.Text = "Name";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(271, 114);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(230, 23);
            this.label2.TabIndex = 5;
            this.label2.Text = "Verzeichnisse auschließen";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.excludeDirectories.Location = new System.Drawing.Point(271, 140);
            this.excludeDirectories.Multiline = true;
            this.excludeDirectories.Name = "excludeDirectories";
            this.excludeDirectories.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.excludeDirectories.Size = new System.Drawing.Size(230, 144);
            this.excludeDirectories.TabIndex = 3;
            this.targetDirectory.Location = new System.Drawing.Point(6, 91);
            this.targetDirectory.Name = "targetDirectory";
            this.targetDirectory.Size = new System.Drawing.Size(367, 20);
            this.targetDirectory.TabIndex = 1;
            this.selectTarget.Location = new System.Drawing.Point(378, 88);
            this.selectTarget.Name = "selectTarget";
            this.selectTarget.Size = new System.Drawing.Size(124, 23);
            this.selectTarget.TabIndex = 0;
            this.selectTarget.Text = "Verzeichnis auswählen";
            this.selectTarget.UseVisualStyleBackColor = true;
            this.selectTarget.Click += new System.EventHandler(this.SelectTargetClick);
            this.groupBox2.Controls.Add(this.save);
            this.groupBox2.Location = new System.Drawing.Point(12, 411);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(509, 49);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Aktion";
            this.save.Location = new System.Drawing.Point(422, 19);
            this.save.Name = "save";
            this.save.Size = new System.Drawing.Size(81, 23);
            this.save.TabIndex = 0;
            this.save.Text = "Speichern";
            this.save.UseVisualStyleBackColor = true;
            this.save.Click += new System.EventHandler(this.SaveClick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(531, 472);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(547, 510);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(547, 510);
            this.Name = "RuleForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Einstellungen";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RuleFormFormClosed);
            this.Load += new System.EventHandler(this.RuleFormLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Bundles the timing, identifiers, status text, duration and error with one drive's buttons,
    /// progress bar and labels into a single object. `start` is captured when the object is
    /// constructed.
    /// </summary>
    public class WorkerArguments
    {
        public DateTime start = DateTime.Now;
        public string ident = string.Empty;
        public string uuid = string.Empty;
        public string status = Lng.GetValue("SyncInitialize");
        public string duration = "";
        public Exception error;
        public Button driveBackupButton;
        public Button driveBackupStopButton;
        public Button driveScanButton;
        public Button driveSettingsButton;
        public ProgressBar driveProgressBar;
        public Label driveStatus;
        public Label driveDuration;
    }

    /// <summary>
    /// The size limits are kept as strings plus separate unit names. Each unit must be a
    /// `UnitConvert` key for `RuleForm` to load the rule.
    /// </summary>
    public class Rule
    {
        public string UUID;
        public string Name;
        public string Target;
        public string[] ExcludeFiles;
        public string[] ExcludeDirectories;
        public string FileSizeMin;
        public string FileSizeMinUnit;
        public string FileSizeMax;
        public string FileSizeMaxUnit;
        public DateTime LastSync;
        public bool Active;
        public bool AutoSync;
    }
}
