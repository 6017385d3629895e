using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleDriveBackup.Tests
{
    /// <summary>
    /// Start starts the program once per test process through Program.Main, on a UI thread of its
    /// own, in a fresh folder, and keeps what the start showed. Two drives are present at start:
    /// one whose id file is no lowercase guid, then one with a valid id.
    /// </summary>
    public static class Host
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "SimpleDriveBackup.Tests." + Guid.NewGuid().ToString("N"));
        public static readonly string Settings = Path.Combine(Folder, "data", "Oneshell", "SimpleDriveBackup");
        public static readonly string PresentId = "{" + Guid.NewGuid() + "}";
        public static readonly string PresentDrive = MakeDrive("present", PresentId);
        public static readonly string BadId = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        public static readonly string BadIdDrive = MakeDrive("badid", BadId);
        public static string ConfigAtStart;
        public static string[] MenusAtStart;
        public static string PanelAtStart;
        private static readonly object starting = new object();
        private static Thread ui;

        /// <summary>
        /// Not a static constructor: the UI thread calls into this class while the start waits.
        /// </summary>
        public static void Start()
        {
            lock (starting)
            {
                if (ui == null) StartProgram();
            }
        }

        private static void StartProgram()
        {
            Environment.CurrentDirectory = Folder;
            Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(Folder, "user"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
            // A language of the user's own, with most of its texts missing.
            Directory.CreateDirectory(Settings);
            File.WriteAllText(Path.Combine(Settings, "lng_Custom.xml"), "<?xml version=\"1.0\"?><LngStruct><Name>Custom</Name><MainFile>Akte</MainFile></LngStruct>");
            Program.LogicalDrives = new[] { BadIdDrive, PresentDrive };

            ui = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            if (Wait(() => Program.MainForm != null && Program.MainForm.IsHandleCreated) && Wait(() => Panel("/") != null))
            {
                ConfigAtStart = File.ReadAllText(Path.Combine(Settings, "Config.xml"));
                MenusAtStart = OnUi(() => Menu.Items.Cast<ToolStripItem>().Select(item => item.Text).ToArray());
                PanelAtStart = OnUi(() => Panel("/").Controls["driveUUID_/"].Text);
            }
        }

        public static string MakeDrive(string name, string idFile)
        {
            string drive = Path.Combine(Folder, "drives", name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(drive);
            if (idFile != null) File.WriteAllText(drive + idFile, "");
            return drive;
        }

        public static bool Wait(Func<bool> condition)
        {
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(50))
            {
                if (condition()) return true;
            }
            return false;
        }

        public static T OnUi<T>(Func<T> function)
        {
            return (T)Program.MainForm.Invoke(function);
        }

        public static void OnUi(Action action)
        {
            Program.MainForm.Invoke(action);
        }

        /// <summary>
        /// Waits for the message box that the UI thread shows, closes it and gives its text.
        /// </summary>
        public static string CloseMessageBox()
        {
            Form box = null;
            Wait(() => (box = OnUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm"))) != null);
            return OnUi(() => { box.Close(); return box.Text; });
        }

        public static MenuStrip Menu
        {
            get { return (MenuStrip)Program.MainForm.Controls["menuStrip1"]; }
        }

        public static ToolStripMenuItem MenuItem(int menu, int item)
        {
            return (ToolStripMenuItem)((ToolStripMenuItem)Menu.Items[menu]).DropDownItems[item];
        }

        public static Control Panel(string ident)
        {
            return OnUi(() => Program.MainForm.Controls["driveGroupBox_" + ident]);
        }

        public static void Click(string ident, string button)
        {
            OnUi(() => ((Button)Panel(ident).Controls[button + "_" + ident]).PerformClick());
        }

        public static void Language(string ident)
        {
            if (Config.Language != ident) OnUi(() => Program.MainForm.availLanguages[ident].PerformClick());
        }
    }
}
