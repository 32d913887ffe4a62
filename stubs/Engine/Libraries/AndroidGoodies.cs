// Stand-in for the AndroidGoodies plug-in: opening a system settings screen is only recorded.
using System.Collections.Generic;

namespace DeadMosquito.AndroidGoodies
{
    public static class AGSettings
    {
        public static readonly List<string> openedScreens = new List<string>();

        public static void OpenSettingsScreen(string action)
        {
            openedScreens.Add(action);
            UnityEngine.Debug.Log("[android settings] " + action);
        }
    }
}
