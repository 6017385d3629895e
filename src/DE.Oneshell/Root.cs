using System.IO;
using System.Threading;

namespace DE.Oneshell
{
    /// <summary>
    /// Gemeinsamer Zustand der Anwendung: Name, Einstellungs- und Sprachverzeichnis, die
    /// Instanzsperre und die Schalter der Fenster, die nur einmal offen sein dürfen.
    /// </summary>
    public static class Root
    {
        public static string ProductName;
        public static DirectoryInfo SettingsDirectory;
        public static DirectoryInfo LanguageDirectory;

        /// <summary>
        /// Held by the running instance; the exit items release it.
        /// </summary>
        public static Mutex _mutex;

        public static bool IsShuttingDown = false;
        public static bool IsInfofeldActive = false;
        public static bool IsUpdatefeldActive = false;

        /// <summary>
        /// Takes the named mutex for the calling thread and tells whether another instance
        /// already holds it.
        /// </summary>
        public static bool IsApplicationStarted(string name)
        {
            bool createdNew;
            _mutex = new Mutex(true, name, out createdNew);
            return !createdNew;
        }
    }
}
