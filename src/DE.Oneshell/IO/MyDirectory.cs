using System;
using System.Collections.Generic;
using System.IO;

namespace DE.Oneshell.IO
{
    public static class MyDirectory
    {
        /// <summary>
        /// Lists the folders below path, all levels when recursive. A folder whose name contains a
        /// non-empty entry of exclude is left out with all below it; a folder that can't be read,
        /// such as "System Volume Information", is passed over.
        /// </summary>
        public static List<DirectoryInfo> GetDirectories(string path, string[] exclude, bool recursive)
        {
            List<DirectoryInfo> directories = new List<DirectoryInfo>();
            DirectoryInfo[] subDirectories;
            try
            {
                subDirectories = new DirectoryInfo(path).GetDirectories();
            }
            catch (Exception)
            {
                return directories;
            }

            foreach (DirectoryInfo directory in subDirectories)
            {
                if (Array.Exists(exclude, entry => entry.Length > 0 && directory.Name.Contains(entry)))
                {
                    continue;
                }

                directories.Add(directory);
                if (recursive)
                {
                    directories.AddRange(GetDirectories(directory.FullName, exclude, true));
                }
            }
            return directories;
        }
    }
}
