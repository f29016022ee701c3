// Stand-in for the employee web service APP.asmx: each operation is a lookup over data.json, and
// the one-time codes it made are kept in a file, so that they outlast the server's restarts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace Services
{
    public class Data
    {
        public List<Employee> Employees { get; set; }
    }

    public class Employee
    {
        public string Mobile { get; set; }
        public EmployeeBasicDetails Details { get; set; }
        public List<PayItem> Earnings { get; set; }
        public List<PayItem> Deductions { get; set; }
        public PFDetails PF { get; set; }
        public IncomeTax IncomeTax { get; set; }
        public List<Notification> Notifications { get; set; }
        public byte[] Photo { get; set; }
    }

    public class PayItem
    {
        public string Name { get; set; }
        public int Amount { get; set; }
        public string TagNumber { get; set; }
    }

    public class AppService : IAppSoap
    {
        record Code(int Otp, DateTime Made, bool Used);

        readonly Data data;
        readonly string codesFile;
        // The last code made for each employee, by ID, as kept in codesFile.
        readonly Dictionary<int, Code> codes;

        public AppService(Data data, string codesFile)
        {
            this.data = data;
            this.codesFile = codesFile;
            codes = File.Exists(codesFile) ? JsonSerializer.Deserialize<Dictionary<int, Code>>(File.ReadAllText(codesFile)) : new Dictionary<int, Code>();
        }

        void Keep(int id, Code code)
        {
            codes[id] = code;
            File.WriteAllText(codesFile, JsonSerializer.Serialize(codes));
        }

        Employee ById(int id) => data.Employees.FirstOrDefault(e => e.Details.ID == id);

        Employee ByCodeAndMobile(int code, string mobile) =>
            data.Employees.FirstOrDefault(e => int.Parse(e.Details.EmployeeCode) == code && e.Mobile == mobile);

        static DateTime Date(string text) => DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture);

        // The profile with the day counts as of today.
        static EmployeeBasicDetails[] Profile(Employee employee)
        {
            var details = employee.Details;
            details.PastKAUDAYS = (DateTime.Today - Date(details.DOJ)).Days.ToString();
            details.FuturePELDADORDays = (Date(details.DOR) - DateTime.Today).Days.ToString();
            return new[] { details };
        }

        public int GenerateOTPAPP(int EmployeeCode, string RegMobileNo, string Location, int UserID)
        {
            var employee = ByCodeAndMobile(EmployeeCode, RegMobileNo);
            if (employee == null)
                return 0;
            lock (codes)
            {
                if (codes.TryGetValue(employee.Details.ID, out var last) && DateTime.UtcNow - last.Made < TimeSpan.FromMinutes(10))
                    return 0;
                var otp = RandomNumberGenerator.GetInt32(100000, 1000000);
                Keep(employee.Details.ID, new Code(otp, DateTime.UtcNow, false));
                return otp;
            }
        }

        public EmployeeBasicDetails[] ValidateOTPAPP(int EmployeeCode, string RegMobileNo, int OTP, int UserID)
        {
            var employee = ByCodeAndMobile(EmployeeCode, RegMobileNo);
            if (employee == null)
                return new EmployeeBasicDetails[0];
            lock (codes)
            {
                if (!codes.TryGetValue(employee.Details.ID, out var code) || code.Used || code.Otp != OTP)
                    return new EmployeeBasicDetails[0];
                Keep(employee.Details.ID, code with { Used = true });
            }
            return Profile(employee);
        }

        public EmployeeBasicDetails[] GetEmployeeDetailsForAPP(int EmployeeID)
        {
            var employee = ById(EmployeeID);
            return employee == null ? new EmployeeBasicDetails[0] : Profile(employee);
        }

        public EmployeeImageApp EmployeePhoto(string sessionid, int employeeid)
        {
            var employee = ById(employeeid);
            return employee == null ? null : new EmployeeImageApp { Photo = employee.Photo };
        }

        // A ledger is made for each month from the month of joining up to this month. Its LedgerID
        // names the employee and the month; FinancialYearID is the year the April-March year starts.
        static bool Paid(Employee employee, int year, int month)
        {
            var joined = Date(employee.Details.DOJ);
            int when = year * 100 + month;
            return when >= joined.Year * 100 + joined.Month && when <= DateTime.Today.Year * 100 + DateTime.Today.Month;
        }

        static int FinancialYear(int year, int month) => month >= 4 ? year : year - 1;

        public EmployeeSalaryMaster[] GetAppEmployeeSalaryLedgerMasterDetails(int EmployeeID, int DisbYear, int DisbMonth)
        {
            var employee = ById(EmployeeID);
            if (employee == null || DisbMonth < 1 || DisbMonth > 12 || !Paid(employee, DisbYear, DisbMonth))
                return new EmployeeSalaryMaster[0];
            int gross = employee.Earnings.Sum(e => e.Amount);
            int deduction = employee.Deductions.Sum(d => d.Amount);
            bool thisMonth = DisbYear == DateTime.Today.Year && DisbMonth == DateTime.Today.Month;
            return new[]
            {
                new EmployeeSalaryMaster
                {
                    Gross = gross,
                    Deduction = deduction,
                    Net = gross - deduction,
                    Status = thisMonth ? "Under process" : "Credited to bank",
                    LedgerID = EmployeeID * 10000 + DisbYear % 100 * 100 + DisbMonth,
                    FinancialYearID = FinancialYear(DisbYear, DisbMonth)
                }
            };
        }

        public EmployeeSalaryDetails[] GetAppEmployeeSalaryLedgerDetails(int FinancialYearID, int LedgerID)
        {
            var employee = ById(LedgerID / 10000);
            int year = 2000 + LedgerID / 100 % 100, month = LedgerID % 100;
            if (employee == null || month < 1 || month > 12 || !Paid(employee, year, month) || FinancialYear(year, month) != FinancialYearID)
                return new EmployeeSalaryDetails[0];
            return employee.Earnings.Select(e => Item(e, "Blue", 1))
                .Concat(employee.Deductions.Select(d => Item(d, "Red", 2))).ToArray();
        }

        static EmployeeSalaryDetails Item(PayItem item, string category, int categoryID) => new EmployeeSalaryDetails
        {
            Name = item.Name,
            Amount = item.Amount,
            TagNumber = item.TagNumber,
            Category = category,
            CategoryID = categoryID
        };

        public PFDetails[] GetPFCreditCardForApp(int EmployeeID) =>
            ById(EmployeeID)?.PF is PFDetails pf ? new[] { pf } : new PFDetails[0];

        public IncomeTax[] GtEmployeeITAnticipDetailsForApp(int EmployeeID) =>
            ById(EmployeeID)?.IncomeTax is IncomeTax tax ? new[] { tax } : new IncomeTax[0];

        public Notification[] GetAppNotificationForEmployee(int EmployeeID) =>
            ById(EmployeeID)?.Notifications?.ToArray() ?? new Notification[0];
    }
}
