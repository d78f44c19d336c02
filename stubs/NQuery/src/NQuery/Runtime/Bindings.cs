// Stand-in for NQuery.Runtime (product fork): the members a UAL expression binds to.
using System;
using System.Collections.Generic;
using NQuery.Abacus;

namespace NQuery.Runtime
{
    public abstract class MemberBinding : Binding
    {
        protected MemberBinding(string name, string uniqueName, Type returnType)
            : base(name)
        {
            UniqueName = uniqueName;
            ReturnType = returnType;
        }

        public string UniqueName { get; private set; }

        public Type ReturnType { get; internal set; }
    }

    public class MeasureBinding : MemberBinding
    {
        public MeasureBinding(string name, AbacusMetadata metadata)
            : base(name, name, typeof(double))
        {
        }
    }

    public class DimensionBinding : MemberBinding
    {
        protected DimensionBinding(string name, string id, Type dataType)
            : base(name, id, dataType)
        {
        }

        /// <summary>
        /// A dimension whose members have the given type (text when none is given).
        /// </summary>
        public static DimensionBinding FromType(Type dataType, string name, string id)
        {
            // The kind follows the member type: date/time, numeric or text.
            Type t = dataType == null ? typeof(string) : (Nullable.GetUnderlyingType(dataType) ?? dataType);
            if (t == typeof(string))
                return new TextDimensionBinding(name, id);
            if (t == typeof(DateTime))
                return new TimeDimensionBinding(name, id);
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return new NumericDimensionBinding(name, id, dataType);
            }
            return new DimensionBinding(name, id, dataType);
        }
    }

    public class PlaceholderBinding : MemberBinding
    {
        public PlaceholderBinding(string name, Type dataType, AbacusMetadata metadata)
            : base(name, name, dataType ?? typeof(object))
        {
            AbacusMDD = metadata;
        }

        /// <summary>The metadata the placeholder was bound with.</summary>
        public AbacusMetadata AbacusMDD { get; private set; }
    }

    /// <summary>
    /// A calculation on one member (e.g. SUM([Sales])), optionally scoped by placeholders; in the
    /// rewritten expression it is the parameter @UniqueName.
    /// </summary>
    public abstract class CalculatedBinding : MemberBinding
    {
        protected CalculatedBinding(string uniqueName, MemberBinding member, Type returnType)
            : base(uniqueName, uniqueName, returnType)
        {
            Member = member;
            Scope = new List<PlaceholderBinding>();
        }

        public MemberBinding Member { get; private set; }

        public List<PlaceholderBinding> Scope { get; private set; }
    }

    public abstract class CalculatedAggregationBinding : CalculatedBinding
    {
        protected CalculatedAggregationBinding(string uniqueName, MemberBinding member, Type returnType)
            : base(uniqueName, member, returnType)
        {
        }
    }

    public class SumCalculatedBinding : CalculatedAggregationBinding
    {
        public SumCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, typeof(double)) { }
    }

    public class AvgCalculatedBinding : CalculatedAggregationBinding
    {
        public AvgCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, typeof(double)) { }
    }

    public class MinCalculatedBinding : CalculatedAggregationBinding
    {
        public MinCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, member.ReturnType) { }
    }

    public class MaxCalculatedBinding : CalculatedAggregationBinding
    {
        public MaxCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, member.ReturnType) { }
    }

    public class CountCalculatedBinding : CalculatedAggregationBinding
    {
        public CountCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, typeof(int)) { }
    }

    public class DistinctCountCalculatedBinding : CalculatedAggregationBinding
    {
        public DistinctCountCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, typeof(int)) { }
    }

    /// <summary>
    /// A member's value taken in the scope of the given placeholders (APPLYSCOPE(member, @p, ...)).
    /// </summary>
    public class ApplyScopeCalculatedBinding : CalculatedBinding
    {
        public ApplyScopeCalculatedBinding(string uniqueName, MemberBinding member) : base(uniqueName, member, member.ReturnType) { }
    }
}
