using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALDERO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomeTax : ContentPage
    {
        public IncomeTax()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // Named elements such as loginID are only reachable after this call.
            InitializeComponent();

            // The table must exist before the read below, so this call has to stay ahead of
            // readCalculation.
            DatabaseConnection.setupTableCalculation();

            List<Calculation> items = DatabaseConnection.readCalculation(loginID.Text);
            // A row is created only when none exists for this login, so reopening the page never
            // adds duplicates.
            if (items.Count == 0)
            {
                // Every amount starts at 0.00 so the stored record is complete before any real
                // figures are written.
                DatabaseConnection.createCalculation(new Calculation()
                {
                    LoginID = loginID.Text,

                    GrossSalary = 0.00M,
                    AntiGrossSalary = 0.00M,
                    GrossIncome = 0.00M,
                    DedFromGrossIncome = 0.00M,
                    NetIncome = 0.00M,
                    DedFromTaxableIncome = 0.00M,
                    NetTaxableIncome = 0.00M,
                    Tax = 0.00M,
                    TaxAfterRebate = 0.00M,
                    CessAmount = 0.00M,
                    TaxPayable = 0.00M,
                    Relief = 0.00M,
                    TotalTaxPayable = 0.00M,
                    TaxPaidIncludingCurrMonth = 0.00M,
                    BalanceTaxToBepaid = 0.00M
                });
            }
        }
    }
}
