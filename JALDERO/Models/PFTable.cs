/*
 * SQLite table holding one IPFDetails record per row. It has the same properties plus a generated
 * key, so provident fund results can be copied across by name.
 */
using SQLite;

namespace JALDERO.Models
{
    public class PFTable
    {
        /// <summary>
        /// Key that SQLite generates on insert. IPFDetails has no such property, so this key exists
        /// only in the local store.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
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
        /// <summary>
        /// FinYear and GenOn are strings, so any date or year arithmetic must parse them first.
        /// </summary>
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
}
