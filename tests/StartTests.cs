/*
 * Checks what a start leaves behind and how languages behave. StartTests reads the menu and
 * Config.xml texts that Host captured right after its single start, so later language switches
 * cannot change them. Language tests click language menu items and then return to German, because
 * Host.Language only clicks when the current language differs. A settings fallback test loads
 * Config and Lng in a separate application domain. A final test checks that closing the main
 * window only hides it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DE.Oneshell;
using Xunit;

namespace SimpleDriveBackup.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            Host.Start();
        }

        [Fact]
        public void StartWritesTheSettingsAndShowsTheGermanMenus()
        {
            // MenusAtStart was taken once, right after start, so this checks the start state only.
            Assert.Equal(new[] { "Datei", "Extras", "Hilfe" }, Host.MenusAtStart);
            Assert.Contains("<Language>lng_German</Language>", Host.ConfigAtStart);
            // Host set USERPROFILE to Folder/user, so the default backup folder is
            // Folder/user/SimpleDriveBackup.
            Assert.Contains("<StandardBackupDirectory>" + Path.Combine(Host.Folder, "user", "SimpleDriveBackup") + "</StandardBackupDirectory>", Host.ConfigAtStart);
            // The language files are written into the settings folder, which lies under the
            // XDG_DATA_HOME that Host set.
            Assert.Contains("<Name>Deutsch</Name>", File.ReadAllText(Path.Combine(Host.Settings, "lng_German.xml")));
            Assert.Contains("<Name>English</Name>", File.ReadAllText(Path.Combine(Host.Settings, "lng_English.xml")));
            Assert.True(Directory.Exists(Program.MainForm.SimpleDriveBackupFolder));
            Assert.True(Host.OnUi(() => Program.MainForm.Visible));
        }

        [Fact]
        public void ChoosingEnglishRetextsTheMenusAndIsSaved()
        {
            // Setting German first makes the switch to English a real click, not skipped.
            Host.Language("lng_German");
            Host.Language("lng_English");

            Assert.Equal("File", Host.OnUi(() => Host.Menu.Items[0].Text));
            Assert.Equal("View all drives", Host.OnUi(() => Host.MenuItem(1, 0).Text));
            Assert.True(Program.MainForm.availLanguages["lng_English"].Checked);
            Assert.False(Program.MainForm.availLanguages["lng_German"].Checked);
            Assert.Contains("<Language>lng_English</Language>", File.ReadAllText(Path.Combine(Host.Settings, "Config.xml")));
            Host.Language("lng_German");
        }

        [Fact]
        public void MissingTextsOfAnotherLanguageAreFilledFromEnglishAndWrittenBack()
        {
            // Host wrote lng_Custom.xml with only Name and MainFile.
            Host.Language("lng_Custom");

            Assert.Equal("Akte", Host.OnUi(() => Host.Menu.Items[0].Text));
            // MainHelp is missing from the custom file, so the English "Help" fills it, and at the
            // next assert it is saved into the file.
            Assert.Equal("Help", Host.OnUi(() => Host.Menu.Items[2].Text));
            Assert.Contains("<MainHelp>Help</MainHelp>", File.ReadAllText(Path.Combine(Host.Settings, "lng_Custom.xml")));
            Host.Language("lng_German");
        }

        [Fact]
        public void ALanguageThatCannotBeReadLeavesTheLanguageAsItWas()
        {
            Host.Language("lng_German");
            // Adds a menu entry for a language that has no file in the settings folder.
            Host.OnUi(() => Program.MainForm.AddLanguageMethod("lng_Gone", "Gone"));

            Host.OnUi(() => Program.MainForm.availLanguages["lng_Gone"].PerformClick());

            // The failed load keeps both the saved language and the German menu texts.
            Assert.Equal("lng_German", Config.Language);
            Assert.Equal("Datei", Host.OnUi(() => Host.Menu.Items[0].Text));
        }

        [Theory]
        [InlineData("<?xml version=\"1.0\"?><ConfigSettings><Language>lng_Klingon</Language><Rules /></ConfigSettings>")]
        [InlineData("<?xml version=\"1.0\"?><ConfigSettings><Language>lng_Eng")]
        public void ASettingsFileWithoutItsLanguageFileOrBrokenFallsBackToGerman(string config)
        {
            // Lng.Load runs once per application domain, so this start runs in a domain of its own.
            AppDomain domain = AppDomain.CreateDomain("fallback", null, AppDomain.CurrentDomain.SetupInformation);
            // Both cases expect the German language, its "Datei" text and 0 rules: a config that
            // names a language without a file, and a truncated config.
            try
            {
                // LoadWithConfig is static and runs inside the other domain, so the input and the
                // result pass through domain data.
                domain.SetData("config", config);
                domain.DoCallBack(LoadWithConfig);
                Assert.Equal("lng_German Datei 0", domain.GetData("result"));
            }
            finally
            {
                // Unloading discards the domain's statics, which the shared program never saw.
                AppDomain.Unload(domain);
            }
        }

        private static void LoadWithConfig()
        {
            // A fresh folder holds only Config.xml, so no language file exists beside it.
            DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SimpleDriveBackup.Tests." + Guid.NewGuid().ToString("N")));
            File.WriteAllText(Path.Combine(folder.FullName, "Config.xml"), (string)AppDomain.CurrentDomain.GetData("config"));
            // Both the settings and the language lookups point at the fresh folder.
            Root.SettingsDirectory = Root.LanguageDirectory = folder;

            Config.Load();
            Lng.Load();

            // The result packs the language, the MainFile text and the rule count into one string
            // for the assert.
            AppDomain.CurrentDomain.SetData("result", Config.Language + " " + Lng.GetValue("MainFile") + " " + Config.Rules.Count);
        }

        [Fact]
        public void ClosingTheWindowHidesItAndTheTrayShowsItAgain()
        {
            // The tray menu is private, so it is read through reflection.
            ContextMenuStrip tray = (ContextMenuStrip)typeof(Mainmenu).GetField("contextMenuStripNotifyIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Program.MainForm);

            // Closing hides the window and does not end the program; IsShuttingDown stays false.
            Host.OnUi(() => Program.MainForm.Close());
            Assert.False(Host.OnUi(() => Program.MainForm.Visible));

            // The first tray item shows the window again.
            Host.OnUi(() => tray.Items[0].PerformClick());
            Assert.True(Host.OnUi(() => Program.MainForm.Visible));
            Assert.False(Root.IsShuttingDown);
        }
    }
}
