// Stand-in for NQuery (SQL parser/evaluator library): the symbols of a query that editors
// describe (tables, table references, columns, properties, functions, constants), and the
// NQuery.Compilation / NQuery.Symbols namespaces callers import.
using System;

namespace NQuery.Runtime
{
    /// <summary>A named symbol of a query.</summary>
    public abstract class Binding
    {
        protected Binding(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The name as written in a query (qualified where the symbol has an owner).</summary>
        public virtual string GetFullName()
        {
            return Name;
        }
    }

    public class TableBinding : Binding
    {
        public TableBinding(string name) : base(name) { }
    }

    /// <summary>A table as a query refers to it (its alias).</summary>
    public class TableRefBinding : Binding
    {
        public TableRefBinding(string name, TableBinding tableBinding) : base(name)
        {
            TableBinding = tableBinding;
        }

        public TableBinding TableBinding { get; private set; }
    }

    public class ColumnBinding : Binding
    {
        public ColumnBinding(string name, Type dataType) : base(name)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }
    }

    public class ColumnRefBinding : Binding
    {
        public ColumnRefBinding(TableRefBinding tableRefBinding, ColumnBinding columnBinding) : base(columnBinding.Name)
        {
            TableRefBinding = tableRefBinding;
            ColumnBinding = columnBinding;
        }

        public TableRefBinding TableRefBinding { get; private set; }
        public ColumnBinding ColumnBinding { get; private set; }

        public override string GetFullName()
        {
            return TableRefBinding.Name + "." + Name;
        }
    }

    public class PropertyBinding : Binding
    {
        public PropertyBinding(string name, Type dataType) : base(name)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }
    }

    public class AggregateBinding : Binding
    {
        public AggregateBinding(string name) : base(name) { }
    }

    /// <summary>A callable symbol (function or method); overloads share a name.</summary>
    public abstract class InvocableBinding : Binding
    {
        protected InvocableBinding(string name) : base(name) { }
    }

    public class FunctionBinding : InvocableBinding
    {
        public FunctionBinding(string name) : base(name) { }
    }

    public class MethodBinding : InvocableBinding
    {
        public MethodBinding(string name) : base(name) { }
    }

    public class ConstantBinding : Binding
    {
        public ConstantBinding(string name, object value) : base(name)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public Type DataType
        {
            get { return Value == null ? typeof(DBNull) : Value.GetType(); }
        }
    }

    /// <summary>A parent/child link between two tables.</summary>
    public class TableRelation
    {
    }

}

namespace NQuery
{
    public static class FormattingHelpers
    {
        /// <summary>The SQL name of a .NET type for messages (INT, VARCHAR, ...); other types by their name.</summary>
        public static string FormatType(Type type)
        {
            if (type == null) return "NULL";
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return "BOOLEAN";
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32: return "INT";
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64: return "BIGINT";
                case TypeCode.Single:
                case TypeCode.Double: return "FLOAT";
                case TypeCode.Decimal: return "DECIMAL";
                case TypeCode.DateTime: return "DATETIME";
                case TypeCode.Char:
                case TypeCode.String: return "VARCHAR";
                default: return type.Name.ToUpperInvariant();
            }
        }
    }
}

namespace NQuery.Compilation
{
    public static class CompilationNamespace { }
}

namespace NQuery.Symbols
{
    public static class SymbolsNamespace { }
}
