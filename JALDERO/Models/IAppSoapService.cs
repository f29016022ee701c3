/*
 * Describes the asynchronous calls the app makes to a remote service and the shapes of the records
 * those calls return. Two calls, GenerateOTPAPP and ValidateOTPAPP, take an employee code and a
 * registered mobile number. The remaining calls fetch photo, salary, provident fund, income tax,
 * profile and notification data for an employee ID. Salary data comes in two steps: a master list
 * for one disbursement month, whose entries carry the FinancialYearID and LedgerID that
 * GetEmployeeSalaryDetails takes. Several record interfaces share property names with the SQLite
 * table classes in this namespace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;


namespace JALDERO.Models
{
    public interface IAppSoapService
    {
        /// <summary>
        /// Takes the employee code as an int, while IEmployeeBasicDetails carries EmployeeCode as a
        /// string, so callers moving between the two must parse or format it.
        /// </summary>
        Task<int> GenerateOTPAPP(int EmployeeCode, string RegMobileNo, string Location, int UserID);
        /// <summary>
        /// Takes the same code and mobile number plus the OTP, and returns profile records in the
        /// same shape that GetEmployeeDetailsForAPP returns.
        /// </summary>
        Task<List<IEmployeeBasicDetails>> ValidateOTPAPP(int EmployeeCode, string RegMobileNo, int OTP, int UserID);
        /// <summary>
        /// This is the only call that takes a session id string. The photo comes back as raw bytes
        /// in IEmployeeImageApp.Photo.
        /// </summary>
        Task<IEmployeeImageApp> EmployeePhoto(string sessionid, int employeeid);
        /// <summary>
        /// Each master entry gives Gross, Deduction and Net totals, along with the FinancialYearID
        /// and LedgerID to pass to GetEmployeeSalaryDetails for its line items.
        /// </summary>
        Task<List<IEmployeeSalaryMaster>> GetEmployeeSalaryMasters(int EmployeeID, int DisbYear, int DisbMonth);
        Task<List<IEmployeeSalaryDetails>> GetEmployeeSalaryDetails(int FinancialYearID, int LedgerID);
        Task<List<IPFDetails>> GetPFCreditCardForApp(int EmployeeID);
        Task<List<IIncomeTax>> GtEmployeeITAnticipDetailsForApp(int EmployeeID);
        Task<List<IEmployeeBasicDetails>> GetEmployeeDetailsForAPP(int EmployeeID);
        Task<List<INotification>> GetAppNotificationForEmployee(int EmployeeID);
    }


    /// <summary>
    /// EmployeeBaiscTable has every one of these properties under the same names. Registration has
    /// all of them except ID, and holds EmployeeID in its place.
    /// </summary>
    public interface IEmployeeBasicDetails
    {
        string EmployeeCode { get; set; } 
        int ID { get; set; } 
        string EmployeeName { get; set; } 
        string Station { get; set; } 
        string WorkingStationShort { get; set; } 
        string Department { get; set; } 
        string Designation { get; set; } 
        string WorkingDesignation { get; set; } 
        string Discipline { get; set; } 
        string PAddress { get; set; } 
        string PDistrict { get; set; } 
        string PPostOffice { get; set; } 
        string PPincode { get; set; } 
        string MailID { get; set; } 
        string Phone { get; set; } 
        string PayScale { get; set; } 
        string BloodGroup { get; set; } 
        string DOR { get; set; } 
        string DOB { get; set; } 
        string DOJ { get; set; } 
        string PastKAUDAYS { get; set; } 
        string FuturePELDADORDays { get; set; } 
        int CurrentBasicPay { get; set; } 

    }
    public interface INotification
    {
        string Matter { get; set; }
        int NotificationID { get; set; }
    }

    /// <summary>
    /// PFTable has each of these properties under the same name and type.
    /// </summary>
    public interface IPFDetails
    {
        int GPF { get; set; }
        int FBS { get; set; }
        int WFS { get; set; }
        int Intrest { get; set; }
        int WPFUty { get; set; }
        int UtyIntrest { get; set; }
        int GPFSubTotal { get; set; }
        int LoanTotal { get; set; }
        int RefundTotal { get; set; }
        int WithdrawalTotal { get; set; }
        int FBSTotal { get; set; }
        int WFSTotal { get; set; }
        int WPFUtyTotal { get; set; }
        string EmpCode { get; set; }
        string EmpName { get; set; }
        string Designation { get; set; }
        string FinYear { get; set; }
        string GenOn { get; set; }
        int GPFTotal { get; set; }
        int GPFClosingBalance { get; set; }
        int FBSClosingBalance { get; set; }
        int WFSClosingBalance { get; set; }
        int WPFUtyClosingBalance { get; set; }
        string GpfHead { get; set; }
        string FbsHead { get; set; }
        string WfsHead { get; set; }
    }
    public interface IEmployeeSalaryMaster
    {
        int Gross { get; set; }
        int Deduction { get; set; }
        int Net { get; set; }
        string Status { get; set; }
        int LedgerID { get; set; }
        int FinancialYearID { get; set; }
    }
    /// <summary>
    /// One salary line item. Category and CategoryID arrive with each line, so items can be grouped
    /// without another call.
    /// </summary>
    public interface IEmployeeSalaryDetails
    {
        string Name { get; set; }
        int Amount { get; set; }
        string TagNumber { get; set; }
        string Category { get; set; }
        int CategoryID { get; set; }
    }
    /// <summary>
    /// Photo stores a byte array of the same type, in its Photom property.
    /// </summary>
    public interface IEmployeeImageApp
    {

        byte[] Photo { get; set; }

    }
    /// <summary>
    /// IncomeTaxTable has each of these properties under the same name. Amounts are whole ints, and
    /// the year labels are strings.
    /// </summary>
    public interface IIncomeTax
    {
        int GrossSalary { get; set; }
        int AntiGrossSalary { get; set; }
        int AntiAllAmount { get; set; }
        int GrossIncome { get; set; }
        int DedFromGrossIncome { get; set; }
        int AntiProfTax { get; set; }
        int NetIncome { get; set; }
        int DedFromTaxableIncome { get; set; }
        int NetTaxableIncome { get; set; }
        int Tax { get; set; }
        int TaxAfterRebate { get; set; }
        int CessAmount { get; set; }
        int TaxPayable { get; set; }
        int Relief { get; set; }
        int TotalTaxPayable { get; set; }
        int TaxPaidIncludingCurrMonth { get; set; }
        int TaxPaidThisMonth { get; set; }
        int BalanceTaxToBepaid { get; set; }
        string StrFinancialYear { get; set; }
        string StrAssessmentYear { get; set; }
    }
}
