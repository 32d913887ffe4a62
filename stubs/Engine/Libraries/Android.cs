// Stand-in for the engine's Android bridge (AndroidJavaClass/AndroidJavaObject) as the project
// uses it: the "PluginHelloWorld" network plug-in, which lists the device's interfaces. It answers
// one Wi-Fi interface with the address in wifiAddress (this machine by default).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // The phone's own Wi-Fi address; the player's options and the tests set it.
        public static string wifiAddress = "127.0.0.1";

        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            if (methodName == "isConected") result = string.IsNullOrEmpty(wifiAddress) ? 0 : 1;
            else if (methodName == "GetStringAt") result = "wlan0/" + wifiAddress + "(wlan0)";
            return result == null ? default(T) : (T)result;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject s_Instance = new AndroidJavaObject();

        public AndroidJavaClass(string className) { }

        public void CallStatic(string methodName, params object[] args) { }

        public T GetStatic<T>(string fieldName)
        {
            return fieldName == "Instance" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)s_Instance : default(T);
        }
    }
}
