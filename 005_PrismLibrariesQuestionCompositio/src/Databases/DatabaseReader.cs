/*
 * Wraps an IDataReader and converts each field of the current row into the .NET type of a matching
 * target DataColumn, parsing strings with a culture chosen per column. Read advances the
 * underlying reader and converts every field at once through ResolveValue into the _readValues
 * cache. The indexers and most typed getters then read or cast from that cache. After the last row
 * the cache is cleared to nulls. Close disposes the optional command and the underlying reader and
 * nulls both, after which the pass-through members return fallback values such as false, -1, 0 or
 * null. Construction needs one culture per target column, in column order.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// This class wraps a defined underlying database reader.  The wrapping
    /// rotuines resolve data-type discrepencies between the underlying reader
    /// and the desired types.
    /// </summary>
    public class DatabaseReader : IDataReader
    {
        private const double MinOADateValue = 657435d;

        private const double MaxOADateValue = 2958466d;

        /// <summary>
        /// Target columns, indexed like the underlying reader's fields; each column's DataType
        /// picks the conversion for that field and is what GetFieldType and GetDataTypeName report.
        /// </summary>
        private System.Data.DataColumn[] _targetColumns;

        /// <summary>
        /// Culture for each target column, used when parsing string values for that column; Init
        /// enforces that it has the same length as _targetColumns.
        /// </summary>
        private CultureInfo[] _sourceCultures;

        /// <summary>
        /// Converted values of the current row, sized from the underlying FieldCount at
        /// construction; Read fills it, and every entry is null before the first Read and after the
        /// last row.
        /// </summary>
        private object[] _readValues;

        /// <summary>
        /// The native database reader being wrapped.
        /// </summary>
        private IDataReader _underlyingReader;

        /// <summary>
        /// Command that produced the underlying reader; it may be null, and when present Close
        /// cancels and disposes it.
        /// </summary>
        private IDbCommand _sourceCommand;

        /// <summary>
        /// Uses one culture for every column by repeating it once per target column, so three
        /// columns give an array of three references to sourceCulture. targetColumns is checked
        /// here because its length is read before Init runs.
        /// </summary>
        public DatabaseReader(IDbCommand sourceCommand, IDataReader underlyingReader, CultureInfo sourceCulture, System.Data.DataColumn[] targetColumns)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(targetColumns, "targetColumns");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(sourceCulture, "sourceCulture");
            this.Init(sourceCommand, underlyingReader, System.Linq.Enumerable.ToArray<CultureInfo>(System.Linq.Enumerable.Repeat<CultureInfo>(sourceCulture, (int)targetColumns.Length)), targetColumns);
        }

        /// <summary>
        /// Lets each column parse with its own culture: sourceCultures[i] applies to
        /// targetColumns[i].
        /// </summary>
        public DatabaseReader(IDbCommand sourceCommand, IDataReader underlyingReader, CultureInfo[] sourceCultures, System.Data.DataColumn[] targetColumns)
        {
            this.Init(sourceCommand, underlyingReader, sourceCultures, targetColumns);
        }

        private void Init(IDbCommand sourceCommand, IDataReader underlyingReader, CultureInfo[] sourceCultures, System.Data.DataColumn[] targetColumns)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(underlyingReader, "underlyingReader");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(targetColumns, "targetColumns");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(sourceCultures, "sourceCultures");
            // Mismatched lengths throw ArgumentException, which keeps _sourceCultures[index] valid
            // wherever _targetColumns[index] is.
            if ((int)sourceCultures.Length != (int)targetColumns.Length)
            {
                throw new System.ArgumentException("cultures length must match columns length");
            }
            this._targetColumns = targetColumns;
            // sourceCommand is not checked and may be null; Close then only closes the reader.
            this._sourceCommand = sourceCommand;
            this._sourceCultures = sourceCultures;
            this._underlyingReader = underlyingReader;
            // The cache is allocated once and reused, so each Read overwrites the previous row's
            // entries.
            this._readValues = new object[this._underlyingReader.FieldCount];
        }

        /// <summary>
        /// Resolves the datatype for a source reader from the underlying to destination value by value.
        /// </summary>
        /// <param name="index">The index of the reader being resolved for value</param>
        /// <returns>A value in the destination DataType</returns>
        private object ResolveValue(int index)
        {
            // After Close the reader is null and nothing can be converted, so null is returned
            // instead of throwing.
            if (this._underlyingReader == null)
            {
                return null;
            }
            // The index is checked against the target columns, because the column supplies the
            // target type and the culture.
            if (index < 0 || index >= (int)this._targetColumns.Length)
            {
                throw new System.IndexOutOfRangeException("Index is out of range.");
            }
            // Reads the raw value and converts it with that column's type and culture; for
            // example, a raw string "12" for an Int32 column becomes a boxed 12.
            object value = this.ResolveValue(this._underlyingReader.GetValue(index), this._targetColumns[index].DataType, this._sourceCultures[index]);
            return value;
        }

        /// <summary>
        /// Returns a value cast into the appropriate object format corresponding for the definition in the _targetColumn parameters.
        /// </summary>
        /// <param name="name">The name of the reader being resolved for value</param>
        /// <returns>A value in the destination DataType</returns>
        private object ResolveValue(string name)
        {
            if (this._underlyingReader == null)
            {
                return null;
            }
            // The name is looked up through the underlying reader's ordinal, so it must be a
            // source field name.
            return this.ResolveValue(this.GetOrdinal(name));
        }

        /// <summary>
        /// Returns a value cast into the appropriate object format corresponding for the definition in the _targetColumn parameters.
        /// </summary>
        /// <returns>A value in the destination DataType</returns>
        private object ResolveValue(object originalValue, System.Type targetType, CultureInfo originalCulture)
        {
            // Null and DBNull both become null, so the cache never holds DBNull and IsDBNull
            // reduces to a null check.
            if (originalValue == null || originalValue == System.DBNull.Value)
            {
                return null;
            }
            // A value that already has the target type is returned as is, so none of the
            // converters below ever receives a value of its own target type.
            if (originalValue.GetType() == targetType)
            {
                return originalValue;
            }
            // The value is also returned unchanged when its runtime type is assignable from
            // targetType, that is when targetType is that type or derives from or implements it.
            if (originalValue.GetType().IsAssignableFrom(targetType))
            {
                return originalValue;
            }
            // DateTime to string uses a fixed year-month-day, 24-hour pattern with milliseconds
            // rather than the column culture.
            if (targetType == typeof(string) && originalValue.GetType() == typeof(System.DateTime))
            {
                return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", originalValue);
            }
            if (targetType == typeof(string))
            {
                // Binary data becomes text by decoding the bytes as UTF-8; any other value uses
                // its own ToString, so a boxed 42 becomes "42".
                if (originalValue is byte[])
                {
                    return System.Text.Encoding.UTF8.GetString((byte[])originalValue);
                }
                return originalValue.ToString();
            }
            // Each date, numeric and bool target has its own converter, which returns null when
            // the value's type is not handled or its text does not parse.
            if (targetType == typeof(System.DateTime))
            {
                return this.ResolveDateTime(originalValue, originalCulture);
            }
            if (targetType == typeof(decimal))
            {
                return this.ResolveDecimal(originalValue, originalCulture);
            }
            if (targetType == typeof(double))
            {
                return this.ResolveDouble(originalValue, originalCulture);
            }
            if (targetType == typeof(float))
            {
                return this.ResolveFloat(originalValue, originalCulture);
            }
            if (targetType == typeof(long))
            {
                return this.ResolveLong(originalValue, originalCulture);
            }
            if (targetType == typeof(int))
            {
                return this.ResolveInt(originalValue, originalCulture);
            }
            if (targetType == typeof(short))
            {
                return this.ResolveShort(originalValue, originalCulture);
            }
            if (targetType == typeof(byte))
            {
                return this.ResolveByte(originalValue, originalCulture);
            }
            if (targetType == typeof(bool))
            {
                return this.ResolveBool(originalValue, originalCulture);
            }
            // object and object[] targets throw NotImplementedException, while any other unlisted
            // target type, such as Guid or char, turns the value into null.
            if (targetType == typeof(object))
            {
                throw new System.NotImplementedException("System.Object is currently unsupported dataType");
            }
            if (targetType != typeof(object[]))
            {
                return null;
            }
            throw new System.NotImplementedException("System.Object[] is currently unsupported dataType");
        }

        /// <summary>
        /// Text is parsed with the column culture. A double is read as an OLE Automation date,
        /// where the whole part counts days and the fraction is the time of day, so a fraction of
        /// .25 gives 06:00. Other types, and text that does not parse, give null.
        /// </summary>
        private object ResolveDateTime(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                System.DateTime dateTime;
                if (!System.DateTime.TryParse((string)originalValue, originalCulture, System.Globalization.DateTimeStyles.None, out dateTime))
                {
                    return null;
                }
                return dateTime;
            }
            if (!(originalValue is double))
            {
                return null;
            }
            // FromOADate throws ArgumentException for values outside its range; that is caught and
            // turned into null.
            try
            {
                return System.DateTime.FromOADate((double)originalValue);
            }
            catch
            {
            }
            return null;
        }

        private object ResolveDouble(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                double parsed;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                return parsed;
            }
            if (originalValue is float)
            {
                return (double)((float)originalValue);
            }
            if (originalValue is int)
            {
                return (double)((int)originalValue);
            }
            if (originalValue is long)
            {
                // Large longs can lose precision because double keeps 53 significant bits;
                // long.MaxValue, for example, comes out as 9.223372036854776E+18.
                long longValue = (long)originalValue;
                if (longValue > double.MaxValue)
                {
                    return double.MaxValue;
                }
                if (longValue < double.MinValue)
                {
                    return double.MinValue;
                }
                return (double)longValue;
            }
            if (originalValue is short)
            {
                return (double)((short)originalValue);
            }
            if (originalValue is byte)
            {
                return (double)((byte)originalValue);
            }
            if (!(originalValue is decimal))
            {
                return null;
            }
            return decimal.ToDouble((decimal)originalValue);
        }

        /// <summary>
        /// Text parses under the column culture, integral types convert exactly, and doubles and
        /// floats go through Convert.ToDecimal, which rounds a double to 15 significant digits.
        /// </summary>
        private object ResolveDecimal(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                decimal parsed;
                if (!decimal.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                return parsed;
            }
            // Convert.ToDecimal throws OverflowException for NaN, infinity or values beyond
            // decimal's range; that is caught and yields null.
            if (originalValue is double)
            {
                try
                {
                    return System.Convert.ToDecimal((double)originalValue);
                }
                catch
                {
                }
                return null;
            }
            if (originalValue is float)
            {
                try
                {
                    return System.Convert.ToDecimal((float)originalValue);
                }
                catch
                {
                }
                return null;
            }
            if (originalValue is int)
            {
                return System.Convert.ToDecimal((int)originalValue);
            }
            if (originalValue is long)
            {
                return System.Convert.ToDecimal((long)originalValue);
            }
            if (originalValue is short)
            {
                return System.Convert.ToDecimal((short)originalValue);
            }
            if (!(originalValue is byte))
            {
                return null;
            }
            return System.Convert.ToDecimal((byte)originalValue);
        }

        /// <summary>
        /// Double and decimal inputs are clamped to float's range, so 1E+39 becomes float.MaxValue
        /// rather than infinity. Integral inputs are cast and may round, so int 16777217 becomes
        /// 16777216.
        /// </summary>
        private object ResolveFloat(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                float parsed;
                if (!float.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                return parsed;
            }
            if (originalValue is double)
            {
                double doubleValue = (double)originalValue;
                // 3.4028234663852886E+38 is float.MaxValue written as a double.
                if (doubleValue > 3.4028234663852886E+38)
                {
                    return float.MaxValue;
                }
                if (doubleValue < -3.4028234663852886E+38)
                {
                    return float.MinValue;
                }
                return (float)doubleValue;
            }
            if (originalValue is int)
            {
                return (float)((int)originalValue);
            }
            if (originalValue is long)
            {
                long longValue = (long)originalValue;
                if (longValue > float.MaxValue)
                {
                    return float.MaxValue;
                }
                if (longValue < float.MinValue)
                {
                    return float.MinValue;
                }
                return (float)longValue;
            }
            if (originalValue is short)
            {
                return (float)((short)originalValue);
            }
            if (originalValue is byte)
            {
                return (float)((byte)originalValue);
            }
            if (!(originalValue is decimal))
            {
                return null;
            }
            // Decimal goes through double first, so the same clamp as for doubles applies.
            double decimalValue = decimal.ToDouble((decimal)originalValue);
            if (decimalValue > 3.4028234663852886E+38)
            {
                return float.MaxValue;
            }
            if (decimalValue < -3.4028234663852886E+38)
            {
                return float.MinValue;
            }
            return (float)decimalValue;
        }

        /// <summary>
        /// Text is parsed as a double and then takes the double path, so "12.5" and "1e3" are both
        /// accepted; "1e3" gives 1000.
        /// </summary>
        private object ResolveLong(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                double parsed;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                originalValue = parsed;
            }
            if (originalValue is double)
            {
                double doubleValue = (double)originalValue;
                // 9.223372036854776E+18 is the double nearest long.MaxValue. Values at or beyond
                // plus or minus that clamp to long.MaxValue or long.MinValue, and Convert.ToInt64
                // rounds to nearest with ties to even, so 2.5 gives 2 and 3.5 gives 4.
                if (doubleValue >= 9.223372036854776E+18)
                {
                    return long.MaxValue;
                }
                if (doubleValue <= -9.223372036854776E+18)
                {
                    return long.MinValue;
                }
                return System.Convert.ToInt64(doubleValue);
            }
            // This branch handles every type except int; an int skips it and widens at the end.
            if (!(originalValue is int))
            {
                if (originalValue is float)
                {
                    // The cast truncates toward zero, so 3.7f gives 3, unlike the rounding used
                    // for doubles.
                    return (long)((float)originalValue);
                }
                if (originalValue is short)
                {
                    return (long)((short)originalValue);
                }
                if (originalValue is byte)
                {
                    return (long)((byte)originalValue);
                }
                if (!(originalValue is decimal))
                {
                    return null;
                }
                // decimal.ToInt64 also truncates toward zero and throws OverflowException outside
                // long's range.
                return decimal.ToInt64((decimal)originalValue);
            }
            return (long)((int)originalValue);
        }

        /// <summary>
        /// Text is parsed as a double first and follows the double path, which clamps to
        /// int.MaxValue and int.MinValue and rounds half to even through Convert.ToInt32, so "7.5"
        /// gives 8 and "6.5" gives 6.
        /// </summary>
        private object ResolveInt(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                double parsed;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                originalValue = parsed;
            }
            if (originalValue is double)
            {
                double doubleValue = (double)originalValue;
                if (doubleValue >= 2147483647)
                {
                    return int.MaxValue;
                }
                if (doubleValue <= -2147483648)
                {
                    return int.MinValue;
                }
                return System.Convert.ToInt32(doubleValue);
            }
            if (originalValue is float)
            {
                // The float is widened to double before the range check, so it rounds the same way
                // a double does.
                double floatValue = (float)originalValue;
                if (floatValue > 2147483647)
                {
                    return int.MaxValue;
                }
                if (floatValue < -2147483648)
                {
                    return -2147483647;
                }
                return System.Convert.ToInt32(floatValue);
            }
            if (originalValue is long)
            {
                long longValue = (long)originalValue;
                if (longValue > (long)2147483647)
                {
                    return int.MaxValue;
                }
                if (longValue < (long)-2147483648)
                {
                    return -2147483647;
                }
                return System.Convert.ToInt32(longValue);
            }
            if (originalValue is short)
            {
                return (int)((short)originalValue);
            }
            if (originalValue is byte)
            {
                return (int)((byte)originalValue);
            }
            if (!(originalValue is decimal))
            {
                return null;
            }
            // decimal.ToInt32 truncates toward zero and throws OverflowException outside int's
            // range.
            return decimal.ToInt32((decimal)originalValue);
        }

        /// <summary>
        /// Numeric inputs are clamped to 0 through 255, so 300 gives 255 and -5 gives 0; text is
        /// parsed as a double first.
        /// </summary>
        private object ResolveByte(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                double parsed;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                originalValue = parsed;
            }
            if (originalValue is double)
            {
                double doubleValue = (double)originalValue;
                if (doubleValue > (long)255)
                {
                    return (byte)255;
                }
                if (doubleValue < (long)0)
                {
                    return (byte)0;
                }
                // Convert.ToByte rounds half to even, so 2.5 gives 2 and 3.5 gives 4.
                return System.Convert.ToByte(doubleValue);
            }
            if (originalValue is float)
            {
                float floatValue = (float)originalValue;
                if (floatValue > 255f)
                {
                    return (byte)255;
                }
                if (floatValue < 0f)
                {
                    return (byte)0;
                }
                return System.Convert.ToByte(floatValue);
            }
            if (originalValue is int)
            {
                int intValue = (int)originalValue;
                if (intValue > 255)
                {
                    return (byte)255;
                }
                if (intValue < 0)
                {
                    return (byte)0;
                }
                return System.Convert.ToByte(intValue);
            }
            if (originalValue is short)
            {
                short shortValue = (short)originalValue;
                if (shortValue > 255)
                {
                    return (byte)255;
                }
                if (shortValue < 0)
                {
                    return (byte)0;
                }
                return System.Convert.ToByte(shortValue);
            }
            if (originalValue is long)
            {
                long longValue = (long)originalValue;
                if (longValue > (long)255)
                {
                    return (byte)255;
                }
                if (longValue < (long)0)
                {
                    return (byte)0;
                }
                return System.Convert.ToByte(longValue);
            }
            if (!(originalValue is decimal))
            {
                return null;
            }
            // Decimals are not clamped: decimal.ToByte truncates and throws OverflowException
            // outside 0 through 255.
            return decimal.ToByte((decimal)originalValue);
        }

        /// <summary>
        /// Double, int, float and long inputs clamp to -32768 through 32767, so int 40000 gives
        /// 32767. Bytes widen, and decimals use decimal.ToInt16, which truncates and throws outside
        /// that range.
        /// </summary>
        private object ResolveShort(object originalValue, CultureInfo originalCulture)
        {
            if (originalValue is string)
            {
                double parsed;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out parsed))
                {
                    return null;
                }
                originalValue = parsed;
            }
            if (originalValue is double)
            {
                double doubleValue = (double)originalValue;
                if (doubleValue >= (long)32767)
                {
                    return (short)32767;
                }
                if (doubleValue <= (long)-32768)
                {
                    return (short)(-32768);
                }
                return System.Convert.ToInt16(doubleValue);
            }
            if (originalValue is int)
            {
                int intValue = (int)originalValue;
                if (intValue > 32767)
                {
                    return (short)32767;
                }
                if (intValue < -32768)
                {
                    return (short)(-32768);
                }
                return System.Convert.ToInt16(intValue);
            }
            if (originalValue is float)
            {
                float floatValue = (float)originalValue;
                if (floatValue > 32767f)
                {
                    return (short)32767;
                }
                if (floatValue < -32768f)
                {
                    return (short)(-32768);
                }
                return System.Convert.ToInt16(floatValue);
            }
            if (originalValue is long)
            {
                long longValue = (long)originalValue;
                if (longValue > (long)32767)
                {
                    return (short)32767;
                }
                if (longValue < (long)-32768)
                {
                    return (short)(-32768);
                }
                return System.Convert.ToInt16(longValue);
            }
            if (originalValue is byte)
            {
                return (short)((byte)originalValue);
            }
            if (!(originalValue is decimal))
            {
                return null;
            }
            return decimal.ToInt16((decimal)originalValue);
        }

        /// <summary>
        /// Only text converts, without using the culture: bool.TryParse accepts "true" or "false"
        /// in any case and ignores surrounding whitespace, so "1", "yes" or any numeric value gives
        /// null.
        /// </summary>
        private object ResolveBool(object originalValue, CultureInfo originalCulture)
        {
            if (!(originalValue is string))
            {
                return null;
            }
            bool parsed;
            if (!bool.TryParse((string)originalValue, out parsed))
            {
                return null;
            }
            return parsed;
        }

        /// <summary>
        /// A closed wrapper reports -1; otherwise the underlying depth is returned.
        /// </summary>
        int System.Data.IDataReader.Depth
        {
            get
            {
                if (this._underlyingReader == null)
                {
                    return -1;
                }
                return this._underlyingReader.Depth;
            }
        }

        bool System.Data.IDataReader.IsClosed
        {
            get
            {
                // The null reader that Close leaves behind counts as closed.
                if (this._underlyingReader == null)
                {
                    return true;
                }
                return this._underlyingReader.IsClosed;
            }
        }

        int System.Data.IDataReader.RecordsAffected
        {
            get
            {
                if (this._underlyingReader == null)
                {
                    return -1;
                }
                return this._underlyingReader.RecordsAffected;
            }
        }

        /// <summary>
        /// The command is cancelled and disposed first, with any exception from Cancel ignored. The
        /// finally block closes and disposes the underlying reader even if disposing the command
        /// throws. Nulling both fields makes a second Close do nothing.
        /// </summary>
        void System.Data.IDataReader.Close()
        {
            try
            {
                if (this._sourceCommand != null)
                {
                    try
                    {
                        this._sourceCommand.Cancel();
                    }
                    catch
                    {
                    }
                    this._sourceCommand.Dispose();
                    this._sourceCommand = null;
                }
            }
            finally
            {
                if (this._underlyingReader != null)
                {
                    this._underlyingReader.Close();
                    this._underlyingReader.Dispose();
                    this._underlyingReader = null;
                }
            }
        }

        /// <summary>
        /// The schema describes the underlying source fields, not the converted target columns.
        /// </summary>
        System.Data.DataTable System.Data.IDataReader.GetSchemaTable()
        {
            if (this._underlyingReader == null)
            {
                throw new System.InvalidOperationException("DatbaseReader is closed.");
            }
            return this._underlyingReader.GetSchemaTable();
        }

        /// <summary>
        /// NextResult moves the underlying reader without touching the cache, which keeps its
        /// current entries until the next Read.
        /// </summary>
        bool System.Data.IDataReader.NextResult()
        {
            if (this._underlyingReader == null)
            {
                return false;
            }
            return this._underlyingReader.NextResult();
        }

        /// <summary>
        /// Each field is converted once per row here, however often it is later read, so conversion
        /// exceptions come out of Read rather than out of a getter.
        /// </summary>
        bool System.Data.IDataReader.Read()
        {
            if (this._underlyingReader == null)
            {
                return false;
            }
            bool hasRow = this._underlyingReader.Read();
            if (hasRow)
            {
                object[] values = this._readValues;
                for (int i = 0; i < (int)values.Length; i++)
                {
                    values[i] = this.ResolveValue(i);
                }
            }
            else
            {
                // Clearing on the last row makes the indexers return null instead of stale values.
                object[] values = this._readValues;
                for (int j = 0; j < (int)values.Length; j++)
                {
                    values[j] = null;
                }
            }
            return hasRow;
        }

        /// <summary>
        /// Works the same as Close, so a using block releases both the command and the reader.
        /// </summary>
        public void Dispose()
        {
            ((System.Data.IDataReader)this).Close();
        }

        /// <summary>
        /// -1 signals a closed wrapper; otherwise this returns the underlying field count, from
        /// which the cache was sized.
        /// </summary>
        public int FieldCount
        {
            get
            {
                if (this._underlyingReader == null)
                {
                    return -1;
                }
                return this._underlyingReader.FieldCount;
            }
        }

        /// <summary>
        /// Returns the cached converted value, which is null for database nulls, for unconverted
        /// values and before the first Read; an index outside the cache throws
        /// IndexOutOfRangeException.
        /// </summary>
        public object this[int i]
        {
            get
            {
                return this._readValues[i];
            }
        }

        /// <summary>
        /// The name resolves through the underlying reader; after Close GetOrdinal gives -1, so the
        /// array access throws IndexOutOfRangeException.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return this._readValues[this.GetOrdinal(name)];
            }
        }

        /// <summary>
        /// The typed getters unbox the cached value, so the column's target type has to match
        /// exactly. A null entry throws NullReferenceException and any other type throws
        /// InvalidCastException, which is why IsDBNull can be checked first.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return (bool)this[i];
        }

        public byte GetByte(int i)
        {
            return (byte)this[i];
        }

        /// <summary>
        /// GetBytes and GetChars read raw underlying data with no conversion and return 0 once the
        /// wrapper is closed.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            if (this._underlyingReader == null)
            {
                return (long)0;
            }
            return this._underlyingReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return (char)this[i];
        }

        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            if (this._underlyingReader == null)
            {
                return (long)0;
            }
            return this._underlyingReader.GetChars(i, fieldOffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            return (IDataReader)this[i];
        }

        /// <summary>
        /// Reports the target column's full type name, such as "System.Int32", not the source type.
        /// </summary>
        public string GetDataTypeName(int i)
        {
            return this._targetColumns[i].DataType.ToString();
        }

        /// <summary>
        /// Unlike the other typed getters, this converts again from the underlying value instead of
        /// reading the cache. It returns default(DateTime) once the wrapper is closed.
        /// </summary>
        public System.DateTime GetDateTime(int i)
        {
            if (this._underlyingReader == null)
            {
                return new System.DateTime();
            }
            return (System.DateTime)this.ResolveDateTime(this._underlyingReader.GetValue(i), this._sourceCultures[i]);
        }

        public decimal GetDecimal(int i)
        {
            return (decimal)this._readValues[i];
        }

        public double GetDouble(int i)
        {
            return (double)this._readValues[i];
        }

        public System.Type GetFieldType(int i)
        {
            return this._targetColumns[i].DataType;
        }

        public float GetFloat(int i)
        {
            return (float)this._readValues[i];
        }

        public System.Guid GetGuid(int i)
        {
            return (System.Guid)this._readValues[i];
        }

        public short GetInt16(int i)
        {
            return (short)this._readValues[i];
        }

        public int GetInt32(int i)
        {
            return (int)this._readValues[i];
        }

        public long GetInt64(int i)
        {
            return (long)this._readValues[i];
        }

        /// <summary>
        /// GetName and GetOrdinal pass through to the underlying reader, returning null and -1 once
        /// the wrapper is closed.
        /// </summary>
        public string GetName(int i)
        {
            if (this._underlyingReader == null)
            {
                return null;
            }
            return this._underlyingReader.GetName(i);
        }

        public int GetOrdinal(string name)
        {
            if (this._underlyingReader == null)
            {
                return -1;
            }
            return this._underlyingReader.GetOrdinal(name);
        }

        /// <summary>
        /// Uses ToString on whatever is cached, so it works for any target type (a cached int 5
        /// gives "5") and returns null for database nulls instead of throwing.
        /// </summary>
        public string GetString(int i)
        {
            object value = this._readValues[i];
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        public object GetValue(int i)
        {
            return this[i];
        }

        /// <summary>
        /// Copies one cached entry into each slot of values and returns values.Length; it returns 0
        /// once the wrapper is closed.
        /// </summary>
        public int GetValues(object[] values)
        {
            if (this._underlyingReader == null)
            {
                return 0;
            }
            for (int i = 0; i < (int)values.Length; i++)
            {
                values[i] = this._readValues[i];
            }
            return (int)values.Length;
        }

        /// <summary>
        /// Database nulls and values that could not be converted are both cached as null, so both
        /// report true here.
        /// </summary>
        public bool IsDBNull(int i)
        {
            object value = this.GetValue(i);
            return value == null || value == System.DBNull.Value;
        }
    }
}
