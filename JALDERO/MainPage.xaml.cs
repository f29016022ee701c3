/*
 * Runs a login screen that checks an employee code and a mobile number, asks a SOAP service for an
 * OTP, sends it by SMS, and records the send in a local SQLite table before opening the OTP
 * validation page. The shared SQLite connection is set in the constructor and used by
 * CallFromLogin and both table helpers. The back button asks for confirmation and then ends the
 * process.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;
using JALDERO.Models;
using System.Xml.Serialization;
using SQLite;

namespace JALDERO
{
    [DesignTimeVisible(false)]

    public partial class MainPage : ContentPage
    {
       
        /// <summary>
        /// Set once in the constructor, so it is ready before any table work in CallFromLogin.
        /// </summary>
        public SQLiteConnection conn;
       
        public MainPage()
        {
            InitializeComponent();
            // The connection comes from whichever platform implementation is registered for
            // IDataBaseConnection.
            conn = DependencyService.Get<IDataBaseConnection>().DbConnection();

        }
       
        protected override bool OnBackButtonPressed()
        {
            // The dialog is awaited inside a main-thread callback so this override can return at
            // once; returning true keeps the page open while the user decides.
            Device.BeginInvokeOnMainThread(async () => {
                bool answer = await DisplayAlert("Alert!", "Do you  want to exit?", "Yes", "No");
                if (answer == true)
                {
                    Close_App();
                }
            });
            // Always return true as we have to handle everything.
            return true;
        }

        public void Close_App()
        {
            // Ends this app's own Android process directly, without running any page lifecycle
            // steps.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        private void btnLogin_Clicked(object sender, EventArgs e)
        {

            try
            {
                // Result 0 means both inputs passed, 1 a bad employee code, 2 a bad mobile number.
                int iCredential = CheckUserCredential();

                if (iCredential == 0)
                {
                    activityIndicator.IsRunning = true;
                    btnLogin.IsEnabled = false;
                    // CallFromLogin is async void and not awaited, so errors after its first await
                    // never reach this catch; it resets the indicator and button itself.
                    CallFromLogin();
                }
                if (iCredential == 1)
                {
                    lblError.Text = " Enter Valid 6 digit Employee Code as in UFAST ";
                }
                if (iCredential == 2)
                {
                    lblError.Text = " Enter Valid 10 digit Mobile Number as in UFAST ";
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }

        protected int CheckUserCredential()
        {
            int iReturnValue = 0;

            // Null text counts as empty. NumberStyles.None rejects signs and spaces, so "012345"
            // passes and "-12345" fails.
            if ((txtEmployeeCode.Text ?? "").Length != 6 || !int.TryParse(txtEmployeeCode.Text, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                iReturnValue = 1;
            }
            // Only the length of the phone text is checked. This check runs last, so code "12"
            // with phone "123" returns 2 and shows only the phone message.
            if ((txtPhoneNo.Text ?? "").Length != 10)
            {
                iReturnValue = 2;
            }

            return iReturnValue;
        }

        protected async void CallFromLogin()
        {

            lblError.Text = "";
            // The input is already six digits, so the conversion succeeds, but leading zeros are
            // lost: "001234" becomes 1234.
            int EmployeeCode = Convert.ToInt32(txtEmployeeCode.Text);
            string RegMobileNo = txtPhoneNo.Text;
            int iType = 1;
            string location = "Palakkad";
          
           int otp = 0;
            try
            {
                otp = await App.AppSoapService.GenerateOTPAPP(EmployeeCode, RegMobileNo, location ,iType);
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                activityIndicator.IsRunning = false;
                btnLogin.IsEnabled = true;
                return;
            }

            int smsStatus = 0;
            // An OTP of zero or less is treated as the service refusing the request.
            if (otp > 0)
            {
                try
                {
                    // Call WS for SMS Send
                    smsStatus = await App.SMSSoapService.SendSMS("KAUFST", "<sms-pin>", "OTP to Verify the use of PELDADOR ESS is " + otp, RegMobileNo);
                    activityIndicator.IsRunning = false;
                    btnLogin.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    lblError.Text = ex.Message;
                    activityIndicator.IsRunning = false;
                    btnLogin.IsEnabled = true;
                    return;
                }
            }
            else
            {
                lblError.Text = "Invalid Mobile No/Employee Code/Check after 10 minutes";
                activityIndicator.IsRunning = false;
                btnLogin.IsEnabled = true;
                return;
            }
           
            // Only a status above 1 counts as sent; 0 or 1 shows the failure message.
            if (smsStatus > 1)
            {

                // The old table is emptied and dropped, so after the insert it holds just this
                // latest send.
                if (TableIsExists<SMSSendStatus>(conn))
                {
                    conn.ExecuteScalar<SMSSendStatus>("DELETE FROM SMSSendStatus");
                    conn.DropTable<SMSSendStatus>();
                }
                // Made anew either way, so the table keeps this send.
                {
                    try
                    {
                        conn.CreateTable<SMSSendStatus>();
                        DateTime datetimedate = DateTime.Now;
                        var iday = DateTime.Now.Day;
                        var imon = DateTime.Now.Month;
                        var iyear = DateTime.Now.Year;

                        Models.SMSSendStatus obj = new Models.SMSSendStatus
                        {
                            EmployeeCode = EmployeeCode,
                            RegMobileNo = RegMobileNo,
                            Sent_On = datetimedate,
                            iDay = iday,
                            iMonth = imon,
                            iYear = iyear
                        };
                        
                        try
                        {
                            conn.Insert(obj);
                           
                        }
                        catch (Exception ex)
                        {
                            throw (ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed create or insert is only shown here, and navigation to the OTP
                        // page still happens.
                        lblError.Text = "reg " + (ex.Message);
                    }
                }

                await Navigation.PushAsync(new OTPValidate(EmployeeCode, RegMobileNo));
            }
            else
            {
                lblError.Text = "Can not send the SMS";
            }
        }

        public bool TableIsExists<T>(SQLiteConnection conn)
        {
            string query = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
            // The type's class name is bound to the ? parameter; a null scalar means sqlite_master
            // has no such table.
            return conn.CreateCommand(query, typeof(T).Name).ExecuteScalar<string>() != null;
        }
        public int SMSSendValueExists(SQLiteConnection conn)
        {
            // Counts stored sends; SQLite raises an error if the table does not exist.
            return conn.ExecuteScalar<int>("SELECT Count(*) FROM SMSSendStatus");
        }
    }
}
