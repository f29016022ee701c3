/*
 * SQLite table storing an employee's photo bytes, keyed by EmployeeID.
 */
using SQLite;


namespace JALDERO.Models
{
    public class Photo
    {
        [PrimaryKey, AutoIncrement]
        public int EmployeeID { get; set; }
        public byte[] Photom { get; set; }
    }
}
