/*
 * Works out which files of one drive differ from its rule's backup folder, and copies them there.
 * The constructor binds the drive letter and rule and turns the size limits into bytes. GetDiff
 * then fills copyDirectories, copyFiles and fileSize. StartBackup runs on a BackgroundWorker whose
 * worker and wa fields the caller sets first; it creates the folders, copies the files and reports
 * status. During copying, a second thread running Run reports percent and remaining time from
 * currentFileSize until stopThread is set. When stopSync is true, both GetDiff and StartBackup
 * return early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Threading;

namespace SimpleDriveBackup
{
    public class SyncMethods
    {
        /// <summary>
        /// Total bytes of all files queued by GetDiff, the base for percent and remaining time.
        /// </summary>
        public long fileSize;
        /// <summary>
        /// Bytes written so far across all files; the copy loop adds to it and the Run thread reads
        /// it.
        /// </summary>
        public long currentFileSize;
        private long FileSizeMin;
        private long FileSizeMax;
        /// <summary>
        /// Drive root such as "E:\\", used for listing.
        /// </summary>
        private string drive = string.Empty;
        /// <summary>
        /// Prefix such as "E:", which GetTargetFile and GetTargetDirectory replace with the rule's
        /// target.
        /// </summary>
        private string driveReplace = string.Empty;
        private Rule rule;
        public List<DirectoryInfo> copyDirectories = new List<DirectoryInfo>();
        public List<FileInfo> copyFiles = new List<FileInfo>();
        /// <summary>
        /// Ends the Run loop; set on every way out of StartBackup and on a stop inside GetDiff.
        /// </summary>
        public bool stopThread;
        public bool stopSync;
        /// <summary>
        /// Set when listing or a copy fails, so StartBackup reports RuleError instead of ready.
        /// </summary>
        private bool failed;
        public WorkerArguments wa;
        public BackgroundWorker worker;

        //Konstruktor
        public SyncMethods(string ident, string uuid)
        {
            // E.g. ident "e" gives drive "E:\\" and prefix "E:".
            this.drive = ident.ToUpper() + ":" + Path.DirectorySeparatorChar;
            this.driveReplace = ident.ToUpper() + ":";
            this.rule = Config.GetRule(uuid);
            // E.g. "10" with "KB" gives 10240 bytes. An empty string gives 0, no limit. A
            // non-numeric value makes Convert.ToInt64 throw, and a unit that is not a key of
            // UnitConvert throws KeyNotFoundException.
            this.FileSizeMin = rule.FileSizeMin.Length > 0 ? Convert.ToInt64(this.rule.FileSizeMin) * Program.UnitConvert[this.rule.FileSizeMinUnit] : 0;
            this.FileSizeMax = rule.FileSizeMax.Length > 0 ? Convert.ToInt64(this.rule.FileSizeMax) * Program.UnitConvert[this.rule.FileSizeMaxUnit] : 0;
        }

        //Größe der Datei darf nicht unterhalb angegebenen Mindestgröße liegen
        private bool MinSizeOK(long file_size)
        {
            // Both bounds are exclusive: with a minimum of 10240, a file of exactly 10240 bytes is
            // skipped.
            if (FileSizeMin > 0 && file_size <= FileSizeMin)
            {
                return false;
            }
            return true;
        }

        //Größe der Datei darf nicht überhalb angegebenen Maximalgröße liegen
        private bool MaxSizeOK(long file_size)
        {
            // With a maximum set, a file of exactly that many bytes is skipped as well.
            if (FileSizeMax > 0 && file_size >= FileSizeMax)
            {
                return false;
            }
            return true;
        }

        //Vergleich ob Datei in Exclude File Liste enthalten ist
        private bool IsOnExcludeFilesList(string file_name)
        {
            if (this.rule.ExcludeFiles.Length > 0)
            {
                foreach (string file in this.rule.ExcludeFiles)
                {
                    // Substring match, so the entry "tmp" excludes both "tmp.txt" and
                    // "a_tmp_b.doc". Empty entries are ignored.
                    if (file.Length > 0 && file_name.Contains(file))
                        return true;
                }
            }
            return false;
        }

        //Vergleich ob Verzeichnis in Exclude Directory Liste enthalten ist
        private bool IsOnExcludeDirectoriesList(string directory_name)
        {
            if (this.rule.ExcludeDirectories.Length > 0)
            {
                foreach (string directory in this.rule.ExcludeDirectories)
                {
                    // Same substring rule, applied to the directory's own name and not its full
                    // path.
                    if (directory.Length > 0 && directory_name.Contains(directory))
                        return true;
                }
            }
            return false;
        }

        //Zielpfad einer datei
        private FileInfo GetTargetFile(FileInfo sourceFile)
        {
            // E.g. "E:\\docs\\a.txt" with target "D:\\Backup\\{id}" becomes
            // "D:\\Backup\\{id}\\docs\\a.txt".
            return new FileInfo(sourceFile.FullName.Replace(this.driveReplace, rule.Target));
        }

        //Zielpfad eines Verzeichnisses
        private DirectoryInfo GetTargetDirectory(DirectoryInfo sourceDirectory)
        {
            return new DirectoryInfo(sourceDirectory.FullName.Replace(this.driveReplace, rule.Target));
        }

        //Prüfen ob Datei gesichert werden muss
        private bool UseFileForSync(FileInfo source_file)
        {
            // Excluded names and files outside the size limits are dropped first. The rest is
            // copied when the target is missing or differs in length or last write time. SetTime
            // copies that time after each copy, so an unchanged file matches on the next run.
            FileInfo target_file = this.GetTargetFile(source_file);
            if (this.IsOnExcludeFilesList(source_file.Name))
            {
                return false;
            }
            if (!this.MinSizeOK(source_file.Length) || !this.MaxSizeOK(source_file.Length))
            {
                return false;
            }
            if (!target_file.Exists || source_file.Length != target_file.Length || source_file.LastWriteTime != target_file.LastWriteTime)
            {
                return true;
            }
            return false;
        }

        //Abgleichen Files und Directories
        public void GetDiff()
        {
            // Fills copyFiles, copyDirectories and fileSize, which are appended to, and lists each
            // hit in Ergebnis.txt. The target folder must exist, or the FileStream throws before
            // the try.
            // The file is removed first because FileMode.CreateNew throws if it already exists.
            if (File.Exists(this.rule.Target + Path.DirectorySeparatorChar + "Ergebnis.txt"))
            {
                File.Delete(this.rule.Target + Path.DirectorySeparatorChar + "Ergebnis.txt");
            }
            FileStream fs = new FileStream(this.rule.Target + Path.DirectorySeparatorChar + "Ergebnis.txt", FileMode.CreateNew);
            StreamWriter sw = new StreamWriter(fs);
            try
            {
                //Hole alle Verzeichnisse
                List<DirectoryInfo> directories = DE.Oneshell.IO.MyDirectory.GetDirectories(this.drive, this.rule.ExcludeDirectories, true);

                //Hole alle Dateien im Root
                FileInfo[] files = new DirectoryInfo(this.drive).GetFiles();
                foreach (FileInfo file in files)
                {
                    //Sync gestoppt
                    if (this.stopSync)
                    {
                        // A stop returns at once; the finally block still closes the list file.
                        stopThread = true;
                        return;
                    }
                    if (this.UseFileForSync(file))
                    {
                        sw.WriteLine(file.FullName);
                        this.copyFiles.Add(file);
                        this.fileSize += file.Length;
                    }
                }

                //Durchlaufe alle Verzeichnisse
                foreach (DirectoryInfo directory in directories)
                {
                    // An error in one directory, such as denied access, skips only the rest of
                    // that directory.
                    try
                    {
                        //Wenn in exclude Liste, überspringen
                        if (this.IsOnExcludeDirectoriesList(directory.Name))
                        {
                            continue;
                        }

                        //Backup Verzeichnis erstellen
                        if (!Directory.Exists(GetTargetDirectory(directory).FullName))
                        {
                            sw.WriteLine(directory.FullName);
                            this.copyDirectories.Add(GetTargetDirectory(directory));
                        }

                        //Hole alle Dateien
                        files = directory.GetFiles();
                        foreach (FileInfo file in files)
                        {
                            //Sync gestoppt
                            if (this.stopSync)
                            {
                                stopThread = true;
                                return;
                            }
                            if (this.UseFileForSync(file))
                            {
                                sw.WriteLine(file.FullName);
                                this.copyFiles.Add(file);
                                this.fileSize += file.Length;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //do nothing
                    }
                }
            }
            catch (Exception e)
            {
                // The drive could not be listed, so the backup must not report itself complete.
                this.failed = true;
            }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

        //Erstellen der Backupdaten
        public void StartBackup()
        {
            // Short sleeps give the status texts time to reach the progress handler.
            this.wa.status = Lng.GetValue("SyncInitialize");
            worker.ReportProgress(0, this.wa);
            Thread.Sleep(100);

            this.wa.status = Lng.GetValue("SyncCreateDirectories");
            worker.ReportProgress(0, this.wa);
            Thread.Sleep(100);

            //Verzeichnisse erstellen
            foreach (DirectoryInfo directory in this.copyDirectories)
            {
                //Laufwerk nicht vorhanden oder Abbruch
                if (!Program.MainForm.myDrives.Contains(this.wa.ident) || worker.CancellationPending || this.stopSync)
                {
                    this.stopThread = true;
                    return;
                }

                this.wa.status = directory.Name;
                worker.ReportProgress(0, this.wa);

                directory.Create();
                Thread.Sleep(10);
            }

            //Daten kopieren
            this.wa.status = Lng.GetValue("SyncCreateFiles");
            this.wa.duration = Lng.GetValue("SyncNA");
            worker.ReportProgress(0, this.wa);
            // The progress thread starts only now, since percent and duration refer to copied
            // bytes.
            new Thread(new ThreadStart(this.Run)).Start();
            Thread.Sleep(100);

            foreach (FileInfo file in this.copyFiles)
            {
                this.wa.status = file.Name;

                // A failed copy only ends the backup if the drive is gone or a stop was requested;
                // otherwise it goes on with the next file. The failed target keeps its own time, so
                // the next run copies it again, and the backup ends with an error.
                if (!this.CopyFile(file))
                {
                    Thread.Sleep(100);
                    //Laufwerk nicht vorhanden oder Abbruch
                    if (!Program.MainForm.myDrives.Contains(this.wa.ident) || worker.CancellationPending || this.stopSync)
                    {
                        this.stopThread = true;
                        return;
                    }
                    this.failed = true;
                    continue;
                }
                // Times and attributes are only set after a complete copy.
                SetTime(file);
            }

            // Backupstatus aktualisieren
            this.stopThread = true;
            this.wa.status = Lng.GetValue(this.failed ? "RuleError" : "SyncBackupReady");
            this.wa.duration = Lng.GetValue("SyncDurationReady");
            worker.ReportProgress(100, this.wa);
        }

        //Berechnen der Sync-Dauer
        private string CalcDuration(WorkerArguments wa)
        {
            // Speed is bytes per second since wa.start, and the rest is divided by it. E.g. 50 MB
            // copied in 10 s gives 5 MB/s; with 200 MB in total, 150 MB remain, which is 30 s,
            // shown as "00:00:30".
            decimal speed = Convert.ToDecimal(this.currentFileSize) / Convert.ToDecimal(DateTime.Now.Subtract(wa.start).TotalSeconds);
            TimeSpan remaining = new TimeSpan(0, 0, Convert.ToInt32((Convert.ToDecimal(this.fileSize) - Convert.ToDecimal(this.currentFileSize)) / speed));
            return remaining.ToString();
        }

        //Thread StartBackup()
        public void Run()
        {
            // Polls once a second. Percent is current over total times 100, e.g. 50 MB of 200 MB
            // gives 25. Errors, such as a division by zero while speed is 0, are caught so the
            // loop goes on.
            while (!this.stopThread)
            {
                if (worker.CancellationPending)
                {
                    break;
                }
                try
                {
                    // Skipped until some bytes are written, which keeps the speed above 0.
                    if (this.currentFileSize > 0)
                    {
                        this.wa.duration = CalcDuration(this.wa);
                        worker.ReportProgress(Convert.ToInt32(Convert.ToDecimal(this.currentFileSize) / Convert.ToDecimal(this.fileSize) * 100), this.wa);
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    //do nothing
                }
            }
        }

        private bool CopyFile(FileInfo source_file)
        {
            try
            {
                FileInfo target_file = this.GetTargetFile(source_file);
                // SetTime copies a read-only attribute, which would block OpenWrite on a later run.
                if (target_file.Exists)
                {
                    target_file.IsReadOnly = false;
                }

                // A failure to open the source reaches the outer catch and returns false.
                FileStream fs_source = source_file.OpenRead();
                FileStream fs_target = null;
                try
                {
                    fs_target = target_file.OpenWrite();
                    // OpenWrite does not truncate, so without SetLength(0) a shorter new file
                    // would keep the old file's tail bytes.
                    fs_target.SetLength(0);
                    if (fs_source.Length > 0)
                    {
                        byte[] buffer = new byte[102400];
                        int bytesRead = 0;
                        // Copies 100 KB blocks until the target reaches the source length. A
                        // cancel returns false and leaves a partial target, whose length then
                        // differs, so the file is queued again.
                        while (fs_source.Length != fs_target.Length)
                        {
                            if (worker.CancellationPending || this.stopSync)
                            {
                                return false;
                            }
                            bytesRead = fs_source.Read(buffer, 0, buffer.Length);
                            fs_target.Write(buffer, 0, bytesRead);
                            currentFileSize += bytesRead;
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
                finally
                {
                    fs_source.Close();
                    if (fs_target != null)
                    {
                        fs_target.Close();
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Errors are ignored, so a target whose time could not be set differs from its source and
        /// is copied again on the next run.
        /// </summary>
        private void SetTime(FileInfo source_file)
        {
            try
            {
                FileInfo target_file = this.GetTargetFile(source_file);
                target_file.LastAccessTimeUtc = source_file.LastAccessTimeUtc;
                target_file.CreationTimeUtc = source_file.CreationTimeUtc;
                target_file.LastWriteTimeUtc = source_file.LastWriteTimeUtc;
                // Attributes are set last because a read-only attribute copied from the source
                // would block setting the times.
                target_file.Attributes = source_file.Attributes;
            }
            catch (Exception e)
            {
                //do nothing
            }
        }
    }
}
