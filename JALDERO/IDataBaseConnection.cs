/*
 * Gives callers an sqlite-net SQLiteConnection without their having to build one.
 */
using SQLite;

namespace JALDERO
{
    public interface IDataBaseConnection
    {
        SQLiteConnection DbConnection();
    }
}
