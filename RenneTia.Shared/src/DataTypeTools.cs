/*
 * Translates between SqlDbType and CLR types and decides whether a source column type can feed a
 * stored one. ToClrType and ToSqlDbType map in opposite directions, each falling back to text, so
 * a round trip can land on a related but different SqlDbType. Normalize folds related SqlDbTypes
 * into one group value so such pairs compare equal. IsEqualOrCastable judges CLR types by their
 * position in a fixed numeric order, and IsSupported screens out exactly the three kinds that
 * ToClrType turns into object.
 */
using System;
using System.Data;

namespace RenneTia.Shared
{
    /// <summary>
    /// Maps column types between SqlDbType and CLR types, and groups them, for comparing table
    /// schemas of a source with the stored copy.
    /// </summary>
    public static class DataTypeTools
    {
        /// <summary>
        /// Order used by IsEqualOrCastable: a type may go into any type at the same or a later
        /// index, so short (2) into decimal (10) passes and double (9) into int (4) does not. Only
        /// these eleven types take part; bool, DateTime and others are absent.
        /// </summary>
        static readonly Type[] NumericRank =
        {
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
            typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal)
        };

        /// <summary>
        /// Table-valued, user-defined and variant columns cannot be stored.
        /// </summary>
        public static bool IsSupported(SqlDbType type)
        {
            return type != SqlDbType.Structured && type != SqlDbType.Udt && type != SqlDbType.Variant;
        }

        public static Type ToClrType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return typeof(long);
                case SqlDbType.Int: return typeof(int);
                case SqlDbType.SmallInt: return typeof(short);
                case SqlDbType.TinyInt: return typeof(byte);
                case SqlDbType.Bit: return typeof(bool);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return typeof(decimal);
                case SqlDbType.Float: return typeof(double);
                case SqlDbType.Real: return typeof(float);
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime: return typeof(DateTime);
                case SqlDbType.DateTimeOffset: return typeof(DateTimeOffset);
                case SqlDbType.Time: return typeof(TimeSpan);
                case SqlDbType.UniqueIdentifier: return typeof(Guid);
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return typeof(byte[]);
                case SqlDbType.Variant:
                case SqlDbType.Udt:
                case SqlDbType.Structured: return typeof(object);
                // Every value not listed, including Char, VarChar, NVarChar, Text, NText and Xml,
                // becomes string.
                default: return typeof(string);
            }
        }

        public static SqlDbType ToSqlDbType(Type clrType)
        {
            // SQL Server integers are signed apart from TinyInt, so unsigned CLR types and sbyte
            // go to a signed SQL type: uint and ulong to BigInt, ushort to Int, sbyte to SmallInt.
            if (clrType == typeof(long) || clrType == typeof(ulong) || clrType == typeof(uint)) return SqlDbType.BigInt;
            if (clrType == typeof(int) || clrType == typeof(ushort)) return SqlDbType.Int;
            if (clrType == typeof(short) || clrType == typeof(sbyte)) return SqlDbType.SmallInt;
            if (clrType == typeof(byte)) return SqlDbType.TinyInt;
            if (clrType == typeof(bool)) return SqlDbType.Bit;
            if (clrType == typeof(decimal)) return SqlDbType.Decimal;
            if (clrType == typeof(double)) return SqlDbType.Float;
            if (clrType == typeof(float)) return SqlDbType.Real;
            // DateTime always comes back as DateTime, so Date, DateTime2 and SmallDateTime do not
            // survive a trip through ToClrType and back; Normalize treats them as one group.
            if (clrType == typeof(DateTime)) return SqlDbType.DateTime;
            if (clrType == typeof(DateTimeOffset)) return SqlDbType.DateTimeOffset;
            if (clrType == typeof(TimeSpan)) return SqlDbType.Time;
            if (clrType == typeof(Guid)) return SqlDbType.UniqueIdentifier;
            if (clrType == typeof(byte[])) return SqlDbType.VarBinary;
            // Any other type, including string and object, falls back to NVarChar, so Variant, Udt
            // and Structured, which ToClrType turns into object, come back as NVarChar.
            return SqlDbType.NVarChar;
        }

        /// <summary>
        /// The representative type of the group the type belongs to: integers to BigInt, exact
        /// numbers to Decimal, approximate numbers to Float, dates to DateTime, text to NVarChar,
        /// binaries to VarBinary; other types stay as they are.
        /// </summary>
        public static SqlDbType Normalize(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Int:
                case SqlDbType.SmallInt:
                case SqlDbType.TinyInt: return SqlDbType.BigInt;
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return SqlDbType.Decimal;
                case SqlDbType.Float:
                case SqlDbType.Real: return SqlDbType.Float;
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime: return SqlDbType.DateTime;
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.VarChar:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.NText:
                case SqlDbType.Xml: return SqlDbType.NVarChar;
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return SqlDbType.VarBinary;
                // Bit, UniqueIdentifier, Time, DateTimeOffset and the unsupported kinds are
                // returned unchanged, so two of them match only if identical.
                default: return type;
            }
        }

        /// <summary>
        /// True when values of source fit target unchanged: the same type, any type into text, or a
        /// number into a wider number.
        /// </summary>
        public static bool IsEqualOrCastable(Type source, Type target)
        {
            // A null on either side never counts as castable.
            if (source == null || target == null) return false;
            // Text accepts every source type, including ones outside NumericRank such as bool or
            // Guid.
            if (source == target || target == typeof(string)) return true;
            int s = Array.IndexOf(NumericRank, source);
            int t = Array.IndexOf(NumericRank, target);
            // IndexOf gives -1 for a type not in NumericRank, so both types must be listed.
            // Example: int (4) into long (6) is true; long (6) into int (4) is false.
            return s >= 0 && t >= 0 && s <= t;
        }
    }
}
