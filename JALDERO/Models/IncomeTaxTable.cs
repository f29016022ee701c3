/*
 * SQLite table holding one IIncomeTax record per row. It has the same properties as IIncomeTax
 * plus a generated key, so service results can be copied across by name.
 */
using SQLite;
using JALDERO.Models;

namespace JALDERO.Models
{
    public class IncomeTaxTable
    {
        /// <summary>
        /// Key that SQLite generates on insert. IIncomeTax has no matching property, so this key
        /// exists only in the local store.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int GrossSalary { get; set; }
        public int AntiGrossSalary { get; set; }
        public int AntiAllAmount { get; set; }
        public int GrossIncome { get; set; }
        public int DedFromGrossIncome { get; set; }
        public int AntiProfTax { get; set; }
        public int NetIncome { get; set; }
        public int DedFromTaxableIncome { get; set; }
        public int NetTaxableIncome { get; set; }
        public int Tax { get; set; }
        public int TaxAfterRebate { get; set; }
        public int CessAmount { get; set; }
        public int TaxPayable { get; set; }
        public int Relief { get; set; }
        public int TotalTaxPayable { get; set; }
        public int TaxPaidIncludingCurrMonth { get; set; }
        public int TaxPaidThisMonth { get; set; }
        public int BalanceTaxToBepaid { get; set; }
        /// <summary>
        /// The year labels are stored as text and are not parsed into numbers.
        /// </summary>
        public string StrFinancialYear { get; set; }
        public string StrAssessmentYear { get; set; }
    }
}
