// Working replacement of SQLiteNetExtensions (relationship attributes) written for this project,
// over sqlite-net-pcl: Extensions.cs beside it walks the relationships. Also a stand-in of
// SQLite.Net-PCL's DefaultAttribute.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// Marks the column that holds the primary key of a row of ForeignType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; private set; }
    }

    /// <summary>
    /// A relationship property; deriving from IgnoreAttribute keeps sqlite-net from making a column of it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// One child row whose [ForeignKey] column points at this entity.
    /// </summary>
    public class OneToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A List of child rows whose [ForeignKey] column points at this entity.
    /// </summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }
}

namespace SQLite.Net.Attributes
{
    /// <summary>
    /// Stand-in of SQLite.Net-PCL's column default attribute; sqlite-net-pcl reads no such attribute,
    /// so the property's own initial value is what a new row stores.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultAttribute : Attribute
    {
        public DefaultAttribute(bool usePropertyValue, object value)
        {
            UsePropertyValue = usePropertyValue;
            Value = value;
        }

        public bool UsePropertyValue { get; private set; }
        public object Value { get; private set; }
    }
}
