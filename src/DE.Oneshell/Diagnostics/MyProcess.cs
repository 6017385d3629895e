using System.Diagnostics;

namespace DE.Oneshell.Diagnostics
{
    public static class MyProcess
    {
        /// <summary>
        /// Starts the program directly, not through the shell, and waits for its end only when
        /// asked.
        /// </summary>
        public static void StartProcess(string fileName, string arguments, bool waitForExit)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;

            Process process = Process.Start(startInfo);
            if (waitForExit)
            {
                process.WaitForExit();
            }
        }
    }
}
