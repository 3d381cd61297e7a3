/*
 * Abstracts how a SQLite connection is obtained, so callers ask for one through GetConnection
 * instead of building it themselves.
 */
using SQLite;

namespace docxresumecreator.Persistent
{
    public interface ISqlite
    {
        SQLiteConnection GetConnection();
    }
}
