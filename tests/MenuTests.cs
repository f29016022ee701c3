/*
 * Drives the signed-in app through its menu with xUnit tests. Each test builds a Phone holding a
 * stored sign-in, starts the app and checks the screen text after touches such as taps, back and
 * dialog answers. One test checks that the greeting matches the current hour, that each of five
 * tiles opens its page, and that back returns to the menu. Another fills the local SQLite
 * database, logs off, checks which tables are dropped or emptied, and restarts to find MainPage
 * again. The third answers no to both exit prompts, expects the app to end, and expects its
 * Registration row to be kept.
 */
using System;
using System.Linq;
using Android;
using JALDERO.Droid;
using JALDERO.Models;
using Xunit;

namespace JALDERO.Tests
{
    /// <summary>The menu: greeting, tiles, log off, exit and back.</summary>
    [Collection("phone")]
    public class MenuTests
    {
        [Fact]
        public void The_menu_greets_by_the_hour_and_each_tile_opens_its_page()
        {
            using var phone = new Phone().SignedIn();
            // The hour is read before the start, and the greeting is picked with 12 and 17 as
            // bounds. At 16:30 the test expects Good Afternoon, and at 17:00 it expects Good
            // Evening.
            var hour = DateTime.Now.Hour;
            phone.Start();
            phone.Sees("==== Menu");
            phone.Sees(hour < 12 ? "Good Morning" : hour < 17 ? "Good Afternoon" : "Good Evening");
            phone.Sees("Asha Menon");
            // Each pair is a tile's caption and the title, after "==== ", of the page that tapping
            // it should open.
            foreach (var (tile, page) in new[] { ("Personal", "EmployeeDetails"), ("Salary", "SalaryDetails"), ("GPF/WPF", "PFDetails"), ("Income Tax", "IncomeTax"), ("Identity Card", "IDCardDetails") })
            {
                phone.Touch("tap " + tile);
                phone.Sees("==== " + page);
                phone.Touch("back");
                phone.Sees("==== Menu");
            }
        }

        [Fact]
        public void Log_off_clears_the_stored_data_and_the_next_start_signs_in_again()
        {
            using var phone = new Phone().SignedIn();
            using (var db = phone.Database())
            {
                db.CreateTable<SMSSendStatus>();
                // These rows give log off something to clear in each kind of cached table.
                db.Insert(new SMSSendStatus { EmployeeCode = 100234, RegMobileNo = "9876543210", Sent_On = DateTime.Now, iDay = DateTime.Now.Day, iMonth = DateTime.Now.Month, iYear = DateTime.Now.Year });
                db.Insert(new Photo { EmployeeID = 1041, Photom = new byte[] { 1 } });
                db.CreateTable<IncomeTaxTable>();
                db.Insert(new IncomeTaxTable { TaxPaidIncludingCurrMonth = 336720 });
                db.CreateTable<PFTable>();
                db.Insert(new PFTable { EmpCode = "100871" });
            }
            phone.Start();
            phone.Sees("==== Menu");
            // Going by the test names, "tap 1" is the power icon; it asks before logging off.
            phone.Touch("tap 1");
            phone.Sees("Do you want to exit/log off from this the App?");
            phone.Touch("yes");
            phone.Sees("==== MainPage");
            using (var db = phone.Database())
            {
                // sqlite_master lists the database's tables. ColumnInfo serves only as a row type,
                // since its Name maps the name column.
                var tables = db.Query<SQLite.SQLiteConnection.ColumnInfo>("SELECT name FROM sqlite_master WHERE type='table'").Select(t => t.Name).ToList();
                Assert.DoesNotContain("Registration", tables);
                Assert.DoesNotContain("SMSSendStatus", tables);
                Assert.Equal(0, db.Table<Photo>().Count());
                Assert.Equal(0, db.Table<IncomeTaxTable>().Count());
                Assert.Equal(0, db.Table<PFTable>().Count());
            }
            // The first device is stopped before a new device and a fresh MainActivity are
            // started, as a restart would do. If WaitFor fails, the assertion reports the screen
            // it saw.
            phone.Device.Stop();

            var again = new AndroidDevice();
            again.Start(new MainActivity());
            Assert.True(again.WaitFor("==== MainPage"), again.Screen);
            again.Stop();
        }

        [Fact]
        public void Back_on_the_menu_asks_first_and_exit_from_the_power_icon_ends_the_app()
        {
            using var phone = new Phone().SignedIn();
            using var app = new Launched(phone);
            app.Sees("==== Menu");
            app.Touch("back");
            app.Sees("Do you want to exit from this App?");
            app.Touch("no");
            app.Touch("tap 1");
            app.Sees("Do you want to exit/log off from this the App?");
            app.Touch("no");
            app.Ends();
            using var db = phone.Database();
            // Two "no" answers leave the sign-in in place, so exactly one Registration row remains
            // after the app ends.
            Assert.Equal(1, db.Table<Registration>().Count());
        }
    }
}
