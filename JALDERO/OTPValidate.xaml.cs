/*
 * The page keeps the employee code and mobile number it was built with, plus one SQLite connection
 * opened in its constructor. The validate button parses the typed code and sends it with those
 * values through App.AppSoapService. While the request is pending, the button shows the busy
 * indicator and stays disabled. A non-empty reply is stored by SaveRegistration before Menu is
 * pushed; an empty reply or an exception only sets lblError.
 */
using System;
using System.Collections.Generic;
using JALDERO.Models;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALDERO
{
    /// <summary>
    /// Takes the one-time code sent by MainPage for this employee code and mobile, and on a match
    /// stores the returned profile as the one Registration row and opens Menu.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTPValidate : ContentPage
    {
        public SQLiteConnection conn;
        public int EmployeeCode;
        public string RegMobileNo;

        public OTPValidate(int EmployeeCode, string RegMobileNo)
        {
            InitializeComponent();
            this.EmployeeCode = EmployeeCode;
            this.RegMobileNo = RegMobileNo;
            conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
        }

        private async void btnValidate_Clicked(object sender, EventArgs e)
        {
            // Blank or non-numeric text stops here, before any server call. Digits are read as a
            // number, so "0123" is sent as 123.
            if (!int.TryParse(txtOTP.Text, out int OTP))
            {
                lblError.Text = " Enter the OTP received by SMS ";
                return;
            }
            lblError.Text = "";
            activityIndicator.IsRunning = true;
            btnValidate.IsEnabled = false;
            try
            {
                // The user id argument is always 1 here. The await resumes on the UI thread, so
                // the label and navigation below run there.
                List<IEmployeeBasicDetails> regdetails = await App.AppSoapService.ValidateOTPAPP(EmployeeCode, RegMobileNo, OTP, 1);
                // Only the first profile is kept, and an empty list is treated as a wrong code.
                if (regdetails.Count > 0)
                {
                    SaveRegistration(regdetails[0]);
                    await Navigation.PushAsync(new Menu());
                }
                else
                {
                    lblError.Text = " Invalid OTP ";
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
            finally
            {
                // This runs on every outcome, including after Menu was pushed, so the page is
                // usable again on return.
                activityIndicator.IsRunning = false;
                btnValidate.IsEnabled = true;
            }
        }

        void SaveRegistration(IEmployeeBasicDetails Emp_details)
        {
            conn.CreateTable<Registration>();
            // The pages that show the photo read this table right after starting their own fetch.
            conn.CreateTable<Models.Photo>();
            // Clearing first keeps at most one Registration row, so a later validation replaces
            // the earlier profile.
            conn.DeleteAll<Registration>();
            // " days" is appended to both day counts, so "120" is stored as "120 days" and a
            // missing count as " days".
            conn.Insert(new Registration
            {
                BloodGroup = Emp_details.BloodGroup,
                CurrentBasicPay = Emp_details.CurrentBasicPay,
                Department = Emp_details.Department,
                Designation = Emp_details.Designation,
                Discipline = Emp_details.Discipline,
                DOB = Emp_details.DOB,
                DOJ = Emp_details.DOJ,
                DOR = Emp_details.DOR,
                EmployeeCode = Emp_details.EmployeeCode,
                EmployeeName = Emp_details.EmployeeName,
                FuturePELDADORDays = Emp_details.FuturePELDADORDays + " days",
                EmployeeID = Emp_details.ID,
                MailID = Emp_details.MailID,
                PAddress = Emp_details.PAddress,
                PastKAUDAYS = Emp_details.PastKAUDAYS + " days",
                PayScale = Emp_details.PayScale,
                PDistrict = Emp_details.PDistrict,
                Phone = Emp_details.Phone,
                PPincode = Emp_details.PPincode,
                PPostOffice = Emp_details.PPostOffice,
                Station = Emp_details.Station,
                WorkingDesignation = Emp_details.WorkingDesignation,
                WorkingStationShort = Emp_details.WorkingStationShort
            });
        }
    }
}
