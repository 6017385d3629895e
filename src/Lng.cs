/*
 * Provides the program's translated interface texts through a static key-to-text table backed by
 * XML language files in Root.LanguageDirectory. Load must run first. It fills built-in German and
 * English tables, writes lng_German.xml and lng_English.xml when they are missing, then reads the
 * file named by Config.Language and falls back to German. ReadLng deserializes a file into
 * LngStruct, copies every field into the Current table and fills empty entries from the built-in
 * defaults, rewriting the file when it had gaps. GetValue serves lookups from Current, and
 * GetLanguages lists the readable language files so one can be chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using DE.Oneshell;

namespace SimpleDriveBackup
{
    /// <summary>
    /// All members are static, so there is one active language per process. The keys shared by the
    /// dictionaries, the LngStruct fields and the file elements tie the parts together.
    /// </summary>
    public class Lng
    {
        /// <summary>
        /// XmlSerializer maps each public field to an XML element of the same name, so these field
        /// names are the file format. Renaming one makes older files deserialize that field as
        /// null, which FillEmptyFields then replaces with a built-in default. Each text field name
        /// also matches a key in the German, English and Current dictionaries.
        /// </summary>
        public class LngStruct
        {
            /// <summary>
            /// Display name of the language stored in the file. GetLanguages returns it next to the
            /// file name, and it is not a lookup key in Current.
            /// </summary>
            public string Name;

            /// <summary>
            /// Adding a text means adding a field here, an entry to both built-in dictionaries, and
            /// a matching line in CreateGermanLng, CreateEnglishLng, CreateCurrentLng and ReadLng,
            /// since each of them copies the fields one by one.
            /// </summary>
            public string MainLanguage;
            public string MainFile;
            public string MainExtras;
            public string MainHelp;
            public string MainClose;
            public string MainAbout;
            public string MainUpdate;
            public string MainAllDrives;
            public string MainOpenSDB;
            public string MainStartBackup;
            public string MainStartDiff;
            public string MainOpenSource;
            public string MainOpenBackup;
            public string MainOpenSettings;

            public string DiffScanresult;
            public string DiffTableOfContents;
            public string DiffCopyDirectories;
            public string DiffCopyFiles;
            public string DiffCopySize;

            public string RuleSettings;
            public string RuleName;
            public string RuleBackupDirectory;
            public string RuleSelectDirectory;
            public string RuleExcludeFiles;
            public string RuleExcludeDirectories;
            public string RuleFileSize;
            public string RuleFileSizeFrom;
            public string RuleFileSizeTo;
            public string RuleUseDrive;
            public string RuleAutoSync;
            public string RuleYes;
            public string RuleAction;
            public string RuleSave;
            public string RuleErrorNoDirectory;
            public string RuleError;

            public string SyncInitialize;
            public string SyncCreateDirectories;
            public string SyncCreateFiles;
            public string SyncBackupReady;
            public string SyncDurationReady;
            public string SyncNA;
            public string InfoAbout;
            public string DiffIsOnWork;
            public string DiffInProgress;
            public string MainStopBackup;

            public string UpdateDownload;
            public string UpdateWhatIsNew;
            public string UpdateAbort;
            public string UpdateOk;

            public string UpdateTitle;
            public string UpdateInformationNew;
            public string UpdateInformationNotNew;
            public string UpdateInformationError;
            public string UpdateExtendedInformationNew;
            public string UpdateExtendedInformationNotNew;
            public string UpdateExtendedInformationError;
        }

        /// <summary>
        /// Built-in German texts. They seed lng_German.xml and fill gaps when Config.Language is
        /// exactly "lng_German".
        /// </summary>
        private static Dictionary<string, string> German = new Dictionary<string, string>();
        /// <summary>
        /// Built-in English texts. They seed lng_English.xml and fill gaps for every language other
        /// than German, including any further lng_*.xml files in the directory.
        /// </summary>
        private static Dictionary<string, string> English = new Dictionary<string, string>();

        /// <summary>
        /// Active texts served by GetValue. Its key set comes from German in LoadLanguages and
        /// stays fixed afterwards, while ReadLng only replaces the values.
        /// </summary>
        private static Dictionary<string, string> Current = new Dictionary<string, string>();
        /// <summary>
        /// Display name read from the loaded file, kept so that CreateCurrentLng writes it back
        /// unchanged.
        /// </summary>
        private static string Name;

        /// <summary>
        /// Sets up the language system at start-up. LoadLanguages must run before any file is
        /// written or read, because the Create methods and FillEmptyFields index the built-in
        /// dictionaries.
        /// </summary>
        public static void Load()
        {
            // The directory must exist before File.CreateText writes the default files into it.
            if (!Root.LanguageDirectory.Exists) Root.LanguageDirectory.Create();

            // Dictionary.Add throws on a duplicate key, so this call, and with it Load, can run
            // only once per process.
            LoadLanguages();

            //Anlegen der ganz normalen lokalen Sprachdateien
            if (!File.Exists(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + "lng_German.xml")) CreateGermanLng();
            if (!File.Exists(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + "lng_English.xml")) CreateEnglishLng();

            // The configured language is tried first. ReadLng returns false when the file is
            // missing or cannot be deserialized.
            if (!ReadLng())
            {
                // Switches the setting to German so that the retry reads lng_German.xml.
                Config.Language = "lng_German"; //von vorne
                if (!ReadLng())
                {
                    // This is reached only when even lng_German.xml is unreadable. Overwriting it
                    // with the built-in German texts gives the last read a well-formed file, and
                    // the result of that read is not checked.
                    CreateGermanLng();
                    ReadLng();
                }
            }
        }

        /// <summary>
        /// Fills the two built-in tables with the same keys, then seeds Current with those keys and
        /// empty values. FillEmptyFields looks up German[key] or English[key] for each empty
        /// Current entry, so a key missing from the table in use makes that lookup throw inside
        /// ReadLng, which then returns false.
        /// </summary>
        private static void LoadLanguages()
        {
            //German
            German.Add("MainLanguage",                   "Sprache");
            German.Add("MainFile",                       "Datei");
            German.Add("MainExtras",                     "Extras");
            German.Add("MainHelp",                       "Hilfe");
            German.Add("MainClose",                      "Beenden");
            // Texts containing {0} carry a placeholder. GetValue returns them unformatted, so a
            // translation should keep the {0}.
            German.Add("MainAbout",                      "Über {0}");
            German.Add("MainUpdate",                     "Suche nach Aktualisierungen");
            German.Add("MainAllDrives",                  "Alle Laufwerke anzeigen");
            German.Add("MainOpenSDB",                    "{0} öffnen");
            German.Add("MainStartBackup",                "Sicherungsvorgang starten");
            German.Add("MainStartDiff",                  "Auf Unterschied scannen");
            German.Add("MainOpenSource",                 "Quelllaufwerk öffnen");
            German.Add("MainOpenBackup",                 "Sicherungsverzeichnis öffnen");
            German.Add("MainOpenSettings",               "Einstellungen öffnen");

            German.Add("DiffScanresult",                 "Scanergebnis");
            German.Add("DiffTableOfContents",            "Zusammenfassung");
            German.Add("DiffCopyDirectories",            "Anzahl zu erstellende Verzeichnisse");
            German.Add("DiffCopyFiles",                  "Anzahl zu kopierender Dateien");
            German.Add("DiffCopySize",                   "Dateiemge in MB");

            German.Add("RuleSettings",                   "Einstellungen");   
            German.Add("RuleName",                       "Name");   
            German.Add("RuleBackupDirectory",            "Sicherungsverzeichnis");   
            German.Add("RuleSelectDirectory",            "Verzeichnis auswählen");   
            German.Add("RuleExcludeFiles",               "Dateien ausschließen");   
            German.Add("RuleExcludeDirectories",         "Verzeichnisse auschließen");
            German.Add("RuleFileSize",                   "Dateigröße");
            German.Add("RuleFileSizeFrom",               "Von");
            German.Add("RuleFileSizeTo",                 "Bis");
            German.Add("RuleUseDrive",                   "Soll das Laufwerk berücksichtigt werden?");
            German.Add("RuleAutoSync",                   "Synchronisation automatisch starten?");
            German.Add("RuleYes",                        "Ja");
            German.Add("RuleAction",                     "Aktion");
            German.Add("RuleSave",                       "Speichern");
            German.Add("RuleErrorNoDirectory",           "Das angegebenen Sicherungsverzeichnis existiert nicht!");
            German.Add("RuleError",                      "Fehler");

            German.Add("SyncInitialize",                 "Initialisieren");
            German.Add("SyncCreateDirectories",          "Verzeichnisse erstellen");
            German.Add("SyncCreateFiles",                "Dateien erstellen");
            German.Add("SyncBackupReady",                "Backup beendet");
            German.Add("SyncDurationReady",              "fertig");
            German.Add("SyncNA",                         "N/A");
            German.Add("InfoAbout",                      "Info über {0}");
            German.Add("DiffIsOnWork",                   "Der Scanvorgang läuft noch");
            German.Add("DiffInProgress",                 "In Bearbeitung");
            German.Add("MainStopBackup",                 "Sicherungsvorgang abbrechen");
            
            German.Add("UpdateDownload",                 "Herunterladen");
            German.Add("UpdateWhatIsNew",                "Was ist neu?");
            German.Add("UpdateAbort",                    "Abbrechen");
            German.Add("UpdateOk",                       "OK");

            German.Add("UpdateTitle",                    "Information");
            German.Add("UpdateInformationNew",           "Die neue Version {0} wurde veröffentlicht.");
            German.Add("UpdateInformationNotNew",        "Ihre Version ist aktuell.");
            German.Add("UpdateInformationError",         "Fehler bei der Überprüfung");
            // These two hold a single space, not an empty string. FillEmptyFields skips both keys
            // anyway, so a language file may leave them blank.
            German.Add("UpdateExtendedInformationNew",   " ");
            German.Add("UpdateExtendedInformationNotNew", " ");
            German.Add("UpdateExtendedInformationError", "Versuchen Sie es zu einen späteren Zeitpunkt noch einmal"); 

            //English
            English.Add("MainLanguage",                   "Language");
            // The English block must list the same keys as the German one. German.Keys alone
            // decides which keys Current gets, and FillEmptyFields reads English for every
            // non-German language.
            English.Add("MainFile",                       "File");
            English.Add("MainExtras",                     "Extras");
            English.Add("MainHelp",                       "Help");
            English.Add("MainClose",                      "Close");
            English.Add("MainAbout",                      "About {0}");
            English.Add("MainUpdate",                     "Search for updates");
            English.Add("MainAllDrives",                  "View all drives");
            English.Add("MainOpenSDB",                    "Open {0}");
            English.Add("MainStartBackup",                "Start backup");
            English.Add("MainStartDiff",                  "Scan to difference");
            English.Add("MainOpenSource",                 "Open source drive");
            English.Add("MainOpenBackup",                 "Open Backupdirectory");
            English.Add("MainOpenSettings",               "Open settings");

            English.Add("DiffScanresult",                 "Scanresult");
            English.Add("DiffTableOfContents",            "Summary");
            English.Add("DiffCopyDirectories",            "Number to be created directory");
            English.Add("DiffCopyFiles",                  "Number to be copied files");
            English.Add("DiffCopySize",                   "Size in MB");

            English.Add("RuleSettings",                   "Settings");
            English.Add("RuleName",                       "Name");
            English.Add("RuleBackupDirectory",            "Backupdirectory");
            English.Add("RuleSelectDirectory",            "Select directory");
            English.Add("RuleExcludeFiles",               "Exclude files");
            English.Add("RuleExcludeDirectories",         "Exclude directories");
            English.Add("RuleFileSize",                   "Filesize");
            English.Add("RuleFileSizeFrom",               "From");
            English.Add("RuleFileSizeTo",                 "To");
            English.Add("RuleUseDrive",                   "Will this drive be used?");
            English.Add("RuleAutoSync",                   "Start synchronization automatically?");
            English.Add("RuleYes",                        "Yes");
            English.Add("RuleAction",                     "Action");
            English.Add("RuleSave",                       "Save");
            English.Add("RuleErrorNoDirectory",           "The specified backup directory does not exist!");
            English.Add("RuleError",                      "Error");

            English.Add("SyncInitialize",                 "Initialize");
            English.Add("SyncCreateDirectories",          "Create directories");
            English.Add("SyncCreateFiles",                "Create files");
            English.Add("SyncBackupReady",                "Backup completed");
            English.Add("SyncDurationReady",              "ready");
            English.Add("SyncNA",                         "N/A");
            English.Add("InfoAbout",                      "About {0}");
            English.Add("DiffIsOnWork",                   "The scan is still running");
            English.Add("DiffInProgress",                 "In progress");
            English.Add("MainStopBackup",                 "Stop backup process");

            English.Add("UpdateDownload",                 "Download");
            English.Add("UpdateWhatIsNew",                "What's New?");
            English.Add("UpdateAbort",                    "Cancel");
            English.Add("UpdateOk",                       "OK");

            English.Add("UpdateTitle",                    "Information");
            English.Add("UpdateInformationNew",           "New version {0} was released.");
            English.Add("UpdateInformationNotNew",        "Your version is up-to-data.");
            English.Add("UpdateInformationError",         "Validation error");
            English.Add("UpdateExtendedInformationNew",   " ");
            English.Add("UpdateExtendedInformationNotNew", " ");
            English.Add("UpdateExtendedInformationError", "Please try again later");
          
            // Only German's keys go into Current, with empty values until ReadLng succeeds.
            // GetValue returns those empty strings before then.
            foreach (string key in German.Keys) Current.Add(key, string.Empty);
        }

        /// <summary>
        /// Returns the active text for a key. An unknown key does not throw but yields a visible
        /// marker: GetValue("Foo") returns KeyNotExists('Foo'). One of the two exempt keys whose
        /// file element was missing returns null.
        /// </summary>
        public static string GetValue(string key)
        {
            if(!Current.ContainsKey(key)) return "KeyNotExists('" + key + "')";
            return Current[key];
        }

        /// <summary>
        /// Writes the built-in German texts to lng_German.xml, replacing any existing file because
        /// File.CreateText truncates it. LoadLanguages must have run first; otherwise the first
        /// dictionary lookup throws KeyNotFoundException, which the catch turns into a message box.
        /// </summary>
        private static void CreateGermanLng()
        {
            try
            {
                LngStruct newLng = new LngStruct();

                // This display name is what GetLanguages shows for lng_German.xml.
                newLng.Name = "Deutsch";

                newLng.MainLanguage = German["MainLanguage"];
                newLng.MainFile = German["MainFile"];
                newLng.MainExtras = German["MainExtras"];
                newLng.MainHelp = German["MainHelp"];
                newLng.MainClose = German["MainClose"];
                newLng.MainAbout = German["MainAbout"];
                newLng.MainUpdate = German["MainUpdate"];
                newLng.MainAllDrives = German["MainAllDrives"];
                newLng.MainOpenSDB = German["MainOpenSDB"];

                newLng.MainStartBackup = German["MainStartBackup"];
                newLng.MainStartDiff = German["MainStartDiff"];

                newLng.MainOpenSource = German["MainOpenSource"];
                newLng.MainOpenBackup = German["MainOpenBackup"];
                newLng.MainOpenSettings = German["MainOpenSettings"];

                newLng.DiffScanresult = German["DiffScanresult"];
                newLng.DiffTableOfContents = German["DiffTableOfContents"];
                newLng.DiffCopyDirectories = German["DiffCopyDirectories"];
                newLng.DiffCopyFiles = German["DiffCopyFiles"];
                newLng.DiffCopySize = German["DiffCopySize"];

                newLng.RuleSettings = German["RuleSettings"];
                newLng.RuleName = German["RuleName"];
                newLng.RuleBackupDirectory = German["RuleBackupDirectory"];
                newLng.RuleSelectDirectory = German["RuleSelectDirectory"];
                newLng.RuleExcludeFiles = German["RuleExcludeFiles"];
                newLng.RuleExcludeDirectories = German["RuleExcludeDirectories"];
                newLng.RuleFileSize = German["RuleFileSize"];
                newLng.RuleFileSizeFrom = German["RuleFileSizeFrom"];
                newLng.RuleFileSizeTo = German["RuleFileSizeTo"];
                newLng.RuleUseDrive = German["RuleUseDrive"];
                newLng.RuleAutoSync = German["RuleAutoSync"];
                newLng.RuleYes = German["RuleYes"];
                newLng.RuleAction = German["RuleAction"];
                newLng.RuleSave = German["RuleSave"];
                newLng.RuleErrorNoDirectory = German["RuleErrorNoDirectory"];
                newLng.RuleError = German["RuleError"];

                newLng.SyncInitialize = German["SyncInitialize"];
                newLng.SyncCreateDirectories = German["SyncCreateDirectories"];
                newLng.SyncCreateFiles = German["SyncCreateFiles"];
                newLng.SyncBackupReady = German["SyncBackupReady"];
                newLng.SyncDurationReady = German["SyncDurationReady"];
                newLng.SyncNA = German["SyncNA"];
                newLng.InfoAbout = German["InfoAbout"];
                newLng.DiffIsOnWork = German["DiffIsOnWork"];
                newLng.DiffInProgress = German["DiffInProgress"];
                newLng.MainStopBackup = German["MainStopBackup"];

                newLng.UpdateDownload = German["UpdateDownload"];
                newLng.UpdateWhatIsNew = German["UpdateWhatIsNew"];
                newLng.UpdateAbort = German["UpdateAbort"];
                newLng.UpdateOk = German["UpdateOk"];

                newLng.UpdateTitle = German["UpdateTitle"];
                newLng.UpdateInformationNew = German["UpdateInformationNew"];
                newLng.UpdateInformationNotNew = German["UpdateInformationNotNew"];
                newLng.UpdateInformationError = German["UpdateInformationError"];
                newLng.UpdateExtendedInformationNew = German["UpdateExtendedInformationNew"];
                newLng.UpdateExtendedInformationNotNew = German["UpdateExtendedInformationNotNew"];
                newLng.UpdateExtendedInformationError = German["UpdateExtendedInformationError"];

                // Serializes all public fields of LngStruct as elements named after the fields.
                XmlSerializer ser = new XmlSerializer(typeof(LngStruct));
                // The name lng_German.xml matches the lng_*.xml pattern of GetLanguages and the
                // value Load assigns to Config.Language, so ReadLng finds this file.
                StreamWriter sw = File.CreateText(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + "lng_German.xml");
                ser.Serialize(sw, newLng);
                // Close flushes the writer's buffer to the file. An exception in Serialize skips
                // this line and goes straight to the catch.
                sw.Close();
            }
            catch(Exception ex)
            {
                // Any failure, such as a missing dictionary key or an I/O error, is shown to the
                // user with its stack trace and not rethrown, so Load carries on.
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like CreateGermanLng but uses the English table and writes lng_English.xml. Load
        /// calls it only when that file is missing.
        /// </summary>
        private static void CreateEnglishLng()
        {
            try
            {
                LngStruct newLng = new LngStruct();
                
                // Display name that GetLanguages lists for lng_English.xml.
                newLng.Name = "English";

                newLng.MainLanguage = English["MainLanguage"];
                newLng.MainFile = English["MainFile"];
                newLng.MainExtras = English["MainExtras"];
                newLng.MainHelp = English["MainHelp"];
                newLng.MainClose = English["MainClose"];
                newLng.MainAbout = English["MainAbout"];
                newLng.MainUpdate = English["MainUpdate"];
                newLng.MainAllDrives = English["MainAllDrives"];
                newLng.MainOpenSDB = English["MainOpenSDB"];

                newLng.MainStartBackup = English["MainStartBackup"];
                newLng.MainStartDiff = English["MainStartDiff"];

                newLng.MainOpenSource = English["MainOpenSource"];
                newLng.MainOpenBackup = English["MainOpenBackup"];
                newLng.MainOpenSettings = English["MainOpenSettings"];

                newLng.DiffScanresult = English["DiffScanresult"];
                newLng.DiffTableOfContents = English["DiffTableOfContents"];
                newLng.DiffCopyDirectories = English["DiffCopyDirectories"];
                newLng.DiffCopyFiles = English["DiffCopyFiles"];
                newLng.DiffCopySize = English["DiffCopySize"];

                newLng.RuleSettings = English["RuleSettings"];
                newLng.RuleName = English["RuleName"];
                newLng.RuleBackupDirectory = English["RuleBackupDirectory"];
                newLng.RuleSelectDirectory = English["RuleSelectDirectory"];
                newLng.RuleExcludeFiles = English["RuleExcludeFiles"];
                newLng.RuleExcludeDirectories = English["RuleExcludeDirectories"];
                newLng.RuleFileSize = English["RuleFileSize"];
                newLng.RuleFileSizeFrom = English["RuleFileSizeFrom"];
                newLng.RuleFileSizeTo = English["RuleFileSizeTo"];
                newLng.RuleUseDrive = English["RuleUseDrive"];
                newLng.RuleAutoSync = English["RuleAutoSync"];
                newLng.RuleYes = English["RuleYes"];
                newLng.RuleAction = English["RuleAction"];
                newLng.RuleSave = English["RuleSave"];
                newLng.RuleErrorNoDirectory = English["RuleErrorNoDirectory"];
                newLng.RuleError = English["RuleError"];

                newLng.SyncInitialize = English["SyncInitialize"];
                newLng.SyncCreateDirectories = English["SyncCreateDirectories"];
                newLng.SyncCreateFiles = English["SyncCreateFiles"];
                newLng.SyncBackupReady = English["SyncBackupReady"];
                newLng.SyncDurationReady = English["SyncDurationReady"];
                newLng.SyncNA = English["SyncNA"];
                newLng.InfoAbout = English["InfoAbout"];
                newLng.DiffIsOnWork = English["DiffIsOnWork"];
                newLng.DiffInProgress = English["DiffInProgress"];
                newLng.MainStopBackup = English["MainStopBackup"];

                newLng.UpdateDownload = English["UpdateDownload"];
                newLng.UpdateWhatIsNew = English["UpdateWhatIsNew"];
                newLng.UpdateAbort = English["UpdateAbort"];
                newLng.UpdateOk = English["UpdateOk"];

                newLng.UpdateTitle = English["UpdateTitle"];
                newLng.UpdateInformationNew = English["UpdateInformationNew"];
                newLng.UpdateInformationNotNew = English["UpdateInformationNotNew"];
                newLng.UpdateInformationError = English["UpdateInformationError"];
                newLng.UpdateExtendedInformationNew = English["UpdateExtendedInformationNew"];
                newLng.UpdateExtendedInformationNotNew = English["UpdateExtendedInformationNotNew"];
                newLng.UpdateExtendedInformationError = English["UpdateExtendedInformationError"];

                XmlSerializer ser = new XmlSerializer(typeof(LngStruct));
                // File.CreateText replaces the file if it already exists.
                StreamWriter sw = File.CreateText(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + "lng_English.xml");
                ser.Serialize(sw, newLng);
                sw.Close();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the in-memory Current texts, including the values FillEmptyFields just supplied,
        /// back to the file named by Config.Language, so later reads find the gaps already filled.
        /// Unlike the other two writers, it reads Current and keeps the display name taken from the
        /// file.
        /// </summary>
        private static void CreateCurrentLng()
        {
            try
            {
                LngStruct newLng = new LngStruct();

                // Name was set by ReadLng from this same file, so rewriting it does not rename the
                // language.
                newLng.Name = Name;

                newLng.MainLanguage = Current["MainLanguage"];
                newLng.MainFile = Current["MainFile"];
                newLng.MainExtras = Current["MainExtras"];
                newLng.MainHelp = Current["MainHelp"];
                newLng.MainClose = Current["MainClose"];
                newLng.MainAbout = Current["MainAbout"];
                newLng.MainUpdate = Current["MainUpdate"];
                newLng.MainAllDrives = Current["MainAllDrives"];
                newLng.MainOpenSDB = Current["MainOpenSDB"];

                newLng.MainStartBackup = Current["MainStartBackup"];
                newLng.MainStartDiff = Current["MainStartDiff"];
                newLng.MainOpenSource = Current["MainOpenSource"];
                newLng.MainOpenBackup = Current["MainOpenBackup"];
                newLng.MainOpenSettings = Current["MainOpenSettings"];

                newLng.DiffScanresult = Current["DiffScanresult"];
                newLng.DiffTableOfContents = Current["DiffTableOfContents"];
                newLng.DiffCopyDirectories = Current["DiffCopyDirectories"];
                newLng.DiffCopyFiles = Current["DiffCopyFiles"];
                newLng.DiffCopySize = Current["DiffCopySize"];

                newLng.RuleSettings = Current["RuleSettings"];
                newLng.RuleName = Current["RuleName"];
                newLng.RuleBackupDirectory = Current["RuleBackupDirectory"];
                newLng.RuleSelectDirectory = Current["RuleSelectDirectory"];
                newLng.RuleExcludeFiles = Current["RuleExcludeFiles"];
                newLng.RuleExcludeDirectories = Current["RuleExcludeDirectories"];
                newLng.RuleFileSize = Current["RuleFileSize"];
                newLng.RuleFileSizeFrom = Current["RuleFileSizeFrom"];
                newLng.RuleFileSizeTo = Current["RuleFileSizeTo"];
                newLng.RuleUseDrive = Current["RuleUseDrive"];
                newLng.RuleAutoSync = Current["RuleAutoSync"];
                newLng.RuleYes = Current["RuleYes"];
                newLng.RuleAction = Current["RuleAction"];
                newLng.RuleSave = Current["RuleSave"];
                newLng.RuleErrorNoDirectory = Current["RuleErrorNoDirectory"];
                newLng.RuleError = Current["RuleError"];

                newLng.SyncInitialize = Current["SyncInitialize"];
                newLng.SyncCreateDirectories = Current["SyncCreateDirectories"];
                newLng.SyncCreateFiles = Current["SyncCreateFiles"];
                newLng.SyncBackupReady = Current["SyncBackupReady"];
                newLng.SyncDurationReady = Current["SyncDurationReady"];
                newLng.SyncNA = Current["SyncNA"];
                newLng.InfoAbout = Current["InfoAbout"];
                newLng.DiffIsOnWork = Current["DiffIsOnWork"];
                newLng.DiffInProgress = Current["DiffInProgress"];
                newLng.MainStopBackup = Current["MainStopBackup"];

                newLng.UpdateDownload = Current["UpdateDownload"];
                newLng.UpdateWhatIsNew = Current["UpdateWhatIsNew"];
                newLng.UpdateAbort = Current["UpdateAbort"];
                newLng.UpdateOk = Current["UpdateOk"];

                newLng.UpdateTitle = Current["UpdateTitle"];
                newLng.UpdateInformationNew = Current["UpdateInformationNew"];
                newLng.UpdateInformationNotNew = Current["UpdateInformationNotNew"];
                newLng.UpdateInformationError = Current["UpdateInformationError"];
                newLng.UpdateExtendedInformationNew = Current["UpdateExtendedInformationNew"];
                newLng.UpdateExtendedInformationNotNew = Current["UpdateExtendedInformationNotNew"];
                newLng.UpdateExtendedInformationError = Current["UpdateExtendedInformationError"];

                XmlSerializer ser = new XmlSerializer(typeof(LngStruct));
                // This is the same path ReadLng opened. ReadLng closes its reader before calling
                // here, so the write is not blocked by an open read handle.
                StreamWriter sw = File.CreateText(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + Config.Language + ".xml");
                ser.Serialize(sw, newLng);
                // Errors are swallowed silently. ReadLng still returns true and the filled texts
                // stay in memory; only the file keeps its gaps.
                sw.Close();
            }
            catch(Exception)  {}
        }

        /// <summary>
        /// Lists the language files. The key is the file name without ".xml" and the value is the
        /// Name stored inside, so lng_English.xml maps "lng_English" to "English". Keys have the
        /// same form as Config.Language, so one can be assigned and then loaded with ReadLng.
        /// </summary>
        public static Dictionary<string, string> GetLanguages()
        {
            // Only files matching lng_*.xml count, so a language file must carry that prefix to be
            // listed.
            FileInfo[] files = Root.LanguageDirectory.GetFiles("lng_*.xml");
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // With no matching files the loop is skipped and an empty dictionary is returned.
            if (files.Length > 0)
            {
                foreach (FileInfo file in files)
                {
                    XmlSerializer ser = new XmlSerializer(typeof(LngStruct));
                    StreamReader sr = file.OpenText();
                    try
                    {
                        LngStruct newLng = (LngStruct)ser.Deserialize(sr);
                        // Substring drops the last four characters, which are the ".xml" extension
                        // guaranteed by the search pattern.
                        dictionary.Add(file.Name.Substring(0, file.Name.Length - 4), newLng.Name);
                    }
                    catch(Exception) {}
                    finally
                    {
                        // Files that fail to deserialize are left out without notice, and the
                        // reader is closed either way.
                        sr.Close();
                    }
                }
            }

            return dictionary;
        }
        
        /// <summary>
        /// Blanks every value in Current without removing keys, so no text from the previously
        /// loaded language remains.
        /// </summary>
        private static void ResetCurrent()
        {
            // Enumerates a copy of the keys, because assigning through the indexer while
            // enumerating Current.Keys itself can invalidate the enumerator.
            List<string> keys = new List<string>(Current.Keys);
            foreach (string key in keys)
            {
                Current[key] = string.Empty;
            }
        }

        /// <summary>
        /// Replaces each null or empty text in Current with the built-in text and reports whether
        /// anything was replaced, which tells ReadLng to rewrite the file. The default comes from
        /// German only when Config.Language is exactly "lng_German". Any other language gets
        /// English: for example, a lng_French.xml lacking RuleSave receives "Save".
        /// </summary>
        private static bool FillEmptyFields()
        {
            bool change = false;

            List<string> keys = new List<string>(Current.Keys);
            foreach (string key in keys)
            {
                //Zwei Felder dürfen leer bleiben
                if (string.IsNullOrEmpty(Current[key]) && key != "UpdateExtendedInformationNew" && key != "UpdateExtendedInformationNotNew")
                {
                    // The lookup throws KeyNotFoundException if the key is absent from the chosen
                    // table. ReadLng catches that and returns false.
                    Current[key] = Config.Language == "lng_German" ? German[key] : English[key];
                    change = true;
                }
            }

            // True if at least one key was filled in.
            return change;
        }

        /// <summary>
        /// lädt die ausgewählte sprache in den Arbeitsspeicher
        /// \App_Dir\Language
        /// </summary>
        public static bool ReadLng()
        {
            // Returns true when the file named by Config.Language was read into Current, and false
            // when it is missing or cannot be deserialized.
            XmlSerializer ser = new XmlSerializer(typeof(LngStruct));

            // Config.Language holds a file base name such as "lng_German", and ".xml" is appended
            // here.
            FileInfo file = new FileInfo(Root.LanguageDirectory.FullName + Path.DirectorySeparatorChar + Config.Language + ".xml");
            // A missing file returns before anything is opened, leaving Current and Name as they
            // were.
            if (!file.Exists) return false;

            // The reader is opened outside the try, so a failure to open propagates to the caller
            // instead of returning false.
            StreamReader sr = file.OpenText();
            try
            {
                // Deserializing first means a malformed file throws before Name or Current change,
                // so the previous language stays active. Elements absent from the file come back
                // as null fields.
                LngStruct newLng = (LngStruct)ser.Deserialize(sr);

                //Name
                Name = newLng.Name;

                //Main
                ResetCurrent();
                // Each key is assigned from its field. A field left null here is picked up later
                // by FillEmptyFields.
                Current["MainLanguage"] = newLng.MainLanguage;
                Current["MainFile"] = newLng.MainFile;
                Current["MainExtras"] = newLng.MainExtras;
                Current["MainHelp"] = newLng.MainHelp;
                Current["MainClose"] = newLng.MainClose;
                Current["MainAbout"] = newLng.MainAbout;
                Current["MainUpdate"] = newLng.MainUpdate;
                Current["MainAllDrives"] = newLng.MainAllDrives;
                Current["MainOpenSDB"] = newLng.MainOpenSDB;

                Current["MainStartBackup"] = newLng.MainStartBackup;
                Current["MainStartDiff"] = newLng.MainStartDiff;
                Current["MainOpenSource"] = newLng.MainOpenSource;
                Current["MainOpenBackup"] = newLng.MainOpenBackup;
                Current["MainOpenSettings"] = newLng.MainOpenSettings;
                
                Current["DiffScanresult"] = newLng.DiffScanresult;
                Current["DiffTableOfContents"] = newLng.DiffTableOfContents;
                Current["DiffCopyDirectories"] = newLng.DiffCopyDirectories;
                Current["DiffCopyFiles"] = newLng.DiffCopyFiles;
                Current["DiffCopySize"] = newLng.DiffCopySize;

                Current["RuleSettings"] = newLng.RuleSettings;
                Current["RuleName"] = newLng.RuleName;
                Current["RuleBackupDirectory"] = newLng.RuleBackupDirectory;
                Current["RuleSelectDirectory"] = newLng.RuleSelectDirectory;
                Current["RuleExcludeFiles"] = newLng.RuleExcludeFiles;
                Current["RuleExcludeDirectories"] = newLng.RuleExcludeDirectories;
                Current["RuleFileSize"] = newLng.RuleFileSize;
                Current["RuleFileSizeFrom"] = newLng.RuleFileSizeFrom;
                Current["RuleFileSizeTo"] = newLng.RuleFileSizeTo;
                Current["RuleUseDrive"] = newLng.RuleUseDrive;
                Current["RuleAutoSync"] = newLng.RuleAutoSync;
                Current["RuleYes"] = newLng.RuleYes;
                Current["RuleAction"] = newLng.RuleAction;
                Current["RuleSave"] = newLng.RuleSave;
                Current["RuleErrorNoDirectory"] = newLng.RuleErrorNoDirectory;
                Current["RuleError"] = newLng.RuleError;

                Current["SyncInitialize"] = newLng.SyncInitialize;
                Current["SyncCreateDirectories"] = newLng.SyncCreateDirectories;
                Current["SyncCreateFiles"] = newLng.SyncCreateFiles;
                Current["SyncBackupReady"] = newLng.SyncBackupReady;
                Current["SyncDurationReady"] = newLng.SyncDurationReady;
                Current["SyncNA"] = newLng.SyncNA;
                Current["InfoAbout"] = newLng.InfoAbout;
                Current["DiffIsOnWork"] = newLng.DiffIsOnWork;
                Current["DiffInProgress"] = newLng.DiffInProgress;
                Current["MainStopBackup"] = newLng.MainStopBackup;

                Current["UpdateDownload"] = newLng.UpdateDownload;
                Current["UpdateWhatIsNew"] = newLng.UpdateWhatIsNew;
                Current["UpdateAbort"] = newLng.UpdateAbort;
                Current["UpdateOk"] = newLng.UpdateOk;

                Current["UpdateTitle"] = newLng.UpdateTitle;
                Current["UpdateInformationNew"] = newLng.UpdateInformationNew;
                Current["UpdateInformationNotNew"] = newLng.UpdateInformationNotNew;
                Current["UpdateInformationError"] = newLng.UpdateInformationError;
                // These two may stay null or blank, because FillEmptyFields exempts them.
                Current["UpdateExtendedInformationNew"] = newLng.UpdateExtendedInformationNew;
                Current["UpdateExtendedInformationNotNew"] = newLng.UpdateExtendedInformationNotNew;
                Current["UpdateExtendedInformationError"] = newLng.UpdateExtendedInformationError;

                // When defaults were filled in, the file is rewritten so the gaps are stored. That
                // write goes to the same path this reader has open.
                if (FillEmptyFields())
                {
                    // Closing first releases the file so that CreateCurrentLng can overwrite it.
                    // The second Close in finally is then harmless.
                    sr.Close();
                    // Name and Current are already updated at this point, and CreateCurrentLng
                    // reads both.
                    CreateCurrentLng();
                }

                // The result is true even if CreateCurrentLng failed to write.
                return true;
            }
            catch(Exception ex) 
            {
                // Any exception from deserializing or filling ends here with false. Load reacts by
                // falling back to German.
                return false;
            }
            finally
            {
                // Runs on every path through the try, so the reader is released even after the
                // early close above.
                sr.Close();
            }
        }
    }
}
