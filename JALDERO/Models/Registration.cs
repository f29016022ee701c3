/*
 * SQLite table holding an employee profile. It has the IEmployeeBasicDetails properties except ID,
 * plus EmployeeID and a generated key.
 */
using SQLite;
namespace JALDERO.Models
{
    public class Registration
    {
        /// <summary>
        /// Key that SQLite generates on insert, independent of EmployeeCode and EmployeeID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string EmployeeCode { get; set; }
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
        /// DOR, DOB and DOJ are strings, so SQLite sorts and compares them as text, not as dates.
        /// </summary>
        public string DOR { get; set; }
        public string DOB { get; set; }
        public string DOJ { get; set; }
        public string PastKAUDAYS { get; set; }

        public string FuturePELDADORDays { get; set; }
        /// <summary>
        /// Integer employee identifier, held where EmployeeBaiscTable has ID. Code copying between
        /// the two classes must map this field by hand.
        /// </summary>
        public int EmployeeID { get; set; }

        public int CurrentBasicPay { get; set; }



    }
}
