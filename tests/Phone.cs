using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android;
using JALDERO.Droid;
using Xunit;

// Xamarin.Forms keeps static state (Device.PlatformServices, Application.Current,
// DependencyService), so one app runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALDERO.Tests
{
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Servers>
    {
    }

    /// <summary>
    /// stubs/Services on a free loopback port for the whole run, with the app pointed at it and
    /// its one-time codes in a file of this run's own; the SMS it delivers are kept for the tests
    /// to read.
    /// </summary>
    public sealed class Servers : IDisposable
    {
        readonly int port;
        readonly string codes = Path.Combine(Directory.CreateTempSubdirectory("jaldero").FullName, "codes.json");
        readonly List<string> console = new List<string>();
        Process server;

        public Servers()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
            Environment.SetEnvironmentVariable("JALDERO_APPWS_URL", "http://127.0.0.1:" + port + "/Services/APP.asmx");
            Environment.SetEnvironmentVariable("JALDERO_SMSWS_URL", "http://127.0.0.1:" + port + "/Services/SMS.asmx");
        }

        void Start()
        {
            var start = Phone.Program("stubs/Services", "Services");
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add("http://127.0.0.1:" + port);
            start.ArgumentList.Add("--codes");
            start.ArgumentList.Add(codes);
            server = Process.Start(start);
            server.OutputDataReceived += (s, e) => { lock (console) console.Add(e.Data); };
            server.BeginOutputReadLine();
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { }
            }
        }

        /// <summary>Stops the servers and starts them again, on the same port and codes file.</summary>
        public void Restart()
        {
            Dispose();
            Start();
        }

        /// <summary>The last one-time code the gateway delivered to the mobile.</summary>
        public string LastCode(string mobile)
        {
            lock (console)
                return console.LastOrDefault(l => l != null && l.StartsWith("SMS to " + mobile + ":"))?.Split(' ').Last();
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }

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

        /// <summary>Stores the profile of employee 1041 as sign-in does, so the app starts signed in.</summary>
        public Phone SignedIn(string name = "Asha Menon")
        {
            using var db = Database();
            db.CreateTable<JALDERO.Models.Registration>();
            db.CreateTable<JALDERO.Models.Photo>();
            db.Insert(new JALDERO.Models.Registration { EmployeeID = 1041, EmployeeCode = "100234", EmployeeName = name, Designation = "Assistant Section Officer" });
            return this;
        }

        /// <summary>Starts the app signed in and waits for the menu, then taps the tile.</summary>
        public Phone Open(string tile)
        {
            SignedIn().Start();
            Sees("==== Menu");
            Touch("tap " + tile);
            return this;
        }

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

namespace JALDERO.Tests
{
    /// <summary>The app started by example/ in a process of its own, for the touches that end it.</summary>
    public sealed class Launched : IDisposable
    {
        readonly Process app;
        readonly System.Text.StringBuilder screen = new System.Text.StringBuilder();

        public Launched(Phone phone)
        {
            var start = Phone.Program("example", "example");
            start.Environment["HOME"] = phone.Home;
            app = Process.Start(start);
            app.OutputDataReceived += (s, e) => { lock (screen) screen.AppendLine(e.Data); };
            app.BeginOutputReadLine();
        }

        public void Sees(string text)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (screen)
                    if (screen.ToString().Contains(text))
                        return;
            lock (screen)
                Assert.Fail("expected \"" + text + "\" on the screen:\n" + screen);
        }

        public void Touch(string line) => app.StandardInput.WriteLine(line);

        public void Ends()
        {
            Assert.True(app.WaitForExit(10000), "the app did not end");
            Assert.Equal(0, app.ExitCode);
        }

        public void Dispose()
        {
            if (!app.HasExited)
                app.Kill();
        }
    }
}
