namespace DE.Oneshell.Events
{
    public class LogicalDriveEventArgs
    {
        /// <summary>
        /// The roots of the drives that changed, such as "E:\".
        /// </summary>
        public string[] logicalDrive;

        /// <summary>
        /// "add" or "remove".
        /// </summary>
        public string on;

        public LogicalDriveEventArgs(string[] logicalDrive, string on)
        {
            this.logicalDrive = logicalDrive;
            this.on = on;
        }
    }
}
