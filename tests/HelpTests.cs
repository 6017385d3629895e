/*
 * Drives the Help menu (top menu 2) of the running program: the about window, parsing of the
 * update server's answer, and the update window's error state. Texts are checked in German, and
 * Host.Language only clicks a language when it differs from Config.Language. The test that
 * switches to English switches back at the end, because the program is shared.
 */
using System.Windows.Forms;
using DE.Oneshell;
using DE.Oneshell.Utilities;
using DE.Oneshell.Windows.Forms;
using Xunit;

namespace SimpleDriveBackup.Tests
{
    public class HelpTests
    {
        public HelpTests()
        {
            Host.Start();
        }

        /// <summary>
        /// Reads a child control's text on the UI thread, because the forms belong to that thread.
        /// </summary>
        private static string Text(Control form, string name)
        {
            return Host.OnUi(() => form.Controls[name].Text);
        }

        [Fact]
        public void TheAboutItemOpensOneInfoWindow()
        {
            Host.Language("lng_German");
            // Help item 2 opens the about window.
            Host.OnUi(() => Host.MenuItem(2, 2).PerformClick());
            Infofeld info = Program.MainForm.info;
            Assert.Equal("Info über SimpleDriveBackup", Host.OnUi(() => info.Text));
            Assert.Equal("SimpleDriveBackup", Text(info, "productName"));
            Assert.Equal("Version 1.0", Text(info, "version"));

            // A second click must reuse the open window, not create another one.
            Host.OnUi(() => Host.MenuItem(2, 2).PerformClick());
            Assert.Same(info, Program.MainForm.info);

            Host.OnUi(() => info.Close());
            // Closing the window clears the flag that would otherwise block a new one.
            Assert.False(Root.IsInfofeldActive);
        }

        [Fact]
        public void UpdateInfoReadsTheServersAnswerOnly()
        {
            // A well-formed update answer makes Parse return true and fill the static Version and
            // URL fields.
            Assert.True(UpdateInfo.Parse("<update>\r\n<version>2.1.5</version>\r\n<download>https://d.example/</download>\r\n<whatsnew>https://w.example/</whatsnew>\r\n</update>\r\n"));
            Assert.Equal("2.1.5", UpdateInfo.Version);
            Assert.Equal("https://d.example/", UpdateInfo.DownloadUrl);
            Assert.Equal("https://w.example/", UpdateInfo.WhatIsNewUrl);
            // GetMajorAndMinor keeps the first two parts: "2.1.5" gives "2.1". Called with no
            // argument, it gives the running program's "1.0".
            Assert.Equal("2.1", MyApplication.GetMajorAndMinor(UpdateInfo.Version));
            Assert.Equal("1.0", MyApplication.GetMajorAndMinor());

            // A page with no update element, and plain text, both make Parse return false.
            Assert.False(UpdateInfo.Parse("<html><body>Not found</body></html>"));
            Assert.False(UpdateInfo.Parse("Not found"));
        }

        [Fact]
        public void WithoutAnUpdateServerTheUpdateWindowShowsTheErrorInTheCurrentLanguage()
        {
            Host.Language("lng_German");
            Host.OnUi(() => Host.MenuItem(2, 0).PerformClick());
            Updatefeld update = Program.MainForm.update;
            Assert.True(update.Error);
            Assert.Equal("Fehler bei der Überprüfung", Text(update, "information"));
            // In the error state, only OK is offered and Download stays hidden.
            Assert.True(Host.OnUi(() => update.Controls["ok"].Visible && !update.Controls["download"].Visible));

            Host.Language("lng_English");
            // The open window changes its text when the language changes.
            Assert.Equal("Validation error", Text(update, "information"));

            Host.OnUi(() => update.Close());
            Assert.False(Root.IsUpdatefeldActive);
            Host.Language("lng_German");
        }
    }
}
