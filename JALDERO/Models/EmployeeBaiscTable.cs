/*
 * SQLite table holding one employee profile per row. It has the same properties as
 * IEmployeeBasicDetails plus a local key, so fetched details can be copied across by name.
 */
using SQLite;

namespace JALDERO.Models
{
    public class EmployeeBaiscTable
    {
        /// <summary>
        /// Local row key that SQLite generates on insert. It is separate from ID, which is copied
        /// across with the other profile fields.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int idkey { get; set; }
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
        /// DOR, DOB and DOJ are plain strings, so SQLite stores and compares them as text, not as
        /// dates.
        /// </summary>
        public string DOR { get; set; }
        public string DOB { get; set; }
        public string DOJ { get; set; }
        public string PastKAUDAYS { get; set; }

        public string FuturePELDADORDays { get; set; }
        public int CurrentBasicPay { get; set; }

    }
}
