// Stand-in for the parts of Xamarin.Android (Mono.Android) that MainActivity and the pages call:
// the activity, its attribute and enums, Bundle, and Process. The activity is started by
// AndroidDevice, as Android would start it.
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        internal void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>Ends this process when pid is its own, as Android does.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
            {
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }
    }
}
