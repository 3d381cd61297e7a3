// Working replacement of SQLiteNetExtensions (the *WithChildren calls) written for this project,
// over sqlite-net-pcl. A relationship's child type holds a [ForeignKey(typeof(Parent))] column
// with the parent's primary key, for OneToOne and OneToMany alike.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// Loads every relationship property of element from the database; with recursive, the
        /// children's relationships too where the relationship cascades reads.
        /// </summary>
        public static void GetChildren<T>(this SQLiteConnection conn, T element, bool recursive = false)
        {
            var type = element.GetType();
            var pk = conn.GetMapping(type).PK.GetValue(element);
            foreach (var property in Relationships.Of(type))
            {
                var childType = Relationships.ChildType(property);
                var childMap = conn.GetMapping(childType);
                var fk = childMap.FindColumnWithPropertyName(Relationships.ForeignKey(childType, type).Name);
                var rows = conn.Query(childMap, $"select * from \"{childMap.TableName}\" where \"{fk.Name}\" = ?", pk);
                if (recursive && Relationships.Cascades(property, CascadeOperation.CascadeRead))
                {
                    foreach (var row in rows)
                    {
                        conn.GetChildren(row, true);
                    }
                }
                if (property.GetCustomAttribute<OneToManyAttribute>() != null)
                {
                    var list = (IList)Activator.CreateInstance(property.PropertyType);
                    rows.ForEach(row => list.Add(row));
                    property.SetValue(element, list);
                }
                else
                {
                    property.SetValue(element, rows.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Throws, as sqlite-net's Get does, when no row has that primary key.
        /// </summary>
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var element = conn.Get<T>(pk);
            conn.GetChildren(element, recursive);
            return element;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var query = conn.Table<T>();
            var elements = (filter == null ? query : query.Where(filter)).ToList();
            elements.ForEach(element => conn.GetChildren(element, recursive));
            return elements;
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// Inserts element as a new row (sqlite-net gives it a new autoincrement key) and points
        /// its loaded children at it; with recursive, cascading children are inserted as new rows too.
        /// </summary>
        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            Insert(conn, element, recursive, false);
        }

        /// <summary>
        /// As InsertWithChildren, but rows whose key already exists are replaced.
        /// </summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            Insert(conn, element, recursive, true);
        }

        /// <summary>
        /// Updates element and sets the foreign keys of its loaded children to it.
        /// </summary>
        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            conn.Update(element);
            var pk = conn.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var (_, child) in Relationships.LoadedChildren(element))
            {
                Relationships.ForeignKey(child.GetType(), element.GetType()).SetValue(child, pk);
                conn.Update(child);
            }
        }

        /// <summary>
        /// Deletes element; with recursive, first the children loaded in it (and theirs) where the
        /// relationship cascades deletes. Children that were not loaded stay in the database.
        /// </summary>
        public static void Delete(this SQLiteConnection conn, object element, bool recursive)
        {
            if (recursive)
            {
                foreach (var (property, child) in Relationships.LoadedChildren(element))
                {
                    if (Relationships.Cascades(property, CascadeOperation.CascadeDelete))
                    {
                        conn.Delete(child, true);
                    }
                }
            }
            conn.Delete(element);
        }

        private static void Insert(SQLiteConnection conn, object element, bool recursive, bool replace)
        {
            if (replace)
            {
                conn.InsertOrReplace(element);
            }
            else
            {
                conn.Insert(element);
            }
            var pk = conn.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var (property, child) in Relationships.LoadedChildren(element))
            {
                Relationships.ForeignKey(child.GetType(), element.GetType()).SetValue(child, pk);
                if (recursive && Relationships.Cascades(property, CascadeOperation.CascadeInsert))
                {
                    Insert(conn, child, true, replace);
                }
                else
                {
                    conn.Update(child);
                }
            }
        }
    }

    internal static class Relationships
    {
        public static IEnumerable<PropertyInfo> Of(Type type)
        {
            return type.GetProperties().Where(p => p.GetCustomAttribute<RelationshipAttribute>() != null);
        }

        public static bool Cascades(PropertyInfo property, CascadeOperation operation)
        {
            return property.GetCustomAttribute<RelationshipAttribute>().CascadeOperations.HasFlag(operation);
        }

        public static Type ChildType(PropertyInfo property)
        {
            return property.GetCustomAttribute<OneToManyAttribute>() != null
                ? property.PropertyType.GetGenericArguments()[0]
                : property.PropertyType;
        }

        public static PropertyInfo ForeignKey(Type childType, Type parentType)
        {
            return childType.GetProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == parentType);
        }

        /// <summary>
        /// The children held in element's relationship properties, each with its property.
        /// </summary>
        public static IEnumerable<(PropertyInfo, object)> LoadedChildren(object element)
        {
            foreach (var property in Of(element.GetType()))
            {
                var value = property.GetValue(element);
                var children = value is IEnumerable list ? list.Cast<object>() : new[] { value };
                foreach (var child in children.Where(c => c != null))
                {
                    yield return (property, child);
                }
            }
        }
    }
}
