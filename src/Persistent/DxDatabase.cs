/*
 * Wraps one SQLite connection and runs each of its operations under a single lock, so calls from
 * different threads reach the connection one at a time. The constructor opens the connection
 * through DroidSqlConnection and calls CreateTable for each of the nine entity types, so their
 * tables exist before any query. The WithChildren calls and the recursive Delete come from
 * SQLiteNetExtensions and follow the relationship attributes on the entities, so a ProfileModel
 * can be loaded or saved with its contact info, lists and cover letter. Most methods hand back the
 * connection's result; SaveItem adds its own choice between insert and update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using docxresumecreator.Persistent.Entities;
using System.Linq.Expressions;
using SQLiteNetExtensions.Extensions;
using docxresumecreator.Utilities;

namespace docxresumecreator.Persistent
{
    public class DxDatabase
    {
        private readonly SQLiteConnection _sqlConnection;
        /// <summary>
        /// Locker is static, so every DxDatabase instance shares one lock even though each holds
        /// its own connection.
        /// </summary>
        private static readonly object Locker = new object();
        public DxDatabase()
        {
            _sqlConnection = new DroidSqlConnection().GetConnection();
            _sqlConnection.CreateTable<ProfileModel>();
            _sqlConnection.CreateTable<ContactInformationModel>();
            _sqlConnection.CreateTable<WorkExperienceModel>();
            _sqlConnection.CreateTable<ProjectModel>();
            _sqlConnection.CreateTable<EducationModel>();
            _sqlConnection.CreateTable<SectionModel>();
            _sqlConnection.CreateTable<EntryModel>();
            _sqlConnection.CreateTable<ReferenceModel>();
            _sqlConnection.CreateTable<CoverLetterModel>();
        }

        public void CloseDatabase()
        {
            lock (Locker)
            {
                _sqlConnection?.Close();
            }
        }

        #region Read Operations

        public IEnumerable<T> GetItems<T>() where T : class, new()
        {
            lock (Locker)
            {
                // ToList runs the query while the lock is held; returning the lazy table query
                // would run it later, outside the lock.
                return _sqlConnection.Table<T>().Select(i => i).ToList();
            }
        }

        public T Get<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            lock (Locker)
            {
                // Get throws when no row matches, while Find below returns null instead.
                return _sqlConnection.Get(predicate);
            }
        }

        public T Get<T>(Object obj) where T : class, new()
        {
            lock (Locker)
            {
                return _sqlConnection.Get<T>(obj);
            }
        }

        public T GetWithChildren<T>(object obj, bool recursive) where T : class, new()
        {
            lock (Locker)
            {
                // Loads the row keyed by obj and then fills its relationship properties; with
                // recursive set, the children's own relationships, such as a section's entries,
                // are loaded too.
                return _sqlConnection.GetWithChildren<T>(obj, recursive);
            }
        }

        public IList<T> GetAllWithChildren<T>(
            Expression<Func<T, bool>> filter,
            bool recursive)
            where T : class, new()
        {
            lock (Locker)
            {
                return _sqlConnection.GetAllWithChildren(filter, recursive);
            }
        }

        /// <summary>
        /// Fills the relationship properties of an object already in memory, in place; nothing is
        /// returned.
        /// </summary>
        public void GetChild<T>(T child, bool recursive) where T : class
        {
            lock (Locker)
            {
                _sqlConnection.GetChildren(child, recursive);
            }
        }

        public T Find<T>(Expression<Func<T, bool>> predicate)
            where T : class, new()
        {
            lock (Locker)
            {
                return _sqlConnection.Find(predicate);
            }
        }

        public T FindWithQuery<T>(string query, params object[] args)
            where T : class, new()
        {
            lock (Locker)
            {
                return _sqlConnection.FindWithQuery<T>(query, args);
            }
        }
        #endregion

        #region Write Operations

        /// <summary>
        /// Rows are told apart by Id: null or 0 means new. Example: Id 5 updates that row and
        /// returns 5, whether or not a row changed; Id null inserts, AutoIncrement assigns the key,
        /// say 12, sqlite-net writes it back into item.Id, and 12 is returned.
        /// </summary>
        public int SaveItem<T>(T item) where T : IEntity
        {
            lock (Locker)
            {
                if (item.Id.HasValue && item.Id != 0)
                {
                    _sqlConnection.Update(item);
                    return item.Id.Value;
                }
                else
                {
                    // Insert returns the count of rows added, so anything but 1 ends in the 0
                    // result.
                    if (_sqlConnection.Insert(item) == 1)
                    {
                        return item.Id.Value;
                    }
                    return 0;
                }

            }
        }

        public int Insert(Object item)
        {
            lock (Locker)
            {
                return _sqlConnection.Insert(item);
            }
        }

        public int AddItem(Object item, Type objType)
        {
            lock (Locker)
            {
                return _sqlConnection.Insert(item, objType);
            }
        }

        public void InsertWithChildren(object obj, bool recursive)
        {
            lock (Locker)
            {
                _sqlConnection.InsertWithChildren(obj, recursive);
            }
        }
        /// <summary>
        /// Inserts the object and its cascaded children, replacing any rows whose primary keys
        /// already exist.
        /// </summary>
        public void InsertOrReplaceWithChildren(object obj, bool recursive)
        {
            lock (Locker)
            {
                _sqlConnection.InsertOrReplaceWithChildren(obj, recursive);
            }
        }

        public void UpdateWithChildren(object obj)
        {
            lock (Locker)
            {
                _sqlConnection.UpdateWithChildren(obj);
            }
        }

        public int Update(object obj)
        {
            lock (Locker)
            {
                return _sqlConnection.Update(obj);
            }
        }
        public int Delete(Object objToDelete)
        {
            lock (Locker)
            {
                return _sqlConnection.Delete(objToDelete);
            }
        }

        public int Delete<T>(Object primaryKey) where T : IEntity, new()
        {
            lock (Locker)
            {
                return _sqlConnection.Delete<T>(primaryKey);
            }
        }

        /// <summary>
        /// With recursive true, children marked for cascade delete are removed along with the
        /// object.
        /// </summary>
        public void Delete(Object obj, bool recursive)
        {
            lock (Locker)
            {
                _sqlConnection.Delete(obj, recursive);
            }
        }

        public int InsertOrReplace(Object item)
        {
            lock (Locker)
            {
                return _sqlConnection.InsertOrReplace(item);
            }
        }

        public int InsertOrReplace(Object item, Type objType)
        {
            lock (Locker)
            {
                return _sqlConnection.InsertOrReplace(item, objType);
            }
        }

        public int DeleteItemById<T>(int id)
        {
            lock (Locker)
            {
                return _sqlConnection.Delete<T>(id);
            }
        }
        /// <summary>
        /// Makes the same call as Delete(Object, bool) above, so both overloads behave identically.
        /// </summary>
        public void DeleteWithChildren(object obj, bool recursive)
        {
            lock (Locker)
            {
                _sqlConnection.Delete(obj, recursive);
            }
        }
        #endregion

        /// <summary>
        /// Binds args in order to the ? placeholders in sql and maps each result row to a new T by
        /// column name.
        /// </summary>
        public List<T> Query<T>(
                    string sql, params object[] args)
                    where T : class, new()
        {
            lock (Locker)
            {
                return _sqlConnection.Query<T>(sql, args);
            }
        }

        public SQLiteCommand CreateCommand(string cmd, params object[] args)
        {
            lock (Locker)
            {
                return _sqlConnection.CreateCommand(cmd, args);
            }
        }
    }
}
