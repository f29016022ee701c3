/*
 * SQLite table recording an SMS send for an employee to a mobile number.
 */
using System;
using SQLite;

namespace JALDERO.Models
{
    public class SMSSendStatus
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int EmployeeCode { get; set; }
        /// <summary>
        /// The date parts are kept as separate integer columns beside the full Sent_On timestamp.
        /// </summary>
        public int iYear { get; set; }
        public int iMonth { get; set; }
        public int iDay { get; set; }
        public string RegMobileNo { get; set; }
        public DateTime Sent_On { get; set; }
    }
}
