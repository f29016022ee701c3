using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(JALDERO.Droid.DataBaseConnection))]

namespace JALDERO.Droid
{
    /// <summary>
    /// The app's SQLite file, JALDERO.db3 in the app's personal folder (created when missing:
    /// on Android it always exists).
    /// </summary>
    public class DataBaseConnection : IDataBaseConnection
    {
        public SQLiteConnection DbConnection()
        {
            return new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "JALDERO.db3"));
        }
    }
}
