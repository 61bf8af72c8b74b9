// Stand-in for StandaloneFileBrowser (namespace SFB), the native file dialog that
// UploadImagePopUp.cs opens. There is no dialog here: OpenFilePanel answers with the file that the
// environment variable SFB_OPEN_FILE names (read at each call), or with no file (the user cancelled)
// when it is unset or empty. The extension filters are not applied.

using System;
using System.IO;

namespace SFB
{
    public struct ExtensionFilter
    {
        private readonly string name;
        private readonly string[] extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            name = filterName;
            extensions = filterExtensions;
        }
    }

    public class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string file = Environment.GetEnvironmentVariable("SFB_OPEN_FILE");
            if (string.IsNullOrEmpty(file))
            {
                return new string[0];
            }
            return new[] { Path.GetFullPath(file) };
        }
    }
}
