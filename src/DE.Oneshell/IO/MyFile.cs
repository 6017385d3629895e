using System.IO;

namespace DE.Oneshell.IO
{
    public static class MyFile
    {
        /// <summary>
        /// Writes content to the file, creating or replacing it.
        /// </summary>
        public static void SetContent(string path, string content)
        {
            File.WriteAllText(path, content);
        }
    }
}
