/*
 * Offers the database operations as static methods that all forward to one shared DxDatabase held
 * in Me. The static constructor creates that instance the first time the class is used, and
 * DxDatabase's constructor opens the connection and creates the tables, so the first static call
 * carries that cost and any failure there surfaces as a type initialization error. Each method
 * passes its arguments through unchanged and returns DxDatabase's result; locking happens inside
 * DxDatabase.
 */
using System.Collections.Generic;
using docxresumecreator.Persistent.Entities;
using System;
using SQLite;
using System.Linq.Expressions;

namespace docxresumecreator.Persistent
{
    public class DatabaseRepository
    {
        /// <summary>
        /// The public constructor still builds a separate DxDatabase with its own connection; the
        /// static methods ignore it and use only Me.
        /// </summary>
        private readonly DxDatabase _database;
        protected static readonly DatabaseRepository Me;
        static DatabaseRepository()
        {
            Me = new DatabaseRepository();
        }
        public DatabaseRepository()
        {
            _database = new DxDatabase();
        }

        public static IList<T> GetAllWithChildren<T>(
            Expression<Func<T, bool>> filter,
            bool recursive = false)
            where T : class, new()
        {
            return Me._database.GetAllWithChildren(filter, recursive);
        }

        public static void InsertWithChildren(object obj, bool recursive)
        {
            Me._database.InsertWithChildren(obj, recursive);
        }

        public static IEnumerable<T> GetItems<T>() where T : class, new()
        {
            return Me._database.GetItems<T>();
        }

        public static List<T> Query<T>(
                string sql, params object[] args)
                where T : class, new()
        {
            return Me._database.Query<T>(sql, args);
        }
        public static T Get<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            return Me._database.Get(predicate);
        }
        public static T Find<T>(Expression<Func<T, bool>> predicate)
            where T : class, new()
        {
            return Me._database.Find(predicate);
        }
        public static T GetWithChildren<T>(object obj, bool recursive) where T : class, new()
        {
            return Me._database.GetWithChildren<T>(obj, recursive);
        }

        /// <summary>
        /// Inserts when item.Id is null or 0 and updates otherwise, returning the row's Id, or 0 if
        /// the insert added no row.
        /// </summary>
        public static int SaveItem<T>(T item) where T : IEntity
        {
            return Me._database.SaveItem(item);
        }

        public static int Update(object obj)
        {
            return Me._database.Update(obj);
        }
        public static void UpdateWithChildren(object obj)
        {
            Me._database.UpdateWithChildren(obj);
        }

        public static int Insert<T>(T item) where T : class
        {
            return Me._database.Insert(item);
        }

        public static int InsertOrReplace<T>(T item) where T : IEntity, new()
        {
            return Me._database.InsertOrReplace(item);
        }

        public static void InsertOrReplaceWithChildren<T>(T item, bool recursive)
        {
            Me._database.InsertOrReplaceWithChildren(item, recursive);
        }
        /// <summary>
        /// Deletes the T row whose primary key equals id and returns how many rows were removed.
        /// </summary>
        public static int DeleteItem<T>(int id)
        {
            return Me._database.DeleteItemById<T>(id);
        }

        public static int Delete(Object objToDelete)
        {
            return Me._database.Delete(objToDelete);
        }

        public static int Delete<T>(Object primaryKey) where T : IEntity, new()
        {
            return Me._database.Delete<T>(primaryKey);
        }

        public static void Delete(Object obj, bool recursive)
        {
            Me._database.Delete(obj, recursive);
        }
        /// <summary>
        /// Reaches the same Delete(obj, recursive) call in DxDatabase as the Delete overload above,
        /// so the two act alike.
        /// </summary>
        public static void DeleteWithChildren(object obj, bool recursive)
        {
            Me._database.DeleteWithChildren(obj, recursive);
        }

        /// <summary>
        /// Only building the command happens under DxDatabase's lock; running it is left to the
        /// caller.
        /// </summary>
        public static SQLiteCommand CreateCommand(string cmd, params object[] args)
        {
            return Me._database.CreateCommand(cmd, args);
        }
    }
}
