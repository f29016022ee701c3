using System;
using System.Globalization;
using System.Linq;
using JALDERO.Models;
using Xamarin.Forms;
using Xunit;

namespace JALDERO.Tests
{
    /// <summary>The five pages the menu opens, each filled from stubs/Services and the SQLite cache.</summary>
    [Collection("phone")]
    public class PageTests
    {
        readonly Servers servers;

        public PageTests(Servers servers) => this.servers = servers;

        [Fact]
        public void Personal_shows_the_cached_profile_and_a_pull_down_fetches_it_and_the_photo()
        {
            using var phone = new Phone().Open("Personal");
            phone.Sees("==== EmployeeDetails");
            phone.Sees("Name  Asha Menon");
            using (var db = phone.Database())
                db.Execute("UPDATE Registration SET EmployeeName = ?", "Old Name");
            phone.Touch("back");
            phone.Touch("tap Personal");
            phone.Sees("Name  Old Name");
            phone.Touch("pull lstEmployeeMaster");
            phone.Sees("Name  Asha Menon");
            phone.Sees("Date of Retirement  31/05/2041");
            // The count is the number of days from joining on 1 June 2019 to today. On 1 June 2025
            // it is 2192, which is six years of 365 days plus the leap days of 2020 and 2024.
            phone.Sees("Served PELDADOR for  " + (DateTime.Today - new DateTime(2019, 6, 1)).Days + " days");
            phone.Sees("image imgEmployeeLarge: picture of");
        }

        [Fact]
        public void Salary_shows_last_month_with_its_breakdown_and_the_month_picked()
        {
            using var phone = new Phone().Open("Salary");
            phone.Sees("==== SalaryDetails");
            // The page opens on the month before today. In January, AddMonths(-1) gives December
            // of last year, so the year picker then shows last year.
            var last = DateTime.Today.AddMonths(-1);
            phone.Sees("pickerYear: (" + last.Year + ")  pickerMonth: (" + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(last.Month) + ")");
            // The net 64652 is the gross 74052 minus the deductions 9400. A month other than the
            // current one reads "Credited to bank".
            phone.Sees("lstSalMaster row 0: 74052  9400  64652  Credited to bank");
            phone.Sees("lstDetails row 0: Basic Pay  56100");
            phone.Sees("lstDetails row 5: Professional Tax  200");
            var page = (SalaryDetails)phone.Device.Page;
            // The years run from 2018 through this year. In 2026, Range(2018, 9) gives 2018 to
            // 2026.
            Assert.Equal(Enumerable.Range(2018, DateTime.Today.Year - 2017).Select(y => y.ToString()), page.FindByName<Picker>("pickerYear").Items);

            phone.Touch("pick pickerYear " + DateTime.Today.Year);
            phone.Touch("pick pickerMonth " + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(DateTime.Today.Month));
            // The current month's ledger reads "Under process" instead of "Credited to bank".
            phone.Sees("lstSalMaster row 0: 74052  9400  64652  Under process");

            // Emptying the details list first means that seeing row 0 again proves tapping the
            // master row fetched it anew.
            phone.Device.Run(() => page.FindByName<ListView>("lstDetails").ItemsSource = null);
            phone.Touch("row lstSalMaster 0");
            phone.Sees("lstDetails row 0: Basic Pay  56100");

            // With the servers stopped, the same tap must show the error and stay on
            // SalaryDetails. The finally block restarts them even if an assertion fails.
            servers.Dispose();
            try
            {
                phone.Touch("row lstSalMaster 0");
                phone.Sees("Error to View the salary details ..");
                Assert.IsType<SalaryDetails>(phone.Device.Page);
            }
            finally
            {
                servers.Restart();
            }

            // January 2018 is before the joining month of June 2019, so the service returns no
            // ledger and the page shows its error.
            phone.Touch("pick pickerYear 2018");
            phone.Touch("pick pickerMonth January");
            phone.Sees("Error to View the salary details");
        }

        [Fact]
        public void GPF_WPF_shows_the_cached_statement_and_a_pull_down_fetches_it_again()
        {
            using var phone = new Phone().Open("GPF/WPF");
            phone.Sees("[title] Credit Card 2025-26");
            phone.Sees("General Provident Fund");
            phone.Sees("Closing Balance  496090");
            using (var db = phone.Database())
                db.Execute("UPDATE PFTable SET GPFClosingBalance = ?", 1);
            phone.Touch("back");
            phone.Touch("tap GPF/WPF");
            phone.Sees("Closing Balance  1");
            phone.Touch("pull lstPFMaster");
            phone.Sees("Closing Balance  496090");
        }

        [Fact]
        public void Income_tax_shows_the_cached_statement_and_a_pull_down_fetches_it_again()
        {
            using var phone = new Phone().Open("Income Tax");
            phone.Sees("[title] 2026-27");
            phone.Sees("Already Paid  586840");
            phone.Sees("Balance Tax to Be Paid  24320");
            using (var db = phone.Database())
                db.Execute("UPDATE IncomeTaxTable SET BalanceTaxToBepaid = ?", 1);
            phone.Touch("back");
            phone.Touch("tap Income Tax");
            phone.Sees("Balance Tax to Be Paid  1");
            phone.Touch("pull lstITMaster");
            phone.Sees("Balance Tax to Be Paid  24320");
        }

        [Theory]
        [InlineData("Personal", "lstEmployeeMaster", "Name  Asha Menon", "Registration")]
        [InlineData("GPF/WPF", "lstPFMaster", "Closing Balance  496090", "PFTable")]
        [InlineData("Income Tax", "lstITMaster", "Balance Tax to Be Paid  24320", "IncomeTaxTable")]
        public void A_pull_down_that_brings_no_record_keeps_the_cached_one(string tile, string list, string shown, string table)
        {
            using var phone = new Phone().Open(tile);
            phone.Sees(shown);
            using (var db = phone.Database())
                db.Execute("UPDATE Registration SET EmployeeID = ?", 9999);
            phone.Touch("back");
            phone.Touch("tap " + tile);
            phone.Sees(shown);
            phone.Touch("pull " + list);
            // A refresh that changes nothing leaves nothing on screen to wait for, so the test
            // sleeps to give it time to finish.
            System.Threading.Thread.Sleep(2000);
            using (var db = phone.Database())
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT Count(*) FROM " + table));
            phone.Sees(shown);
        }

        [Fact]
        public void Identity_card_shows_the_profile_on_both_pages_the_QR_code_and_the_photo()
        {
            // The card page is opened only after a pull on Personal has brought in the server's
            // profile. It then shows the same retirement date, 31/05/2041.
            using var phone = new Phone().Open("Personal");
            phone.Touch("pull lstEmployeeMaster");
            phone.Sees("Date of Retirement  31/05/2041");
            phone.Touch("back");
            phone.Touch("tap Identity Card");
            phone.Sees("==== IDCardDetails");
            // The QR code's text is a link carrying employee ID 1041. The barcode image source's
            // ToString gives its format, then a space, then its value.
            phone.Sees("image zXingCode: QR_CODE http://idcard.example/IDCardApp.aspx?id=1041");
            phone.Sees("image imgEmployeeLarge: picture of");
            phone.Sees("Assistant Section Officer");
            phone.Sees("12 Temple Road, Olavakkode");
            phone.Sees("Card is Valid Upto");
            phone.Sees("31/05/2041");
        }
    }
}
