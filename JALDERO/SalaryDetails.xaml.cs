using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalaryDetails : ContentPage
    {
        /// <summary>
        /// Opened in DisplayDetails and used only there, to read the Registration table.
        /// </summary>
        public SQLiteConnection conn;
        /// <summary>
        /// Year shown at index 0 of the year picker, so a picker index converts to a year by adding
        /// this value.
        /// </summary>
        public int SalStartYear;

        /// <summary>
        /// One-based month from the month picker; it stays 0 until a month is picked, and loading
        /// waits for it.
        /// </summary>
        public int MonthIndex;
        /// <summary>
        /// Calendar year from the year picker; it stays 0 until a year is picked.
        /// </summary>
        public int YearIndex;
        /// <summary>
        /// Taken from the first Registration row; it stays 0 when that table is empty.
        /// </summary>
        public int employeeid;

        /// <summary>
        /// Set from the first salary master loaded or from the tapped one, then passed to
        /// ViewSalaryMoreDetails together with LedgerID.
        /// </summary>
        public int FinancialYearID;
        public int LedgerID;
        public SalaryDetails()
        {
            InitializeComponent();
            // Fills the year picker and preselects the previous month before the tap handler is
            // attached.
            DisplayDetails();
            //Bind Function for ListItem Selected for Salary Deatils
            lstSalMaster.ItemTapped += LstSalMaster_ItemTapped;

            // Hide List View of More Details
            lstDetails.IsVisible = false;
        }

        // On More Salary Item Tapped, show the details In ListView Details
        private void LstSalMaster_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items are the salary masters assigned as ItemsSource in ViewSalaryMasterdetails, so
            // the cast matches them.
            var item = (JALDERO.Models.IEmployeeSalaryMaster)e.Item;
            LedgerID = item.LedgerID;
            FinancialYearID = item.FinancialYearID;
            ViewSalaryMoreDetails(LedgerID, FinancialYearID);
        }

        ///<summary>
        ///View the Types of Salary
        ///</summary>
        public void DisplayDetails()
        {
            try
            {
                conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
                SalStartYear = 2018;

                // Only the first row is used, as the employee whose salary is fetched.
                var empCheck = conn.Table<JALDERO.Models.Registration>().Select(x => x).ToList();

                //Previous Month and its Year
                int CurrentYear = System.DateTime.Now.Year;
                int CurrentMonth = System.DateTime.Now.Month;

                // Steps back one month; in January this wraps to December of the year before.
                if (CurrentMonth == 1)
                {
                    CurrentMonth = 12;
                    CurrentYear = CurrentYear - 1;
                }
                else
                {
                    CurrentMonth = CurrentMonth - 1;
                }

                if (empCheck.Count > 0)
                {
                    lblDetails.Text = "Salary";

                    employeeid = empCheck[0].EmployeeID;

                    var SalaryYear = SalStartYear;

                    // Adds every year from SalStartYear through the current year, so each year
                    // sits at index year minus SalStartYear.
                    while (SalaryYear <= System.DateTime.Now.Year)
                    {
                        pickerYear.Items.Add(SalaryYear.ToString());
                        SalaryYear = SalaryYear + 1;
                    }
                }
                // For example, with a current year of 2020 and a previous month in 2019, this
                // selects index 1 of 2018, 2019, 2020.
                pickerYear.SelectedIndex = CurrentYear - SalStartYear;
                // Picker indexes are zero-based, so December (12) becomes index 11.
                pickerMonth.SelectedIndex = CurrentMonth - 1;
                lstSalMaster.IsVisible = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void OnMonthPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            lblError.Text = "";
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                MonthIndex = selectedIndex + 1; //JAN IS 0 MONTH
            }
            // Nothing loads until both pickers have a value; whichever picker is set second starts
            // the first load.
            if (YearIndex > 0)
            {
                ViewSalaryMasterdetails();
            }
        }

        void OnYearPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            lblError.Text = "";
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                // For example, index 2 gives 2018 + 2 = 2020.
                YearIndex = SalStartYear + selectedIndex;   //SEL STARTED BY 0
            }
            if (MonthIndex > 0)
            {
                ViewSalaryMasterdetails();
            }
        }

        protected async void ViewSalaryMasterdetails()
        {
            if (MonthIndex > 0 && YearIndex > 0)
            {
                // What was shown belongs to the month picked before.
                lstSalMaster.ItemsSource = null;
                lstDetails.IsVisible = false;
                //Disble future Month
                if (YearIndex * 100 + MonthIndex > (System.DateTime.Now.Year * 100 + System.DateTime.Now.Month))
                {
                    return;
                }
                try
                {

                    var salaryMasters = await App.AppSoapService.GetEmployeeSalaryMasters(employeeid, YearIndex, MonthIndex);

                    if (salaryMasters.Count > 0)
                    {
                        lstSalMaster.ItemsSource = salaryMasters;

                        // The first master is selected automatically, so its details show without
                        // a tap.
                        LedgerID = salaryMasters[0].LedgerID;
                        FinancialYearID = salaryMasters[0].FinancialYearID;

                        ViewSalaryMoreDetails(LedgerID, FinancialYearID);
                    }
                    else
                    {
                        // An empty result is shown in the same way as a failed call.
                        lblError.Text = "Error to View the salary details";
                    }
                }
                catch (Exception)
                {
                    lblError.Text = "Error to View the salary details ..";
                }
            }
        }

        protected async void ViewSalaryMoreDetails(int LedgerID, int FinancialYearID)
        {
            try
            {
                // The financial year is passed before the ledger, the reverse of this method's
                // parameters.
                var salaryDetails = await App.AppSoapService.GetEmployeeSalaryDetails(FinancialYearID, LedgerID);

                if (salaryDetails.Count > 0)
                {
                    lstDetails.ItemsSource = salaryDetails;
                    // The details list stays hidden until a non-empty result arrives.
                    lstDetails.IsVisible = true;
                }
                else
                {
                    lblError.Text = "Error to View the salary details";
                }
            }
            catch (Exception)
            {
                lblError.Text = "Error to View the salary details ..";
            }
        }
        
    }
}
