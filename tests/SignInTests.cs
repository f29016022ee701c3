/*
 * Drives sign-in on a fresh phone against the stub services, which the "phone" collection shares
 * with the other test classes. Each test types into the fields and taps buttons as touch lines,
 * then checks the screen text, the current page and the phone's own database. The one-time code is
 * read from the stub's console through Servers.LastCode, so a test reads it only after the code
 * page shows. Restart changes the shared stub for every later test.
 */
using System.Linq;
using JALDERO.Models;
using Xunit;

namespace JALDERO.Tests
{
    /// <summary>Sign in (MainPage) and the code (OTPValidate), against stubs/Services.</summary>
    [Collection("phone")]
    public class SignInTests
    {
        /// <summary>
        /// Injected by xUnit as the collection fixture: one stub process and one console log for
        /// the whole run, so LastCode takes the latest line for a mobile across all tests.
        /// </summary>
        readonly Servers servers;

        public SignInTests(Servers servers) => this.servers = servers;

        /// <summary>
        /// The first three cases fail the code or mobile format; the fourth is well formed, but the
        /// pair does not match, so the services refuse it.
        /// </summary>
        [Theory]
        [InlineData("12345", "9876543210", " Enter Valid 6 digit Employee Code as in UFAST ")]
        [InlineData("10023A", "9876543210", " Enter Valid 6 digit Employee Code as in UFAST ")]
        [InlineData("100234", "987654321", " Enter Valid 10 digit Mobile Number as in UFAST ")]
        [InlineData("100234", "9447012345", "Invalid Mobile No/Employee Code/Check after 10 minutes")]
        public void A_code_or_mobile_that_is_not_an_employee_s_is_refused(string code, string mobile, string message)
        {
            using var phone = new Phone().Start();
            phone.Sees("==== MainPage");
            phone.Touch("type txtEmployeeCode " + code);
            phone.Touch("type txtPhoneNo " + mobile);
            phone.Touch("tap Log In");
            phone.Sees(message);
            Assert.IsType<MainPage>(phone.Device.Page);
            // A refusal must not leave any control shown as disabled on the screen.
            Assert.DoesNotContain("(disabled)", phone.Device.Screen);
        }

        [Fact]
        public void The_code_sent_by_SMS_signs_the_employee_in_and_a_wrong_one_does_not()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== MainPage");
            phone.Touch("type txtEmployeeCode 100871");
            phone.Touch("type txtPhoneNo 9447012345");
            phone.Touch("tap Log In");
            phone.Sees("==== OTPValidate");
            var code = servers.LastCode("9447012345");
            Assert.NotNull(code);
            // The typed text "100871" is stored as the number 100871 in the one send record.
            using (var db = phone.Database())
                Assert.Equal(100871, db.Table<SMSSendStatus>().Single().EmployeeCode);

            // Validate with the field still empty only prompts for the code.
            phone.Touch("tap Validate");
            phone.Sees(" Enter the OTP received by SMS ");
            // Picks a code sure to differ from the real one: 999999, or 999998 when the real code
            // is 999999.
            phone.Touch("type txtOTP " + (code == "999999" ? "999998" : "999999"));
            phone.Touch("tap Validate");
            phone.Sees(" Invalid OTP ");
            Assert.IsType<OTPValidate>(phone.Device.Page);

            phone.Touch("type txtOTP " + code);
            phone.Touch("tap Validate");
            phone.Sees("==== Menu");
            phone.Sees("Ravi Kumar");
            using (var db = phone.Database())
            {
                var registration = db.Table<Registration>().Single();
                // The employee ID 1187 comes from the services, while the employee code keeps its
                // typed text.
                Assert.Equal((1187, "100871"), (registration.EmployeeID, registration.EmployeeCode));
            }
        }

        [Fact]
        public void A_code_sent_before_the_server_restarted_still_signs_the_employee_in()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== MainPage");
            phone.Touch("type txtEmployeeCode 100234");
            phone.Touch("type txtPhoneNo 9876543210");
            phone.Touch("tap Log In");
            phone.Sees("==== OTPValidate");
            // The stub restarts on the same port and codes file, so the app's URLs stay valid. The
            // console log is not cleared, so LastCode still finds the code sent before the
            // restart.
            servers.Restart();
            phone.Touch("type txtOTP " + servers.LastCode("9876543210"));
            phone.Touch("tap Validate");
            phone.Sees("==== Menu");
            phone.Sees("Asha Menon");
        }
    }
}
