// Stand-ins for UnityEngine.Application, Screen, SystemInfo, RenderSettings, RuntimePlatform and
// LogType: the player runs on Linux with a 1920x1080 screen.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform
        {
            // This stub always reports LinuxPlayer, unlike Unity, which reports the platform it
            // actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        // Kept only; Engine.Frame's step is the host's.
        public static int targetFrameRate { get; set; } = -1;

        internal static void ResetLog()
        {
            logMessageReceived = null;
        }

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 and 1080 here, whereas Unity reports the current
        /// screen or window size.
        /// </summary>
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class SystemInfo
    {
        static string id;

        // Stable per machine: a hash of /etc/machine-id, or of the host name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string seed = Environment.MachineName;
                    if (File.Exists("/etc/machine-id"))
                    {
                        seed = File.ReadAllText("/etc/machine-id").Trim();
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return id;
            }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);

        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
