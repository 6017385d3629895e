/*
 * Keeps one backup rule for each removable drive that carries a hidden file named by a braced id,
 * and shows or hides a group box for that drive in the main window. Main sets the settings
 * folders, loads the configuration and language texts, and fills the unit table used by the size
 * limits before opening the window. AddLogicalDrives scans every letter at once, while
 * LogicalDrivesHandler reacts to the add and remove events wired in StartLogicalDrives. Both call
 * SetRule before reading the rule, so a rule exists for each id they find. Window changes go
 * through MainForm.Invoke, so MainForm must be assigned before a scan or event runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Net;
using DE.Oneshell;
using DE.Oneshell.IO;
using DE.Oneshell.Text.Regularexpressions;
using DE.Oneshell.Windows.Forms;

namespace SimpleDriveBackup
{
    static class Program
    {
        public static Dictionary<string, RuleForm> ruleForms = new Dictionary<string, RuleForm>();
        public static Dictionary<string, DiffForm> diffForms = new Dictionary<string, DiffForm>();
        public static Mainmenu MainForm;
        /// <summary>
        /// When true, drives whose rule is inactive are still shown.
        /// </summary>
        public static bool ShowAll = false;
        /// <summary>
        /// Maps a unit name to bytes per unit, e.g. "5" with "MB" gives 5 * 1048576 = 5242880. The
        /// empty key maps to 0, so a limit without a unit becomes 0, which the size checks treat as
        /// no limit. The largest value, 1073741824, still fits in an int.
        /// </summary>
        public static Dictionary<string, int> UnitConvert = new Dictionary<string, int>();
        /// <summary>
        /// The fixed set of drive roots that AddLogicalDrives checks one by one.
        /// </summary>
        public static string[] LogicalDrives = new string[] { 
            "A:\\", "B:\\","C:\\","D:\\","E:\\","F:\\",
            "G:\\","H:\\","I:\\","J:\\","K:\\","L:\\",
            "M:\\","N:\\","O:\\","P:\\","Q:\\","R:\\",
            "S:\\","T:\\","U:\\","V:\\","W:\\","X:\\",
            "Y:\\","Z:\\" };

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Root.ProductName = "SimpleDriveBackup";
            // Both folders resolve to the same path, e.g.
            // LocalApplicationData\Oneshell\SimpleDriveBackup.
            Root.SettingsDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Oneshell" + Path.DirectorySeparatorChar + Root.ProductName);
            Root.LanguageDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Oneshell" + Path.DirectorySeparatorChar + Root.ProductName);
            
            // Configuration and texts are loaded before anything reads rules or calls
            // Lng.GetValue.
            Config.Load();
            Lng.Load();

            // Dictionary.Add throws on a repeated key, so the table is filled once here and
            // nowhere else.
            Program.UnitConvert.Add("", 0);
            Program.UnitConvert.Add("Byte", 1);
            Program.UnitConvert.Add("KB", 1024);
            Program.UnitConvert.Add("MB", 1024 * 1024);
            Program.UnitConvert.Add("GB", 1024 * 1024 * 1024);

            // Returns without opening a window when Root.IsApplicationStarted reports true for
            // this name.
            if (Root.IsApplicationStarted("SimpleDriveBackup")) return;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Mainmenu());
        }

        ///<summary>
        ///LogicalDrives Event gestarten
        ///</summary>
        public static void StartLogicalDrives()
        {
            // Add and remove events go to the same handler, which tells them apart by the event
            // arguments' on field.
            DE.Oneshell.Events.LogicalDrives logicalDrives = new DE.Oneshell.Events.LogicalDrives();
            logicalDrives.OnLogicalDriveAdd += new DE.Oneshell.Events.LogicalDrives.LogicalDriveChangeHandler(LogicalDrivesHandler);
            logicalDrives.OnLogicalDriveRemove += new DE.Oneshell.Events.LogicalDrives.LogicalDriveChangeHandler(LogicalDrivesHandler);
        }

        /// <summary>
        /// Vorhandene Laufwerke einfuegen
        /// </summary>
        public static void AddLogicalDrives()
        {
            foreach (string logical_drive in Program.LogicalDrives)
            {
                try
                {
                    DriveInfo drive = new DriveInfo(logical_drive);
                    // Drives that are not ready, network drives and CD drives are skipped.
                    if (!drive.IsReady || drive.DriveType == DriveType.Network || drive.DriveType == DriveType.CDRom)
                    {
                        continue;
                    }

                    string uuid = string.Empty;
                    DirectoryInfo directory = new DirectoryInfo(logical_drive);

                    // Versteckte Datei suchen, wenn vorhanden UUID ueberschreiben
                    FileInfo[] files = directory.GetFiles("{*}");
                    if (files.Length > 0)
                    {
                        foreach (FileInfo file in files)
                        {
                            // The pattern only accepts lowercase letters and digits in 8-4-4-4-12
                            // groups inside braces. Comparing the capture with the whole name
                            // rejects a name that merely contains an id, such as one with an
                            // extension.
                            if (file.Name == RegularExpressions.GetRegexResult(file.Name, @"(?<uuid>\{[a-z0-9]{8}\-[a-z0-9]{4}\-[a-z0-9]{4}\-[a-z0-9]{4}\-[a-z0-9]{12}\})", "uuid"))
                            {
                                uuid = file.Name;
                                break;
                            }
                        }
                        // Unlike the event handler, the scan creates no id file, so a drive
                        // without one is skipped.
                        if (uuid == string.Empty)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    SetRule(logical_drive, uuid);

                    Rule rule = Config.GetRule(uuid);

                    // An active rule, or ShowAll, adds the box; otherwise any box for that letter
                    // is removed. The letter goes lowercase, e.g. "E:\\" becomes "e".
                    if (rule.Active || ShowAll)
                    {
                        MainForm.Invoke(MainForm.myDelegateAddDriveGroupBox, logical_drive.Substring(0, 1).ToLower(), uuid);
                    }
                    else
                    {
                        MainForm.Invoke(MainForm.myDelegateRemoveDriveGroupBox, logical_drive.Substring(0, 1).ToLower());
                    }
                }
                catch (Exception e)
                {
                    //do nothing
                }
            }
        }

        // Vorhandene Sprachen anzeigen
        public static void SetLanguages()
        {
            // Passes each language key and its value to the form, one Invoke per entry.
            Dictionary<string, string> LanguageList = Lng.GetLanguages();
            foreach (string lng in LanguageList.Keys)
            {
                MainForm.Invoke(
                    MainForm.myDelegateAddLanguage,
                    lng,
                    LanguageList[lng]
                );
            }
        }

        //Abfrage URL-Content
        public static string GetUrlResponse(string url)
        {
            // Exceptions from the request or response reach the caller.
            WebRequest request = WebRequest.Create(url);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.ASCII))
            {
                StringBuilder builder = new StringBuilder();
                // Reads line by line and joins the lines with CRLF, so a non-empty body always
                // ends in CRLF and an empty body returns an empty string.
                while (-1 != reader.Peek())
                {
                    builder.Append(reader.ReadLine());
                    builder.Append("\r\n");
                }
                return builder.ToString();
            }
        }

        //Regelsatz festlegen
        private static void SetRule(string drive, string uuid)
        {
            // A rule is only created for an unknown id, so settings already stored for a drive are
            // kept.
            if (!Config.ContainsRule(uuid))
            {
                DriveInfo driveInfo = new DriveInfo(drive);

                Rule rule = new Rule();
                rule.Active = true;
                rule.AutoSync = false;
                // The new rule starts active, without automatic sync, and is named after the
                // volume label.
                rule.Name = driveInfo.VolumeLabel;
                // The target is the standard backup folder plus the id, e.g.
                // StandardBackupDirectory\{id}.
                rule.Target = Config.StandardBackupDirectory + Path.DirectorySeparatorChar + uuid;
                // Empty size strings mean no limit, since SyncMethods only converts them when
                // their length is above 0.
                rule.FileSizeMin = "";
                rule.FileSizeMinUnit = "";
                rule.FileSizeMax = "";
                rule.FileSizeMaxUnit = "";

                // Splitting an empty string gives a one-element array holding "", which the
                // exclude checks skip through their length test.
                rule.ExcludeDirectories = string.Empty.Split(string.Empty.ToCharArray());
                rule.ExcludeFiles = string.Empty.Split(string.Empty.ToCharArray());
                rule.UUID = uuid;
                rule.LastSync = DateTime.Now;
                // The target folder is created here because GetDiff writes its list file into it.
                if (!Directory.Exists(rule.Target))
                {
                    Directory.CreateDirectory(rule.Target);
                }

                Config.AddRule(rule);
            }
        }

        //LogicalDrives Event
        public static void LogicalDrivesHandler(object logicalDrive, DE.Oneshell.Events.LogicalDriveEventArgs logicalDriveEventArgs)
        {
            // Each entry is a drive root such as "E:\\"; the letter is taken from its first
            // character.
            foreach (string logical_drive in logicalDriveEventArgs.logicalDrive)
            {
                if (logicalDriveEventArgs.on == "add")
                {
                    //Wechseldatenträger einblenden, wenn nicht vorhanden
                    try
                    {
                        string uuid = string.Empty;
                        DirectoryInfo directory = new DirectoryInfo(logical_drive);

                        // Versteckte Datei suchen, wenn vorhanden UUID ueberschreiben
                        FileInfo[] files = directory.GetFiles("{*}");
                        if (files.Length > 0)
                        {
                            foreach (FileInfo file in files)
                            {
                                if (file.Name == RegularExpressions.GetRegexResult(file.Name, @"(?<uuid>\{[a-z0-9]{8}\-[a-z0-9]{4}\-[a-z0-9]{4}\-[a-z0-9]{4}\-[a-z0-9]{12}\})", "uuid"))
                                {
                                    uuid = file.Name;
                                    break;
                                }
                            }
                        }
                        if (uuid == string.Empty)
                        {
                            // A drive without a valid id file gets one. Guid.ToString gives lowercase
                            // digits, so the name matches the pattern when the drive comes back.
                            uuid = "{" + System.Guid.NewGuid().ToString() + "}";
                            // Writes an empty file named by the id at the drive root, then makes
                            // it hidden and read-only.
                            MyFile.SetContent(logical_drive + uuid, "");

                            FileInfo file_info = new FileInfo(logical_drive + uuid);
                            file_info.Attributes = FileAttributes.Hidden;
                            file_info.IsReadOnly = true;
                        }

                        SetRule(logical_drive, uuid);

                        Rule rule = Config.GetRule(uuid);

                        // A missing rule ends the loop, so later drives in the same event are not
                        // handled.
                        if (rule == null)
                        {
                            break;
                        }

                        if (rule.Active || ShowAll)
                        {
                            MainForm.Invoke(MainForm.myDelegateAddDriveGroupBox, logical_drive.Substring(0, 1).ToLower(), uuid);
                            // With AutoSync the backup starts right after the box is added.
                            if (rule.AutoSync)
                            {
                                MainForm.Invoke(MainForm.myDelegateStartBackup, logical_drive.Substring(0, 1).ToLower());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //do nothing
                    }
                }
                else if (logicalDriveEventArgs.on == "remove")
                {
                    // Removal goes by drive letter alone; no id file is read.
                    MainForm.Invoke(MainForm.myDelegateRemoveDriveGroupBox, logical_drive.Substring(0, 1).ToLower());
                }
            }
        }
    }
}
