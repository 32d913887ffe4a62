// Stand-in for the native file browser plug-in: no dialog is shown; the panel answers with the
// path that a test or the player chose beforehand, or as cancelled when none was chosen.
using System;

public static class FileBrowser
{
    public static string nextPath;

    public static void OpenFilePanel(string title, string directory, string[] extensions, string defaultName, Action<bool, string> onDone)
    {
        string path = nextPath;
        nextPath = null;
        onDone(path == null, path);
    }
}
