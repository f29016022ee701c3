/*
 * Shows a provident fund statement held in a local SQLite table and downloads it from the SOAP
 * service when nothing is cached. The constructor must set conn and EmployeeID before
 * ViewPFDetails runs. ViewPFDetails binds cached rows to the list, or calls SavePFDetails when the
 * table is empty or cannot be read. SavePFDetails replaces the table with one row built from the
 * first downloaded record and calls ViewPFDetails again. The two calls stop going back and forth
 * once a row is stored or the service returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDERO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PFDetails : ContentPage
    {
        public SQLiteConnection conn;
        public int EmployeeID;
        public int EmpCode;
        public PFDetails()
        {
            InitializeComponent();
            // The connection is shared by every query and write on this page.
            this.conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
            List<Registration> registrations = this.conn.Table<Registration>().Select(x => x).ToList();
            // This takes the first stored Registration, so at least one must exist or indexing
            // throws before the page loads any data.
            this.EmployeeID = registrations[0].EmployeeID;
            ViewPFDetails();
        }
        protected void ViewPFDetails()
        {
            try
            {
                // If PFTable has not been created yet, this query throws and the catch below
                // starts a download.
                List<PFTable> PFDetailsList = conn.Table<PFTable>().Select(x => x).ToList();
                if (PFDetailsList.Count > 0)
                {
                    lstPFMaster.ItemsSource = PFDetailsList;
                    // The heading uses the financial year of the first cached row.
                    lblDetails.Text = "Credit Card " + PFDetailsList[0].FinYear;
                    // RefreshData returns at SavePFDetails' first await, so the spinner stops
                    // before the download finishes.
                    this.lstPFMaster.RefreshCommand = new Command(() =>
                    {
                        RefreshData();
                        this.lstPFMaster.IsRefreshing = false;
                    });
                }
                else
                {
                    SavePFDetails();
                }
            }
            catch (Exception ex)
            {
                SavePFDetails();
            }
        }
        public void RefreshData()
        {
            try
            {
                SavePFDetails();
            }
            catch (Exception ex)  
            {
            }
        }
        /// <summary>
        /// Being async void, any failure is swallowed by the final catch and never reaches the
        /// caller.
        /// </summary>
        protected async void SavePFDetails()
        {
            try
            {
                List<IPFDetails> PFDetails = await App.AppSoapService.GetPFCreditCardForApp(EmployeeID);
                // No statement back: the cached one stays, and no further download is started.
                if (PFDetails.Count == 0)
                {
                    return;
                }
                // An existing table is emptied so only the freshly downloaded statement stays;
                // otherwise it is created first.
                if (TableIsExists<PFTable>(conn))
                {
                    conn.ExecuteScalar<PFTable>("DELETE FROM PFTable");
                }
                else
                {
                    conn.CreateTable<PFTable>();
                }
                // Only the first returned record is copied, and any further records are ignored.
                PFTable PFTbl = new PFTable();
                if (PFDetails.Count > 0)
                {
                    PFTbl.Designation = PFDetails[0].Designation;
                    PFTbl.EmpCode = PFDetails[0].EmpCode;
                    PFTbl.EmpName = PFDetails[0].EmpName;
                    PFTbl.FBS = PFDetails[0].FBS;
                    PFTbl.FBSClosingBalance = PFDetails[0].FBSClosingBalance;
                    PFTbl.FBSTotal = PFDetails[0].FBSTotal;
                    PFTbl.FinYear = PFDetails[0].FinYear;
                    PFTbl.GenOn = PFDetails[0].GenOn;
                    PFTbl.GPF = PFDetails[0].GPF;
                    PFTbl.GPFClosingBalance = PFDetails[0].GPFClosingBalance;
                    PFTbl.GPFSubTotal = PFDetails[0].GPFSubTotal;
                    PFTbl.GPFTotal = PFDetails[0].GPFTotal;
                    PFTbl.Intrest = PFDetails[0].Intrest;
                    PFTbl.LoanTotal = PFDetails[0].LoanTotal;
                    PFTbl.RefundTotal = PFDetails[0].RefundTotal;
                    PFTbl.UtyIntrest = PFDetails[0].UtyIntrest;
                    PFTbl.WFS = PFDetails[0].WFS;
                    PFTbl.WFSClosingBalance = PFDetails[0].WFSClosingBalance;
                    PFTbl.WFSTotal = PFDetails[0].WFSTotal;
                    PFTbl.WithdrawalTotal = PFDetails[0].WithdrawalTotal;
                    PFTbl.WPFUty = PFDetails[0].WPFUty;
                    PFTbl.WPFUtyClosingBalance = PFDetails[0].WPFUtyClosingBalance;
                    PFTbl.WPFUtyTotal = PFDetails[0].WPFUtyTotal;
                    PFTbl.WfsHead = PFDetails[0].WfsHead;
                    PFTbl.GpfHead = PFDetails[0].GpfHead;
                    PFTbl.FbsHead = PFDetails[0].FbsHead;
                    try
                    {
                        conn.Insert(PFTbl);
                    }
                    catch (Exception ex)
                    {
                        // The rethrow reaches the outer catch, which skips the redisplay.
                        throw ex;
                    }
                }
                // With one row now stored, ViewPFDetails binds it instead of downloading again.
                ViewPFDetails();
            }
            catch (Exception e)
            { }
        }
        public bool TableIsExists<T>(SQLiteConnection conn)
        {
                String sql = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
                // The type name is passed as the table name through the ? parameter; a null result
                // means sqlite_master has no such table.
                return conn.CreateCommand(sql, typeof(T).Name).ExecuteScalar<string>() != null;
        }
    }
}
