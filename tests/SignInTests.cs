using Xunit;

namespace JALDERO.Tests
{
    /// <summary>Sign in (MainPage): the checks on the code and the mobile, then the servers.</summary>
    public class SignInTests
    {
        [Fact]
        public void A_five_digit_employee_code_is_refused()
        {
            using var phone = new Phone().Start();
            phone.Sees("==== MainPage");
            phone.Touch("type txtEmployeeCode 12345");
            phone.Touch("type txtPhoneNo 9876543210");
            phone.Touch("tap Log In");
            phone.Sees(" Enter Valid 6 digit Employee Code as in UFAST ");
        }
    }
}
