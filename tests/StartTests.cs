/*
 * Checks which page follows Spalsh, given what the phone's database holds before Start, and what
 * the back button does on the first pages. Each test seeds its data through phone.Database()
 * before Start. The app reads that data as it starts, so seeding afterwards would be too late. The
 * last test runs the app in a process of its own, because answering yes ends it.
 */
using System;
using JALDERO.Models;
using Xunit;

namespace JALDERO.Tests
{
    /// <summary>The start: MainActivity on the device, Spalsh, then the page the stored data calls for.</summary>
    [Collection("phone")]
    public class StartTests
    {
        /// <summary>
        /// With no database at all, and with an empty Registration table, sign-in follows the
        /// splash.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void With_no_profile_the_splash_is_followed_by_the_sign_in_page(bool emptyProfileTable)
        {
            using var phone = new Phone();
            if (emptyProfileTable)
                using (var db = phone.Database())
                    db.CreateTable<Registration>();
            phone.Start();
            phone.Sees("==== Spalsh");
            phone.Sees("==== MainPage");
        }

        [Fact]
        public void When_signed_in_the_splash_is_followed_by_the_menu()
        {
            using var phone = new Phone().SignedIn();
            phone.Start();
            phone.Sees("==== Menu");
            phone.Sees("Asha Menon");
        }

        [Theory]
        [InlineData(0, "==== OTPValidate")]
        [InlineData(-1, "==== MainPage")]
        public void A_code_sent_today_opens_the_code_page_and_one_sent_before_does_not(int days, string page)
        {
            using var phone = new Phone();
            // A days value of 0 gives now, and -1 gives yesterday. The day, month and year fields
            // are set from the same time as Sent_On, so yesterday's record falls on an earlier
            // day.
            var sent = DateTime.Now.AddDays(days);
            using (var db = phone.Database())
            {
                db.CreateTable<SMSSendStatus>();
                db.Insert(new SMSSendStatus { EmployeeCode = 100234, RegMobileNo = "9876543210", Sent_On = sent, iDay = sent.Day, iMonth = sent.Month, iYear = sent.Year });
            }
            phone.Start();
            phone.Sees(page);
            // Only the code page carries the employee code and mobile from the stored record.
            if (phone.Device.Page is OTPValidate validate)
                Assert.Equal((100234, "9876543210"), (validate.EmployeeCode, validate.RegMobileNo));
        }

        [Fact]
        public void Back_on_the_splash_asks_first_and_no_stays()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== Spalsh");
            phone.Touch("back");
            phone.Sees("Do you really want to exit from this App?");
            phone.Touch("no");
            // This is checked at once, without waiting: after "no" the question must already be
            // gone.
            Assert.DoesNotContain("Do you really want", phone.Device.Screen);
            phone.Sees("==== MainPage");
        }

        [Fact]
        public void Back_on_the_sign_in_page_asks_first_and_yes_ends_the_app()
        {
            using var phone = new Phone();
            // Runs example/ with this phone's HOME. Ends requires exit code 0 within 10 seconds.
            using var app = new Launched(phone);
            app.Sees("==== MainPage");
            app.Touch("back");
            app.Sees("Do you  want to exit?");
            app.Touch("yes");
            app.Ends();
        }
    }
}
