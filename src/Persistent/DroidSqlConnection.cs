/*
 * Opens a new SQLite connection on every call to the fixed file dxdb.db3 in the directory
 * Utils.StorageDir returns.
 */
using System.IO;
using SQLite;
using docxresumecreator.Utilities;

namespace docxresumecreator.Persistent
{
    public class DroidSqlConnection : ISqlite
    {
        private const string dbname = "dxdb.db3";
        public SQLiteConnection GetConnection()
        {
            var fileName = Path.Combine(Utils.StorageDir(), dbname);
            return new SQLiteConnection(fileName, true);
        }
    }
}
