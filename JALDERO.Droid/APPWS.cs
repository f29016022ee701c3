// The web-service proxy of APP.asmx (what a web reference would generate): each method is a
// SOAP 1.1 call to Url through the WCF client, and each result a class that implements the
// shared interface the pages read.
using System.ServiceModel;
using JALDERO.Models;

namespace JALDERO.Droid.APPWS
{
    /// <summary>
    /// XmlSerializerFormat makes the messages use XmlSerializer, so request and response element
    /// names come from the parameter and property names in this file, and the namespace has to
    /// match the service's. Renaming a parameter or property here changes the XML the server sees.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/"), XmlSerializerFormat]
    public interface AppSoap
    {
        /// <summary>
        /// Each Action is sent as the SOAPAction header and has to equal the service's operation
        /// exactly, spelling and case included, or the server cannot route the call.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/GenerateOTPAPP")]
        int GenerateOTPAPP(int EmployeeCode, string RegMobileNo, string Location, int UserID);
        [OperationContract(Action = "http://tempuri.org/ValidateOTPAPP")]
        EmployeeBasicDetails[] ValidateOTPAPP(int EmployeeCode, string RegMobileNo, int OTP, int UserID);
        [OperationContract(Action = "http://tempuri.org/GetAppEmployeeSalaryLedgerMasterDetails")]
        EmployeeSalaryMaster[] GetAppEmployeeSalaryLedgerMasterDetails(int EmployeeID, int DisbYear, int DisbMonth);
        [OperationContract(Action = "http://tempuri.org/GetAppEmployeeSalaryLedgerDetails")]
        EmployeeSalaryDetails[] GetAppEmployeeSalaryLedgerDetails(int FinancialYearID, int LedgerID);
        [OperationContract(Action = "http://tempuri.org/GetPFCreditCardForApp")]
        PFDetails[] GetPFCreditCardForApp(int EmployeeID);
        [OperationContract(Action = "http://tempuri.org/GtEmployeeITAnticipDetailsForApp")]
        IncomeTax[] GtEmployeeITAnticipDetailsForApp(int EmployeeID);
        [OperationContract(Action = "http://tempuri.org/GetEmployeeDetailsForAPP")]
        EmployeeBasicDetails[] GetEmployeeDetailsForAPP(int EmployeeID);
        [OperationContract(Action = "http://tempuri.org/EmployeePhoto")]
        EmployeeImageApp EmployeePhoto(string sessionid, int employeeid);
        [OperationContract(Action = "http://tempuri.org/GetAppNotificationForEmployee")]
        Notification[] GetAppNotificationForEmployee(int EmployeeID);
    }

    /// <summary>
    /// The app calls this wrapper. Each method forwards to one shared channel and blocks the
    /// calling thread until the reply is read, so these calls belong off the UI thread.
    /// </summary>
    public class App
    {
        /// <summary>
        /// Created on the first call and reused for every later call, so a Url set after that first
        /// call is not used by this instance.
        /// </summary>
        AppSoap channel;

        public string Url { get; set; }

        /// <summary>
        /// Opens the channel lazily from the current Url, so Url must be set before any method is
        /// called. A null or relative Url makes the Uri constructor in SoapChannel.Open throw on
        /// that first call.
        /// </summary>
        AppSoap Channel => channel ?? (channel = SoapChannel.Open<AppSoap>(Url));

        public int GenerateOTPAPP(int EmployeeCode, string RegMobileNo, string Location, int UserID) => Channel.GenerateOTPAPP(EmployeeCode, RegMobileNo, Location, UserID);
        public EmployeeBasicDetails[] ValidateOTPAPP(int EmployeeCode, string RegMobileNo, int OTP, int UserID) => Channel.ValidateOTPAPP(EmployeeCode, RegMobileNo, OTP, UserID);
        public EmployeeSalaryMaster[] GetAppEmployeeSalaryLedgerMasterDetails(int EmployeeID, int DisbYear, int DisbMonth) => Channel.GetAppEmployeeSalaryLedgerMasterDetails(EmployeeID, DisbYear, DisbMonth);
        public EmployeeSalaryDetails[] GetAppEmployeeSalaryLedgerDetails(int FinancialYearID, int LedgerID) => Channel.GetAppEmployeeSalaryLedgerDetails(FinancialYearID, LedgerID);
        public PFDetails[] GetPFCreditCardForApp(int EmployeeID) => Channel.GetPFCreditCardForApp(EmployeeID);
        public IncomeTax[] GtEmployeeITAnticipDetailsForApp(int EmployeeID) => Channel.GtEmployeeITAnticipDetailsForApp(EmployeeID);
        public EmployeeBasicDetails[] GetEmployeeDetailsForAPP(int EmployeeID) => Channel.GetEmployeeDetailsForAPP(EmployeeID);
        public EmployeeImageApp EmployeePhoto(string sessionid, int employeeid) => Channel.EmployeePhoto(sessionid, employeeid);
        public Notification[] GetAppNotificationForEmployee(int EmployeeID) => Channel.GetAppNotificationForEmployee(EmployeeID);
    }

    /// <summary>
    /// XmlSerializer fills these public settable properties from response elements of the same
    /// name. An element the response leaves out keeps its default, which is null for strings and 0
    /// for ints.
    /// </summary>
    public class EmployeeBasicDetails : IEmployeeBasicDetails
    {
        /// <summary>
        /// This is text here, although GenerateOTPAPP and ValidateOTPAPP take the employee code as
        /// an int.
        /// </summary>
        public string EmployeeCode { get; set; }
        public int ID { get; set; }
        public string EmployeeName { get; set; }
        public string Station { get; set; }
        public string WorkingStationShort { get; set; }
        public string Department { get; set; }
        public string Designation { get; set; }
        public string WorkingDesignation { get; set; }
        public string Discipline { get; set; }
        public string PAddress { get; set; }
        public string PDistrict { get; set; }
        public string PPostOffice { get; set; }
        public string PPincode { get; set; }
        public string MailID { get; set; }
        public string Phone { get; set; }
        public string PayScale { get; set; }
        public string BloodGroup { get; set; }
        /// <summary>
        /// The dates stay as the strings the service sends; nothing here parses them.
        /// </summary>
        public string DOR { get; set; }
        public string DOB { get; set; }
        public string DOJ { get; set; }
        public string PastKAUDAYS { get; set; }
        public string FuturePELDADORDays { get; set; }
        public int CurrentBasicPay { get; set; }
    }

    public class Notification : INotification
    {
        public string Matter { get; set; }
        public int NotificationID { get; set; }
    }

    /// <summary>
    /// The amounts are ints, so they hold whole values only, and a response value with a decimal
    /// part would fail to deserialize into them.
    /// </summary>
    public class PFDetails : IPFDetails
    {
        public int GPF { get; set; }
        public int FBS { get; set; }
        public int WFS { get; set; }
        public int Intrest { get; set; }
        public int WPFUty { get; set; }
        public int UtyIntrest { get; set; }
        public int GPFSubTotal { get; set; }
        public int LoanTotal { get; set; }
        public int RefundTotal { get; set; }
        public int WithdrawalTotal { get; set; }
        public int FBSTotal { get; set; }
        public int WFSTotal { get; set; }
        public int WPFUtyTotal { get; set; }
        public string EmpCode { get; set; }
        public string EmpName { get; set; }
        public string Designation { get; set; }
        public string FinYear { get; set; }
        public string GenOn { get; set; }
        public int GPFTotal { get; set; }
        public int GPFClosingBalance { get; set; }
        public int FBSClosingBalance { get; set; }
        public int WFSClosingBalance { get; set; }
        public int WPFUtyClosingBalance { get; set; }
        public string GpfHead { get; set; }
        public string FbsHead { get; set; }
        public string WfsHead { get; set; }
    }

    /// <summary>
    /// LedgerID and FinancialYearID match by name the two arguments that
    /// GetAppEmployeeSalaryLedgerDetails takes.
    /// </summary>
    public class EmployeeSalaryMaster : IEmployeeSalaryMaster
    {
        public int Gross { get; set; }
        public int Deduction { get; set; }
        public int Net { get; set; }
        public string Status { get; set; }
        public int LedgerID { get; set; }
        public int FinancialYearID { get; set; }
    }

    public class EmployeeSalaryDetails : IEmployeeSalaryDetails
    {
        public string Name { get; set; }
        public int Amount { get; set; }
        public string TagNumber { get; set; }
        public string Category { get; set; }
        public int CategoryID { get; set; }
    }

    public class EmployeeImageApp : IEmployeeImageApp
    {
        /// <summary>
        /// The photo travels as base64 text in the XML, and XmlSerializer decodes it into these
        /// bytes.
        /// </summary>
        public byte[] Photo { get; set; }
    }

    /// <summary>
    /// As in PFDetails, every amount is a whole-number int, while the two year fields are text.
    /// </summary>
    public class IncomeTax : IIncomeTax
    {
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
        public string StrFinancialYear { get; set; }
        public string StrAssessmentYear { get; set; }
    }
}
