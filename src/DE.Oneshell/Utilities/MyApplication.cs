using System;

namespace DE.Oneshell.Utilities
{
    public static class MyApplication
    {
        /// <summary>
        /// "major.minor" of the program's own version.
        /// </summary>
        public static string GetMajorAndMinor()
        {
            return GetMajorAndMinor(typeof(MyApplication).Assembly.GetName().Version.ToString());
        }

        /// <summary>
        /// "major.minor" of a version text, e.g. "2.1.5" gives "2.1".
        /// </summary>
        public static string GetMajorAndMinor(string version)
        {
            Version parsed = new Version(version);
            return parsed.Major + "." + parsed.Minor;
        }
    }
}
