/*
 * Maps a CLR type to coarse ColumnType buckets. Signed integers and Byte map to Integers, and
 * double, float and Decimal map to Decimals. DateTime maps to TimeStemp, and every other type,
 * such as bool, Guid or uint, maps to Strings.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public static class TypeExtensions
    {
        public static ColumnType ToColumnType(this Type clrType)
        {
            if ( clrType == typeof(long) || clrType == typeof(int) || clrType == typeof(short) || clrType == typeof(Byte))
            {
                return ColumnType.Integers;
            }
            else if ( clrType == typeof(double) || clrType == typeof(float) || clrType == typeof(Decimal))
            {
                return ColumnType.Decimals;
            }
            else if ( clrType == typeof(string))
            {
                return ColumnType.Strings;
            }
            else if (clrType == typeof(DateTime))
            {
                return ColumnType.TimeStemp;
            }
            else
            {
                return ColumnType.Strings;
            }
        }
    }
}
