/*
 * Shows an employee ID card from a local SQLite cache and refreshes that cache from a SOAP
 * service. The constructor takes the employee ID from the first cached Registration row, and
 * DisplayDetails binds the cached rows and a barcode to the page. When no row is cached,
 * DisplayDetails starts SaveEmployeeDetails, which stores the fetched record and calls
 * DisplayDetails again. SavePhoto and SaveEmployeeDetails are async void and are not awaited, so
 * the page can be drawn before they finish. Log-off clears both cached tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALDERO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IDCardDetails : CarouselPage
    {
        /// <summary>
        /// Shared by every method here; TableIsExists takes it as a parameter of the same name.
        /// </summary>
        public SQLite.SQLiteConnection conn = null;
        /// <summary>
        /// Read once in the constructor and used for the service calls and the barcode;
        /// SaveEmployeeDetails stores the service's ID in the row but does not update this field.
        /// </summary>
        public int EmployeeID;

        public IDCardDetails()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            conn = DependencyService.Get<IDataBaseConnection>().DbConnection();

            // Needs at least one cached Registration row, because indexing an empty list throws
            // here.
            List<Registration> registrations = conn.Table<Registration>().Select(x => x).ToList<Registration>();
            EmployeeID = registrations[0].EmployeeID;

            DisplayDetails();
            imgSources.Source = ImageSource.FromResource("JALDERO.Resource.idGreen.png");
            imgBack.Source = ImageSource.FromResource("JALDERO.Resource.id_back.png");
            imgHighlight.Source = ImageSource.FromResource("JALDERO.Resource.1.png");
            imgLight.Source = ImageSource.FromResource("JALDERO.Resource.1.png");
            imgHighlight1.Source = ImageSource.FromResource("JALDERO.Resource.1.png");
            imgLight1.Source = ImageSource.FromResource("JALDERO.Resource.1.png");
        }
        public void DisplayDetails()
        {
            try
            {
                List<Registration> registrations = conn.Table<Registration>().Select(x => x).ToList<Registration>();
                if (registrations.Count > 0)
                {
                    lblDetails.Text = "ID Card Details";
                    // Both lists get the same row list; each shows its own part of the record
                    // through its template.
                    lstEmployeeMasterDetails.ItemsSource = registrations;
                    lstEmployeeMasterDetailsMore.ItemsSource = registrations;
                    // The barcode encodes the URL followed by the ID, so ID 42 gives a URL ending
                    // in "id=42".
                    zXingCode.BarcodeValue = "http://idcard.example/IDCardApp.aspx?id=" + EmployeeID.ToString();
                }
                else
                {
                    // Fire-and-forget: once SaveEmployeeDetails stores a row it calls this method
                    // again, and that second call sees a row, so the two calls stop there.
                    SaveEmployeeDetails();
                }
                // Not awaited, so the query below may read the photo stored by an earlier call
                // rather than the one now being fetched.
                SavePhoto();
                List<Models.Photo> photom = conn.Table<Models.Photo>().Select(x => x).ToList<Models.Photo>();
                if (photom.Count > 0)
                {
                    // Only the first stored photo is shown; the stream is built from its bytes
                    // each time the image asks for it.
                    imgEmployeeLarge.Source = ImageSource.FromStream(() => new MemoryStream(photom[0].Photom));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public void RefreshData()
        {
            try
            {
                // Because the call is async void, errors raised after its first await never reach
                // this catch; SaveEmployeeDetails handles its own errors.
                SaveEmployeeDetails();
            }
            catch (Exception ex)
            {

            }
        }
        protected async void SavePhoto()
        {
            try
            {
                // The photo is fetched before the table is cleared, so a failed fetch leaves the
                // cached photo in place.
                IEmployeeImageApp resultEmployee = await App.AppSoapService.EmployeePhoto("1", EmployeeID);
                if (TableIsExists<Models.Photo>(conn))
                {
                    // Keeps at most one cached photo by removing all rows before the insert.
                    conn.ExecuteScalar<Models.Photo>("DELETE FROM Photo");

                }
                else
                {
                    conn.CreateTable<Models.Photo>();
                }
                JALDERO.Models.Photo photo = new JALDERO.Models.Photo();
                photo.EmployeeID = EmployeeID;
                photo.Photom = resultEmployee.Photo;
                conn.Insert(photo);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Replaces the cached Registration with the first record from the service. If the service
        /// returns no records, the cached row is kept. Errors are swallowed, and the page is redrawn
        /// only on success.
        /// </summary>
        protected async void SaveEmployeeDetails()
        {
            try
            {
                List<IEmployeeBasicDetails> resultEmployee = await App.AppSoapService.GetEmployeeDetailsForAPP(EmployeeID);
                if (resultEmployee.Count == 0)
                {
                    return;
                }
                if (TableIsExists<Registration>(conn))
                {
                    conn.ExecuteScalar<Models.Registration>("DELETE FROM Registration");

                }
                else
                {
                    conn.CreateTable<Registration>();
                }
                Registration registration = new Registration();
                if (resultEmployee.Count > 0)
                {
                    registration.BloodGroup = resultEmployee[0].BloodGroup;
                    registration.CurrentBasicPay = resultEmployee[0].CurrentBasicPay;
                    registration.Department = resultEmployee[0].Department;
                    registration.Designation = resultEmployee[0].Designation;
                    registration.Discipline = resultEmployee[0].Discipline;
                    registration.DOB = resultEmployee[0].DOB;
                    registration.DOJ = resultEmployee[0].DOJ;
                    registration.DOR = resultEmployee[0].DOR;
                    registration.EmployeeCode = resultEmployee[0].EmployeeCode;
                    registration.EmployeeName = resultEmployee[0].EmployeeName;
                    // The count is stored as text with a suffix, so 12 becomes "12 days"; the same
                    // holds for PastKAUDAYS below.
                    registration.FuturePELDADORDays = resultEmployee[0].FuturePELDADORDays + " days";
                    registration.EmployeeID = resultEmployee[0].ID;
                    registration.MailID = resultEmployee[0].MailID;
                    registration.PAddress = resultEmployee[0].PAddress;
                    registration.PastKAUDAYS = resultEmployee[0].PastKAUDAYS + " days";
                    registration.PayScale = resultEmployee[0].PayScale;
                    registration.PDistrict = resultEmployee[0].PDistrict;
                    registration.Phone = resultEmployee[0].Phone;
                    registration.PPincode = resultEmployee[0].PPincode;
                    registration.PPostOffice = resultEmployee[0].PPostOffice;
                    registration.Station = resultEmployee[0].Station;
                    registration.WorkingDesignation = resultEmployee[0].WorkingDesignation;
                    registration.WorkingStationShort = resultEmployee[0].WorkingStationShort;
                    try
                    {
                        conn.Insert(registration);
                    }
                    catch (Exception ex)
                    {
                        // Passes the insert error to the outer catch, which discards it, so
                        // DisplayDetails is then skipped.
                        throw ex;

                    }
                }
                DisplayDetails();
            }
            catch (Exception ex)
            {

            }
        }
        public void OnLabelTapped(object sender, EventArgs args)
        {

        }

        private void btnLogOff_Clicked(object sender, EventArgs e)
        {
            // Each table is cleared only if it exists, so log-off works before any data has been
            // cached.
            if (TableIsExists<Registration>(conn))
            {
                conn.ExecuteScalar<Models.Registration>("DELETE FROM Registration");
            }
            if (TableIsExists<Models.Photo>(conn))
            {
                conn.ExecuteScalar<Models.Photo>("DELETE FROM Photo");
            }
            Logoff();
        }
        public bool TableIsExists<T>(SQLite.SQLiteConnection conn)
        {
            var cmdText = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
            // Finds the table by the class name, so this matches only tables named after their
            // model type. ExecuteScalar gives null when sqlite_master has no matching row.
            return conn.CreateCommand(cmdText, typeof(T).Name).ExecuteScalar<string>() != null;
        }
        protected async void Logoff()
        {

        }
    }
}
