/*
 * Builds the home menu page: the constructor gets a SQLite connection from a platform service,
 * greets the stored employee by time of day and shows an embedded logo. Each image tap pushes a
 * detail page onto the navigation stack. Log off clears local tables, each attempt in its own try
 * block, and then pushes MainPage. Choosing Exit, or confirming exit on the back button, ends the
 * Android process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDERO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using Android.OS;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : ContentPage
    {
        /// <summary>
        /// Set in the constructor and shared by DisplayDetails and the log-off cleanup.
        /// </summary>
        public SQLiteConnection conn;

        public Menu()
        {
            InitializeComponent();
            // The connection must be assigned before DisplayDetails runs, because that method
            // reads the Registration table through it.
            conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
            DisplayDetails();
            imgSource.Source = ImageSource.FromResource("JALDERO.Resource.logo.png");
        }
        public void DisplayDetails()
        {
            try
            {
                #region Get Register User Details
                // Loads every Registration row, but only the first row is used, for the name.
                var items = conn.Table<Registration>().Select(x => x).ToList();

                //Salutation Label

                if (DateTime.Now.Hour < 12)
                {
                    lblSalute.Text = "Good Morning" + " ";
                }
                else if (DateTime.Now.Hour < 17)
                {
                    lblSalute.Text = "Good Afternoon" + " ";
                }
                else
                {
                    lblSalute.Text = "Good Evening" + " ";
                }

                // Requires at least one Registration row. An empty table makes items[0] throw, the
                // catch rethrows, and construction of the page fails.
                lblEmpName.Text = items[0].EmployeeName;
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected async void DisplayNotification(int EmployeeID)
        {
             // Fetches the notifications for the given employee through the app-wide SOAP service.
             List<INotification> retVal = await App.AppSoapService.GetAppNotificationForEmployee(EmployeeID);
             if (retVal.Count > 0)
             {
                 Convert.ToString(retVal[0].Matter);
             }
        }

        public void imgPersonal_Clicked(object sender, EventArgs e)
        {
            activityIndicator.IsRunning = true;
            callPersonalDetails();
            activityIndicator.IsRunning = false;
        }
        public void imgSalary_Clicked(object sender, EventArgs e)
        {
            activityIndicator.IsRunning = true;
            callSalaryDetails();
            activityIndicator.IsRunning = false;
        }
        public void imgPF_Clicked(object sender, EventArgs e)
        {
            activityIndicator.IsRunning = true;
            callPFDetails();
            activityIndicator.IsRunning = false;
        }
        public void imgIT_Clicked(object sender, EventArgs e)
        {
            activityIndicator.IsRunning = true;
            callITDetails();
            activityIndicator.IsRunning = false;
        }
        public void imgID_Clicked(object sender, EventArgs e)
        {
            activityIndicator.IsRunning = true;
            callIDCardDetails();
            activityIndicator.IsRunning = false;
        }
        public async void callIDCardDetails()
        {
            await Navigation.PushAsync(new IDCardDetails());
        }
        public async void callITDetails()
        {
            await Navigation.PushAsync(new IncomeTax());
        }
        public async void callPFDetails()
        {
            await Navigation.PushAsync(new PFDetails());
        }
        public async void callPersonalDetails()
        {
            await Navigation.PushAsync(new EmployeeDetails());
        }
        public async void callSalaryDetails()
        {
            await Navigation.PushAsync(new SalaryDetails());
        }
        public async void btnLogOff_Clicked(object sender, EventArgs e)
        {
            // The alert returns true for the accept button, "Log Off", and false for "Exit".
            var answer = await DisplayAlert("Exit/Log off", "Do you want to exit/log off from this the App?", "Log Off", "Exit");
            if (answer == true)
            {
                try
                {
                    // The existence check lets log off proceed on a device where the table was
                    // never created. Registration is emptied and then dropped.
                    if (TableIsExists<Models.Registration>(conn))
                    {
                        conn.ExecuteScalar<Models.Registration>("DELETE FROM Registration");
                        conn.DropTable<Models.Registration>();
                    }
                }
                catch (Exception ex)
                {
                    // Each cleanup step has its own try block, so a failure on one table shows an
                    // alert and the remaining tables are still processed.
                    await DisplayAlert("Reg del Test", ex.Message, "OK");
                }
                try
                {
                    if (TableIsExists<Models.SMSSendStatus>(conn))
                    {
                        conn.ExecuteScalar<Models.SMSSendStatus>("DELETE FROM SMSSendStatus");
                        conn.DropTable<Models.SMSSendStatus>();
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("SMS Send Status Error", ex.Message, "OK");
                }
                try
                {
                    // Photo, IncomeTaxTable and PFTable are only emptied, not dropped, so their
                    // schemas remain for the next session.
                    if (TableIsExists<Models.Photo>(conn))
                    {
                        conn.ExecuteScalar<Models.Photo>("DELETE FROM Photo");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("photo del Test", ex.Message, "OK");
                }
                try
                {
                    if (TableIsExists<Models.IncomeTaxTable>(conn))
                    {
                        conn.ExecuteScalar<Models.IncomeTaxTable>("DELETE FROM IncomeTaxTable");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("IT del Test", ex.Message, "OK");
                }
                try
                {
                    if (TableIsExists<Models.PFTable>(conn))
                    {
                        conn.ExecuteScalar<Models.PFTable>("DELETE FROM PFTable");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("PF del Test", ex.Message, "OK");
                }
                // Runs after all five cleanup attempts, whether or not any of them failed.
                Logoff();
            }
            else
            {            
                Close_App();

            }
        }
        public bool TableIsExists<T>(SQLiteConnection conn)
        {
            // Looks up the table in sqlite_master by the model's class name, passed as a
            // parameter. This relies on the table name matching typeof(T).Name. ExecuteScalar
            // returns null when no row matches, which yields false.
            var cmd = conn.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof(T).Name);
            return cmd.ExecuteScalar<string>() != null;
        }

        protected async void Logoff()
        {
            // Pushes a new MainPage onto the stack rather than replacing the menu.
            await Navigation.PushAsync(new MainPage());
        }
        protected override bool OnBackButtonPressed()
        {
            // The override must return synchronously, so the confirmation dialog is started on the
            // main thread and awaited inside the lambda.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert("Exit!", "Do you want to exit from this App?", "Yes", "No");
                if (answer == true)
                {
                    Close_App();
                }
            });

            // Returning true consumes the back press, so the menu is never popped. Leaving happens
            // only if the user confirms and Close_App runs.
            return true;
        }
        /// <summary>
        /// Kills the current Android process by its own PID, ending the app immediately without
        /// normal navigation or lifecycle shutdown.
        /// </summary>
        public void Close_App()
        {
            // close your app
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
