/*
 * These tests drive one drive panel of the main form through Host, which runs calls on the UI
 * thread and waits for conditions. Each test gets a fresh rule with a unique UUID and a unique
 * target folder, plus a folder "E:" with three files totalling 2 MB. Buttons are found by their
 * role and the suffix "_e". The tests check the scan window, backups (first, repeated, failing,
 * blocked and stopped), the diff's filters, the rule form and the open buttons. The end of a
 * backup is detected by the Backup button becoming enabled again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SimpleDriveBackup.Tests
{
    /// <summary>
    /// A panel for the drive "e", which SyncMethods reads as the folder "E:" in the working
    /// directory, backed up into a relative target folder.
    /// </summary>
    public class DrivePanelTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test has its own rule.
        /// </summary>
        private readonly Rule rule = new Rule();

        public DrivePanelTests()
        {
            Host.Start();
            // Removing what an earlier test left behind makes every test start from the same three
            // files.
            if (Directory.Exists("E:")) Directory.Delete("E:", true);
            // The sizes are 1048576 + 524288 + 524288 bytes, which is 2 MB in total; the scan test
            // expects exactly this.
            Write("E:/a.txt", 1048576);
            Write("E:/docs/b.txt", 524288);
            Write("E:/docs/sub/c.txt", 524288);

            rule.UUID = "{" + Guid.NewGuid() + "}";
            rule.Name = "Stick";
            rule.Target = "backup_" + Guid.NewGuid().ToString("N");
            // A single empty exclude entry, together with blank size fields, sets no filter.
            rule.ExcludeFiles = rule.ExcludeDirectories = new[] { "" };
            rule.FileSizeMin = rule.FileSizeMinUnit = rule.FileSizeMax = rule.FileSizeMaxUnit = "";
            rule.Active = true;
            Directory.CreateDirectory(rule.Target);
            Config.AddRule(rule);
            // The panel is created on the UI thread for drive "e" and bound to this rule.
            Host.OnUi(() => Program.MainForm.AddDriveGroupBoxMethod("e", rule.UUID));
        }

        public void Dispose()
        {
            Host.OnUi(() => Program.MainForm.RemoveDriveGroupBoxMethod("e"));
            Config.RemoveRule(rule.UUID);
        }

        private static void Write(string path, int length)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i % 251)).ToArray());
            // Whole seconds, as on a FAT stick: Mono sets file times to the microsecond only.
            File.SetLastWriteTimeUtc(path, new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        }

        private static string Text(Control form, string name)
        {
            // Searches the form's child controls recursively and takes the first control with that
            // name.
            return Host.OnUi(() => form.Controls.Find(name, true)[0].Text);
        }

        private static Control Part(string role)
        {
            return Host.OnUi(() => Host.Panel("e").Controls[role + "_e"]);
        }

        private static bool BackupDone()
        {
            // Polls until the Backup button is enabled again, which marks the end of a backup.
            return Host.Wait(() => Host.OnUi(() => Part("driveBackup").Enabled));
        }

        [Fact]
        public void TheScanShowsWhatABackupWouldCreateAndCopy()
        {
            Host.Click("e", "driveScan");
            // Clicking Scan must already have shown the form, because its Load registers it under
            // the rule's UUID.
            DiffForm diffForm = Program.diffForms[rule.UUID];
            Assert.True(Host.Wait(() => diffForm.ready));

            // Two folders are expected, docs and docs/sub, and three files.
            Assert.Equal("2", Text(diffForm, "copyDirectories"));
            Assert.Equal("3", Text(diffForm, "copyFiles"));
            Assert.Equal(2m.ToString("0.00"), Text(diffForm, "copySize"));
            string[] found = File.ReadAllLines(rule.Target + "/Ergebnis.txt");
            // The file has five lines, as many as the two folders and three files counted.
            Assert.Equal(5, found.Length);
            Assert.Contains(Path.GetFullPath("E:/docs/sub/c.txt"), found);
            // Setting TextBox.Lines joins the lines with Environment.NewLine, so the box must
            // equal the file's lines joined that way.
            Assert.Equal(string.Join(Environment.NewLine, found), Text(diffForm, "result"));

            Host.OnUi(() => diffForm.Close());
            // FormClosed removes the entry, so a later scan opens a new window.
            Assert.False(Program.diffForms.ContainsKey(rule.UUID));
        }

        [Fact]
        public void ARemovedDriveDropsItsScanSoThatTheNextScanIsNew()
        {
            Host.Click("e", "driveScan");
            DiffForm diffForm = Program.diffForms[rule.UUID];
            Assert.True(Host.Wait(() => diffForm.ready));

            // Removing the panel must drop the drive's scan entry even though its window stays
            // open.
            Host.OnUi(() => Program.MainForm.RemoveDriveGroupBoxMethod("e"));

            Assert.False(Program.diffForms.ContainsKey(rule.UUID));
            Host.OnUi(() => diffForm.Close());
        }

        [Fact]
        public void TheBackupCopiesNewFilesWithTheirTimesAndASecondBackupCopiesNothing()
        {
            // The first backup into an empty target must copy all three files with their bytes and
            // write times.
            Host.Click("e", "driveBackup");
            Assert.True(BackupDone());

            foreach (string file in new[] { "a.txt", "docs/b.txt", "docs/sub/c.txt" })
            {
                FileInfo source = new FileInfo("E:/" + file), target = new FileInfo(rule.Target + "/" + file);
                Assert.Equal(File.ReadAllBytes(source.FullName), File.ReadAllBytes(target.FullName));
                Assert.Equal(source.LastWriteTimeUtc, target.LastWriteTimeUtc);
            }
            // Once the backup is done, the progress bar, the Stop button and the status are
            // hidden, and Scan and Settings are usable again.
            Assert.False(Host.OnUi(() => Part("driveProgressBar").Visible || Part("driveBackupStop").Visible || Part("driveStatus").Visible));
            Assert.True(Host.OnUi(() => Part("driveScan").Enabled && Part("driveSettings").Enabled));
            Assert.Equal(Lng.GetValue("SyncInitialize"), Host.OnUi(() => Part("driveStatus").Text));

            Host.Click("e", "driveBackup");
            Assert.True(BackupDone());
            // The target now matches the drive, so the second diff writes an empty Ergebnis.txt.
            Assert.Empty(File.ReadAllLines(rule.Target + "/Ergebnis.txt"));
        }

        [Fact]
        public void AFileThatCannotBeCopiedIsNotReportedAsBackedUp()
        {
            // A folder in the backup where the drive now holds a file of that name.
            Directory.CreateDirectory(rule.Target + "/a.txt");

            Host.Click("e", "driveBackup");
            string[] ends = { Lng.GetValue("SyncBackupReady"), Lng.GetValue("RuleError") };
            // The test waits for either ending, so a wrong ending fails the assertion below
            // instead of timing out.
            Assert.True(Host.Wait(() => ends.Contains(Host.OnUi(() => Part("driveStatus").Text))));

            Assert.Equal(Lng.GetValue("RuleError"), Host.OnUi(() => Part("driveStatus").Text));
            Assert.True(BackupDone());
            // One file that fails must not keep the other files from being copied.
            Assert.True(File.Exists(rule.Target + "/docs/sub/c.txt"));
        }

        [Fact]
        public void ABackupThatFailsShowsTheErrorAndTheNextBackupRuns()
        {
            string target = rule.Target;
            // The target now points to a folder that does not exist, so the backup fails and
            // reports the failure in a message box.
            rule.Target = target + "/missing";
            Config.UpdateRule(rule);

            Host.Click("e", "driveBackup");
            Host.CloseMessageBox();
            Assert.True(BackupDone());

            rule.Target = target;
            Config.UpdateRule(rule);
            Host.Click("e", "driveBackup");
            // Once the target is valid again, the button works and the next backup copies
            // normally.
            Assert.True(BackupDone());
            Assert.True(File.Exists(target + "/a.txt"));
        }

        [Fact]
        public void AnAutomaticBackupDoesNotStartWhileTheDrivesScanRuns()
        {
            // The form is never shown, so its Load does not run; only its presence in diffForms
            // counts here.
            Program.diffForms.Add(rule.UUID, Host.OnUi(() => new DiffForm()));
            try
            {
                Host.OnUi(() => Program.MainForm.myDelegateStartBackup("e"));
                // The Backup button staying enabled shows that no backup started.
                Assert.True(Host.OnUi(() => Part("driveBackup").Enabled));
            }
            finally
            {
                // Removing the entry keeps it from reaching Dispose or any later test.
                Program.diffForms.Remove(rule.UUID);
            }
        }

        [Fact]
        public void AStoppedBackupCopiesNoFurtherFile()
        {
            Host.Click("e", "driveBackup");
            // The status is first set once the backup has registered, before any folder is made.
            Assert.True(Host.Wait(() => Host.OnUi(() => Part("driveStatus").Text) != ""));
            Host.Click("e", "driveBackupStop");
            Assert.True(BackupDone());

            // Every file found in the target except Ergebnis.txt must be empty; an empty target
            // also passes.
            Assert.All(Directory.GetFiles(rule.Target, "*.txt", SearchOption.AllDirectories).Where(file => !file.EndsWith("Ergebnis.txt")),
                file => Assert.Equal(0, new FileInfo(file).Length));
        }

        [Fact]
        public void TheDiffLeavesOutExcludedNamesWithWhatLiesBelowAndSizesOutsideTheLimits()
        {
            // Expected outcome: tiny.txt is under the 500-byte minimum, b.txt is excluded by name,
            // and sub is excluded together with deeper/d.txt. a.txt, at 1048576 bytes, is expected
            // to fall outside the 1 MB maximum, which leaves only small.txt.
            Write("E:/tiny.txt", 100);
            Write("E:/docs/small.txt", 700);
            Write("E:/docs/sub/deeper/d.txt", 800);
            // The empty entry next to b.txt must not exclude every file.
            rule.ExcludeFiles = new[] { "", "b.txt" };
            rule.ExcludeDirectories = new[] { "sub" };
            rule.FileSizeMin = "500";
            rule.FileSizeMinUnit = "Byte";
            rule.FileSizeMax = "1";
            rule.FileSizeMaxUnit = "MB";
            Config.UpdateRule(rule);

            SyncMethods syncMethods = new SyncMethods("e", rule.UUID);
            syncMethods.GetDiff();

            Assert.Equal(new[] { "small.txt" }, syncMethods.copyFiles.Select(file => file.Name));
            // Only docs remains, because sub and everything below it are left out.
            Assert.Equal(new[] { "docs" }, syncMethods.copyDirectories.Select(directory => directory.Name));
        }

        [Fact]
        public void TheRuleFormShowsTheRuleAndSavesItsChanges()
        {
            Host.Click("e", "driveSettings");
            RuleForm ruleForm = Program.ruleForms[rule.UUID];
            Assert.Equal("Stick", Text(ruleForm, "name"));
            Assert.Equal(rule.Target, Text(ruleForm, "targetDirectory"));
            // A unit can only be picked from the list, not typed.
            ComboBox minUnit = (ComboBox)ruleForm.Controls.Find("fileSizeMinUnit", true)[0];
            // Typing a unit name does not select it, so the text stays empty.
            Assert.Equal("", Host.OnUi(() => { minUnit.Text = "Kilobyte"; return minUnit.Text; }));

            Host.OnUi(() =>
            {
                ruleForm.Controls.Find("name", true)[0].Text = "Urlaub";
                ((TextBox)ruleForm.Controls.Find("excludeFiles", true)[0]).Lines = new[] { "tmp", "bak" };
                ruleForm.Controls.Find("fileSizeMax", true)[0].Text = "5";
                ((ComboBox)ruleForm.Controls.Find("fileSizeMaxUnit", true)[0]).SelectedIndex = 3;
                ((Button)ruleForm.Controls.Find("save", true)[0]).PerformClick();
                ruleForm.Close();
            });

            string config = File.ReadAllText(Path.Combine(Host.Settings, "Config.xml"));
            Assert.Contains("<Name>Urlaub</Name>", config);
            Assert.Contains("<string>bak</string>", config);
            Assert.Contains("<FileSizeMax>5</FileSizeMax>", config);
            Assert.Contains("<FileSizeMaxUnit>MB</FileSizeMaxUnit>", config);
            // Saving also renames the drive panel, and closing the rule form removes its registry
            // entry.
            Assert.Equal("Urlaub", Host.OnUi(() => Part("driveName").Text));
            Assert.False(Program.ruleForms.ContainsKey(rule.UUID));
        }

        [Fact]
        public void TheOpenButtonsStartExplorerWithTheBackupFolderAndTheDrive()
        {
            string windir = Directory.CreateDirectory(Path.Combine(Host.Folder, "windir")).FullName;
            string explorer = Path.Combine(windir, "explorer.exe");
            // A shell script stands in for explorer.exe and appends its first argument to a file
            // named after the script plus ".log".
            File.WriteAllText(explorer, "#!/bin/sh\necho \"$1\" >> \"$0.log\"\n");
            Process.Start("chmod", "+x " + explorer).WaitForExit();
            Environment.SetEnvironmentVariable("windir", windir);

            Host.Click("e", "driveBackupOpen");
            // The test waits for the first line before clicking the second button, so the log
            // keeps the clicks in order.
            Assert.True(Host.Wait(() => File.Exists(explorer + ".log")));
            Host.Click("e", "driveOpen");
            Assert.True(Host.Wait(() => File.ReadAllLines(explorer + ".log").Length == 2));

            // The backup folder is opened by the rule's target, and the drive by its root, "E:"
            // plus the directory separator.
            Assert.Equal(new[] { rule.Target, "E:" + Path.DirectorySeparatorChar }, File.ReadAllLines(explorer + ".log"));
        }
    }
}
