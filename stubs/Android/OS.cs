// Stand-in for Mono.Android's Android.OS and Android.Util: Bundle, the process calls and the log.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        /// <summary>
        /// As on the phone, killing this app's own process ends it at once.
        /// </summary>
        public static void KillProcess(int pid)
        {
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0
    }

    public class DisplayMetrics
    {
        public int WidthPixels { get; } = 800;
    }

    /// <summary>
    /// The log goes to standard error, apart from the screen the phone prints.
    /// </summary>
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}
