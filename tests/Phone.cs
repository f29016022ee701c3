using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android;
using JALDERO.Droid;
using Xunit;

// Xamarin.Forms keeps static state (Device.PlatformServices, Application.Current,
// DependencyService), so one app runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALDERO.Tests
{
    /// <summary>
    /// A fresh phone: its own HOME (so its own JALDERO.db3) and the stand-in device, on which
    /// the app is started through MainActivity as Android starts it.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

        public string Home { get; } = Directory.CreateTempSubdirectory("jaldero").FullName;
        public AndroidDevice Device { get; } = new AndroidDevice();

        public Phone() => Environment.SetEnvironmentVariable("HOME", Home);

        /// <summary>The phone's database, as the app opens it.</summary>
        public SQLite.SQLiteConnection Database() => new DataBaseConnection().DbConnection();

        public Phone Start()
        {
            Device.Start(new MainActivity());
            return this;
        }

        /// <summary>Types a touch and checks the device took it.</summary>
        public void Touch(string line) => Assert.Null(Device.Touch(line));

        public void Sees(string text) => Assert.True(Device.WaitFor(text), "expected \"" + text + "\" on the screen:\n" + Device.Screen);

        public void Dispose()
        {
            Device.Stop();
            Environment.SetEnvironmentVariable("HOME", oldHome);
        }

        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "JALDERO.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>The built program of a project of this solution, as `dotnet` runs it.</summary>
        public static ProcessStartInfo Program(string project, string name)
        {
            var configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(Path.Combine(Root, project, "bin", configuration, "net10.0", name + ".dll"));
            return start;
        }
    }
}
