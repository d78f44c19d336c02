/*
 * Class attributes that attach query operations and a format provider type to a class.
 */
using System;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// AllowMultiple lets one class declare several operations, and Inherited = false keeps
    /// subclasses from picking them up. QueryProcessor.AddOperation uses Order to position each
    /// attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class QueryOperationAttribute : Attribute
    {
        public QueryOperationAttribute(Type type, OperationType opType, int order)
        {
            Type = type;
            Order = order;
            OperationType = opType;
        }

        public OperationType OperationType { get; private set; }
        public int Order { get; private set; }
        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class FormatProviderAttribute : Attribute
    {
        public FormatProviderAttribute(Type formatProviderType)
        {
            Type = formatProviderType;
        }

        public Type Type { get; private set; }
    }
}
