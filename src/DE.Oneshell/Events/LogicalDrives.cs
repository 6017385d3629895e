using System;
using System.Collections.Generic;
using System.Threading;

namespace DE.Oneshell.Events
{
    /// <summary>
    /// Überwacht die logischen Laufwerke. Creating it starts a background thread that reads the
    /// drives about once a second; the drives present at creation count as known.
    /// </summary>
    public class LogicalDrives
    {
        public delegate void LogicalDriveChangeHandler(object sender, LogicalDriveEventArgs e);

        public event LogicalDriveChangeHandler OnLogicalDriveAdd;
        public event LogicalDriveChangeHandler OnLogicalDriveRemove;

        private List<string> knownDrives = new List<string>(Environment.GetLogicalDrives());

        public LogicalDrives()
        {
            Thread thread = new Thread(Watch);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Watch()
        {
            while (true)
            {
                Thread.Sleep(1000);

                List<string> drives = new List<string>(Environment.GetLogicalDrives());
                List<string> added = drives.FindAll(drive => !knownDrives.Contains(drive));
                List<string> removed = knownDrives.FindAll(drive => !drives.Contains(drive));
                knownDrives = drives;

                // Alle Laufwerke einer Änderung in einem Ereignis
                if (added.Count > 0 && OnLogicalDriveAdd != null)
                {
                    OnLogicalDriveAdd(this, new LogicalDriveEventArgs(added.ToArray(), "add"));
                }
                if (removed.Count > 0 && OnLogicalDriveRemove != null)
                {
                    OnLogicalDriveRemove(this, new LogicalDriveEventArgs(removed.ToArray(), "remove"));
                }
            }
        }
    }
}
