/*
 * Shows the signed-in employee's profile from a local SQLite cache and refills that cache from a
 * SOAP service. The constructor reads the employee ID from the cached Registration row and calls
 * DisplayDetails. DisplayDetails binds the cached rows to the list, or calls SaveEmployeeDetails
 * when there are none. SaveEmployeeDetails replaces the cached row and calls DisplayDetails again.
 * Each display also starts a photo download into a one-row Photo table, and logging off empties
 * both tables before MainPage opens modally.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using System.Linq;
using JALDERO.Models;
using System.IO;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDetails : ContentPage
    {
        public EmployeeDetails()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            this.conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
            List<Registration> regd = conn.Table<Registration>().Select(x => x).ToList();
            // Expects at least one cached Registration row; the first row's ID decides whose
            // details and photo are requested.
            this.EmployeeID = regd[0].EmployeeID;
            /* Gets all the details of employee from Registration table in Database */
            DisplayDetails();

        }
        public void DisplayDetails()
        {
            try
            {
                var regd = conn.Table<Registration>().Select(x => x).ToList();
                if (regd.Count > 0)
                {
                    lblDetails.Text = "Profile";
                    lstEmployeeMaster.ItemsSource = regd;
                    // RefreshData returns at the first await inside SaveEmployeeDetails, so the
                    // spinner is cleared before the new data arrives; the list is rebound later,
                    // when SaveEmployeeDetails calls DisplayDetails.
                    lstEmployeeMaster.RefreshCommand = new Command(() =>
                    {
                        RefreshData();
                        lstEmployeeMaster.IsRefreshing = false;
                    });

                }
                else
                {
                    /* If No data is available in the Registration Table, Service to be called to Save details in Database */
                    SaveEmployeeDetails();

                }

                // SavePhoto is async void and is not awaited, so the read below can run before the
                // new photo is stored and then shows the previously cached one.
                SavePhoto();
                var photom = conn.Table<Models.Photo>().Select(x => x).ToList();
                if (photom.Count > 0)
                {
                    // The factory wraps the stored byte array in a new MemoryStream each time the
                    // image asks for a stream.
                    imgEmployeeLarge.Source = ImageSource.FromStream(
              () => { return new MemoryStream(photom[0].Photom); });
                }
            }

            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// Any exception raised while starting the refresh is discarded.
        /// </summary>
        public void RefreshData()
        {
            try
            {
               SaveEmployeeDetails();
            }
            catch (Exception ex)
            {
              
            }
        }
        public SQLiteConnection conn;
        public int EmployeeID;
        /// <summary>
        /// Creates the Photo table on first use, otherwise deletes its rows, then inserts the
        /// fetched bytes under the current EmployeeID. Any failure, including in the service call,
        /// is swallowed.
        /// </summary>
        protected async void SavePhoto()
        {
            try
            {
                var userPhoto = await App.AppSoapService.EmployeePhoto("1", EmployeeID);
                if (!TableIsExists<Models.Photo>(conn))
                {
                    conn.CreateTable<Models.Photo>();
                }
                else
                {
                    // ExecuteScalar is used only to run the DELETE; its result is ignored.
                    conn.ExecuteScalar<Models.Photo>("DELETE FROM Photo");
                }


                Models.Photo photo = new Models.Photo();
                photo.EmployeeID = EmployeeID;
                photo.Photom = userPhoto.Photo;
                conn.Insert(photo);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Takes only the first record the service returns. The Registration table is created or
        /// emptied, and the row is filled field by field.
        /// </summary>
        protected async void SaveEmployeeDetails()
        {
            try
            {
                var regdetails = await App.AppSoapService.GetEmployeeDetailsForAPP(EmployeeID);
                // No record back: the cached profile and the page stay as they are.
                if (regdetails.Count == 0)
                {
                    return;
                }
                if (this.TableIsExists<Registration>(conn) == false)
                {
                    conn.CreateTable<Registration>();
                }
                else
                {
                    // The table is emptied before the new row goes in.
                    conn.ExecuteScalar<Registration>("DELETE FROM Registration");

                }
                Registration reg = new Registration();

                if (regdetails.Count > 0)
                {
                    var Emp_details = regdetails[0];
                    reg.BloodGroup = Emp_details.BloodGroup;
                    reg.CurrentBasicPay = Emp_details.CurrentBasicPay;
                    reg.Department = Emp_details.Department;
                    reg.Designation = Emp_details.Designation;
                    reg.Discipline = Emp_details.Discipline;
                    reg.DOB = Emp_details.DOB;
                    reg.DOJ = Emp_details.DOJ;
                    reg.DOR = Emp_details.DOR;
                    reg.EmployeeCode = Emp_details.EmployeeCode;
                    reg.EmployeeName = Emp_details.EmployeeName;
                    // The stored value is display text; for example 12 becomes "12 days". The same
                    // applies to PastKAUDAYS.
                    reg.FuturePELDADORDays = Emp_details.FuturePELDADORDays + " days";
                    // The cached EmployeeID comes from the record's ID field, which the next page
                    // construction reads back.
                    reg.EmployeeID = Emp_details.ID;
                    reg.MailID = Emp_details.MailID;
                    reg.PAddress = Emp_details.PAddress;
                    reg.PastKAUDAYS = Emp_details.PastKAUDAYS + " days";
                    reg.PayScale = Emp_details.PayScale;
                    reg.PDistrict = Emp_details.PDistrict;
                    reg.Phone = Emp_details.Phone;
                    reg.PPincode = Emp_details.PPincode;
                    reg.PPostOffice = Emp_details.PPostOffice;
                    reg.Station = Emp_details.Station;
                    reg.WorkingDesignation = Emp_details.WorkingDesignation;
                    reg.WorkingStationShort = Emp_details.WorkingStationShort;

                    try
                    {
                        // An insert failure is rethrown here but caught by the outer handler, so
                        // the page is not redrawn.
                        conn.Insert(reg);
                    }
                    catch (Exception e)
                    {

                        throw e;
                    }

                }
                // Redisplays from the database, which fetches the photo again.
                DisplayDetails();
            }
            catch (Exception ex)
            { }
        }

        public void OnLabelTapped(object sender, EventArgs args)
        {
        }
        private void btnLogOff_Clicked(object sender, EventArgs e)
        {
            // Both caches are emptied, so the next construction of this page finds no Registration
            // row.
            if (this.TableIsExists<Registration>(conn))
            {
                conn.ExecuteScalar<Registration>("DELETE FROM Registration");
            }

            if (this.TableIsExists<Models.Photo>(conn))
            {
                conn.ExecuteScalar<Models.Photo>("DELETE FROM Photo");
            }
            Logoff();
        }
        /// <summary>
        /// Looks in sqlite_master for a table named exactly after the type's class name. The name
        /// is bound through the ? parameter, and any returned row means the table exists.
        /// </summary>
        public bool TableIsExists<T>(SQLiteConnection conn)
        {
            string cmdText = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
            return conn.CreateCommand(cmdText, typeof(T).Name).ExecuteScalar<string>() != null;
        }
        protected async void Logoff()
        {
            // MainPage is pushed modally over this page rather than replacing the navigation
            // stack.
            await Navigation.PushModalAsync(new MainPage());
        }
    }
}
