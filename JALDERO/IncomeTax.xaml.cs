/*
 * Shows an employee's income tax statement from a local SQLite cache and refills that cache from a
 * SOAP service. The constructor reads the employee ID from the first Registration row, then
 * ViewITDetails loads the cached rows. When the cache is empty or cannot be read, SaveITDetails
 * fetches the statement, replaces the cached rows with one row built from the first record
 * returned, and calls ViewITDetails again to show it. Pull-to-refresh reaches the same fetch
 * through RefreshData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDERO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALDERO
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomeTax : ContentPage
    {
        public SQLite.SQLiteConnection conn;
        public int EmployeeID;
        public int AntiGross { get; set; }
        public int GrossSalary { get; set; }
        public IncomeTax()
        {
            InitializeComponent();
            conn = DependencyService.Get<IDataBaseConnection>().DbConnection();
            List<Registration> GetReg = conn.Table<Registration>().Select(x => x).ToList();
            // Only the first Registration row is used, and an empty table makes this index throw
            // before anything is shown.
            EmployeeID = GetReg[0].EmployeeID;
            ViewITDetails();
        }

        protected async void SaveITDetails()
        {
            try
            {
                // The constructor's call chain reaches this point and returns at this await, so
                // the page is built before the service answers.
                List<IIncomeTax> GetITDetails = await App.AppSoapService.GtEmployeeITAnticipDetailsForApp(EmployeeID);
                // No statement back: the cached one stays, and no further fetch is started.
                if (GetITDetails.Count == 0)
                {
                    return;
                }
                // The table's existence is checked first because a DELETE on a missing table would
                // fail, so a missing table is created instead.
                if (TableIsExists<IncomeTaxTable>(conn))
                {
                    // Clears the old cached rows before the new ones are stored.
                    conn.ExecuteScalar<IncomeTaxTable>("DELETE FROM IncomeTaxTable");
                }
                else
                {
                    conn.CreateTable<IncomeTaxTable>();
                }
                // Only the first record of the service result is copied, so after a fetch the
                // cache holds a single row.
                IncomeTaxTable incomeTax = new IncomeTaxTable();
                if (GetITDetails.Count > 0)
                {
                    incomeTax.AntiAllAmount = GetITDetails[0].AntiAllAmount;
                    incomeTax.AntiGrossSalary = GetITDetails[0].AntiGrossSalary;
                    incomeTax.AntiProfTax = GetITDetails[0].AntiProfTax;
                    incomeTax.BalanceTaxToBepaid = GetITDetails[0].BalanceTaxToBepaid;
                    incomeTax.CessAmount = GetITDetails[0].CessAmount;
                    incomeTax.DedFromGrossIncome = GetITDetails[0].DedFromGrossIncome;
                    incomeTax.DedFromTaxableIncome = GetITDetails[0].DedFromTaxableIncome;
                    incomeTax.GrossIncome = GetITDetails[0].GrossIncome;
                    incomeTax.GrossSalary = GetITDetails[0].GrossSalary;
                    incomeTax.NetIncome = GetITDetails[0].NetIncome;
                    incomeTax.NetTaxableIncome = GetITDetails[0].NetTaxableIncome;
                    incomeTax.Relief = GetITDetails[0].Relief;
                    incomeTax.StrAssessmentYear = GetITDetails[0].StrAssessmentYear;
                    incomeTax.StrFinancialYear = GetITDetails[0].StrFinancialYear;
                    incomeTax.Tax = GetITDetails[0].Tax;
                    incomeTax.TaxAfterRebate = GetITDetails[0].TaxAfterRebate;
                    incomeTax.TaxPaidIncludingCurrMonth = GetITDetails[0].TaxPaidIncludingCurrMonth;
                    incomeTax.TaxPaidThisMonth = GetITDetails[0].TaxPaidThisMonth;
                    incomeTax.TaxPayable = GetITDetails[0].TaxPayable;
                    incomeTax.TotalTaxPayable = GetITDetails[0].TotalTaxPayable;
                    try
                    {
                        conn.Insert(incomeTax);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // Reloads from the database.
                ViewITDetails();
            }
            catch (Exception ex)
            {

            }
        }

        protected void ViewITDetails()
        {
            try
            {
                // If the table has never been created, this query throws, and the catch below
                // starts a fetch instead.
                List<IncomeTaxTable> getITDetails = conn.Table<IncomeTaxTable>().Select(x => x).ToList();
                if (getITDetails.Count > 0)
                {
                    // The label shows the financial year of the first cached row.
                    lblDetails.Text = getITDetails[0].StrFinancialYear;
                    lstITMaster.ItemsSource = getITDetails;
                    // The command is rebuilt on every successful load and replaces the previous
                    // one.
                    lstITMaster.RefreshCommand = new Command(() =>
                    {
                        RefreshData();
                        // SaveITDetails is async void and is not awaited, so the refresh indicator
                        // is cleared once the fetch has started, not when it ends.
                        lstITMaster.IsRefreshing = false;
                    });
                }
                else
                {
                    // An empty cache starts a fetch. SaveITDetails returns without calling back
                    // here when the service sends nothing, so the two methods do not loop.
                    SaveITDetails();
                }
            }
            catch (Exception ex)
            {
                SaveITDetails();
            }
        }
        public void RefreshData()
        {
            try
            {
                SaveITDetails();
            }
            catch (Exception ex)
            {

            }
        }

        public bool TableIsExists<T>(SQLite.SQLiteConnection conn)
        {
            const string cmdText = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
            // The name is bound as a parameter from typeof(T).Name, and ExecuteScalar gives null
            // when no sqlite_master row matches.
            return conn.CreateCommand(cmdText, typeof(T).Name).ExecuteScalar<string>() != null;
        }
    }


}
