/*
 * Implements IAppSoapService for Android, registered through the Xamarin.Forms Dependency
 * attribute, by forwarding each call to one shared SOAP proxy. Each blocking proxy call runs
 * inside Task.Run, so the awaiting caller is not held while the request is in flight. Collection
 * results are copied into List<T> of the shared model interfaces, which the proxy's element types
 * must implement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALDERO.Droid.APPWS;
using JALDERO.Models;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

[assembly: Dependency(typeof(JALDERO.Droid.AppSoapService))]



namespace JALDERO.Droid
{
    using App = APPWS.App;

    public sealed class AppSoapService : IAppSoapService
    {
        /// <summary>
        /// Shared by every method, so all requests go through the URL chosen in the constructor.
        /// </summary>
        App appService;
        /// <summary>
        /// The JALDERO_APPWS_URL environment variable overrides the service address; when it is
        /// unset, the fixed address is used.
        /// </summary>
        public AppSoapService() => appService =
            new App { Url = Environment.GetEnvironmentVariable("JALDERO_APPWS_URL") ?? "https://finance.example/Services/APP.asmx" };

        public async Task<int> GenerateOTPAPP(int EmployeeCode, string RegMobileNo, string Location, int UserID)
        {
            // Returns whatever integer the service produces; no checking happens here.
            return await Task.Run(() => appService.GenerateOTPAPP(EmployeeCode, RegMobileNo, Location, UserID));
        }

        public async Task<List<IEmployeeBasicDetails>> ValidateOTPAPP(int EmployeeCode, string RegMobileNo, int OTP, int UserID)
        {
            // The List constructor copies the proxy's result element by element; a null result
            // would throw ArgumentNullException inside the task.
            return await Task.Run(() => new List<IEmployeeBasicDetails>(appService.ValidateOTPAPP(EmployeeCode, RegMobileNo, OTP, UserID)));
        }

        public async Task<List<IEmployeeSalaryMaster>> GetEmployeeSalaryMasters(int EmployeeID, int DisbYear, int DisbMonth)
        {
            return await Task.Run(() => new List<IEmployeeSalaryMaster>(appService.GetAppEmployeeSalaryLedgerMasterDetails(EmployeeID, DisbYear, DisbMonth)));
        }

        public async Task<List<IEmployeeSalaryDetails>> GetEmployeeSalaryDetails(int FinancialYearID, int LedgerID)
        {
            return await Task.Run(() => new List<IEmployeeSalaryDetails>(appService.GetAppEmployeeSalaryLedgerDetails(FinancialYearID, LedgerID)));
        }

        public async Task<List<IPFDetails>> GetPFCreditCardForApp(int EmployeeID)
        {
            return await Task.Run(() => new List<IPFDetails>(appService.GetPFCreditCardForApp(EmployeeID)));
        }

        public async Task<List<IIncomeTax>> GtEmployeeITAnticipDetailsForApp(int EmployeeID)
        {
            return await Task.Run(() => new List<IIncomeTax>(appService.GtEmployeeITAnticipDetailsForApp(EmployeeID)));
        }

        public async Task<List<IEmployeeBasicDetails>> GetEmployeeDetailsForAPP(int EmployeeID)
        {
            return await Task.Run(() => new List<IEmployeeBasicDetails>(appService.GetEmployeeDetailsForAPP(EmployeeID)));
        }

        public async Task<IEmployeeImageApp> EmployeePhoto(string SessionId, int EmployeeID)
        {
            // Passes the proxy's object straight through as IEmployeeImageApp, with no copy.
            return await Task.Run(() => appService.EmployeePhoto(SessionId, EmployeeID));
        }

        public async Task<List<INotification>> GetAppNotificationForEmployee(int EmployeeID)
        {
            return await Task.Run(() => new List<INotification>(appService.GetAppNotificationForEmployee(EmployeeID)));
        }
    }
}
