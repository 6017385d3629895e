/*
 * Checks how the running program handles drives: the drives present at start, a view toggle for
 * inactive drives, and drives that are added and removed. Each constructor calls Host.Start, so
 * all tests share one program, one Config and one main form, and they run one at a time. Every
 * drive here has the ident "/", so each test removes or checks the single "driveGroupBox_/" panel
 * through Host.OnUi on the UI thread. Tests that change shared state put it back.
 */
using System.IO;
using DE.Oneshell.Events;
using Xunit;

namespace SimpleDriveBackup.Tests
{
    /// <summary>
    /// Under Mono a drive root is an absolute folder, so every drive here has the ident "/".
    /// </summary>
    public class DriveTests
    {
        public DriveTests()
        {
            Host.Start();
        }

        [Fact]
        public void ADrivePresentAtStartWithAValidIdGetsARuleAndAPanel()
        {
            // Both start drives map to "/", but the panel shows the lowercase id; the uppercase
            // BadId gets no rule, as checked below.
            Assert.Equal(Host.PresentId, Host.PanelAtStart);
            Rule rule = Config.GetRule(Host.PresentId);
            Assert.True(rule.Active);
            // Host points USERPROFILE at Folder/user, so the default target is that folder, then
            // SimpleDriveBackup, then the drive id.
            Assert.Equal(Path.Combine(Host.Folder, "user", "SimpleDriveBackup", Host.PresentId), rule.Target);
            Assert.True(Directory.Exists(rule.Target));
            Assert.False(Config.ContainsRule(Host.BadId));
        }

        [Fact]
        public void AnInactiveDriveIsShownOnlyWithAllDrives()
        {
            Rule rule = Config.GetRule(Host.PresentId);
            rule.Active = false;
            Config.UpdateRule(rule);
            // Dropping the start panel means that any "/" panel seen next was built by the menu
            // click.
            Host.OnUi(() => Program.MainForm.RemoveDriveGroupBoxMethod("/"));
            try
            {
                // The first click of Extras item 0 turns the all-drives view on, and the inactive
                // drive appears; the second click at the next assert turns it off again.
                Host.OnUi(() => Host.MenuItem(1, 0).PerformClick());
                Assert.Equal(Host.PresentId, Host.OnUi(() => Host.Panel("/").Controls["driveUUID_/"].Text));

                Host.OnUi(() => Host.MenuItem(1, 0).PerformClick());
                Assert.Null(Host.Panel("/"));
            }
            finally
            {
                // Restored in finally, since every later test reads this same shared rule.
                rule.Active = true;
                Config.UpdateRule(rule);
            }
        }

        [Fact]
        public void APluggedInDriveGetsAnIdFileARuleAndAPanelAndLosesThePanelWhenRemoved()
        {
            Host.OnUi(() => Program.MainForm.RemoveDriveGroupBoxMethod("/"));
            // With a null id file the drive folder starts empty, so the only file found afterwards
            // is the one the program wrote.
            string drive = Host.MakeDrive("plugged", null);

            // Calls the handler directly with an "add" event, as if the drive had just been
            // plugged in.
            Program.LogicalDrivesHandler(null, new LogicalDriveEventArgs(new[] { drive }, "add"));

            FileInfo idFile = new DirectoryInfo(drive).GetFiles()[0];
            Assert.Matches(@"^\{[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}\}$", idFile.Name);
            Assert.True(idFile.IsReadOnly);
            Assert.True(Config.ContainsRule(idFile.Name));
            Assert.Equal(idFile.Name, Host.OnUi(() => Host.Panel("/").Controls["driveUUID_/"].Text));

            Program.LogicalDrivesHandler(null, new LogicalDriveEventArgs(new[] { drive }, "remove"));

            Assert.Null(Host.Panel("/"));
        }

        [Fact]
        public void APluggedInDriveWhoseBracedFilesHoldNoIdGetsAnIdFileOfItsOwn()
        {
            Host.OnUi(() => Program.MainForm.RemoveDriveGroupBoxMethod("/"));
            // "{Kopie}" is braced but is not a guid, so the program must not take it as the id.
            string drive = Host.MakeDrive("copied", "{Kopie}");

            Program.LogicalDrivesHandler(null, new LogicalDriveEventArgs(new[] { drive }, "add"));

            string uuid = Host.OnUi(() => Host.Panel("/").Controls["driveUUID_/"].Text);
            Assert.Matches(@"^\{[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}\}$", uuid);
            // The drive path ends in a separator, so appending the id gives the id file's full
            // path.
            Assert.True(File.Exists(drive + uuid));
            Program.LogicalDrivesHandler(null, new LogicalDriveEventArgs(new[] { drive }, "remove"));
        }
    }
}
