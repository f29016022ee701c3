using System.Diagnostics;
using JALDERO.Models;
using Xunit;

namespace JALDERO.Tests
{
    /// <summary>The start: MainActivity on the device, Spalsh, then the page the stored data calls for.</summary>
    public class StartTests
    {
        [Fact]
        public void With_no_data_the_splash_is_followed_by_the_sign_in_page()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== Spalsh");
            phone.Sees("==== MainPage");
        }

        [Fact]
        public void With_a_registration_stored_the_splash_is_followed_by_the_menu()
        {
            using var phone = new Phone();
            using (var db = phone.Database())
            {
                db.CreateTable<Registration>();
                db.Insert(new Registration { EmployeeName = "Asha Menon", EmployeeID = 7 });
            }
            phone.Start();
            phone.Sees("==== Menu");
            phone.Sees("Asha Menon");
        }

        [Fact]
        public void Back_on_the_sign_in_page_asks_first_and_no_stays()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== MainPage");
            phone.Touch("back");
            phone.Sees("Do you  want to exit?");
            phone.Touch("no");
            Assert.DoesNotContain("Do you  want to exit?", phone.Device.Screen);
            Assert.Contains("==== MainPage", phone.Device.Screen);
        }

        [Fact]
        public void Yes_to_the_exit_alert_ends_the_app()
        {
            using var phone = new Phone();
            using var app = Process.Start(Phone.Program("example", "example"));
            var screen = new System.Text.StringBuilder();
            app.OutputDataReceived += (s, e) => { lock (screen) screen.AppendLine(e.Data); };
            app.BeginOutputReadLine();
            bool Shows(string text)
            {
                for (int i = 0; i < 300; i++, System.Threading.Thread.Sleep(100))
                    lock (screen) if (screen.ToString().Contains(text)) return true;
                return false;
            }
            Assert.True(Shows("==== MainPage"));
            app.StandardInput.WriteLine("back");
            Assert.True(Shows("Do you  want to exit?"));
            app.StandardInput.WriteLine("yes");
            Assert.True(app.WaitForExit(10000), "the app did not end");
            Assert.Equal(0, app.ExitCode);
        }
    }
}
