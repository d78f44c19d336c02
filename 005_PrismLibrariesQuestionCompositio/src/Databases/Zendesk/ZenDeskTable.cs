/*
 * Reads rows from the Zendesk API into a Table by reflection. Each ZenDeskTable names a public
 * method on the ZendeskApi connector (function) and the item type it returns (type), which is
 * loaded from ZendeskApi_v2_Net35.dll. GetTableSchema turns that type's public properties into
 * columns. GetcTable invokes the method and fills one row per returned item, walking the
 * properties in the same order. getColumnName and parseCulumnValue apply the FieldValue list,
 * renaming mapped fields and swapping their integer codes for names. When a column list is passed,
 * only those columns are kept, and ResolveValue converts each value to its column's DataType.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Databases.Zendesk.Tables;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    public class ZenDeskTable
    {
        public int PageBufferSize = 2147483647;//Int32.MaxValue;
        /// <summary>
        /// Size given to every schema column except one whose final name is Description, which gets
        /// DescriptionFieldDefSize.
        /// </summary>
        public int FieldDefSize = 250;
        public int DescriptionFieldDefSize = 2500;

        public const string ProviderName = "Zendesk";
        /// <summary>
        /// name becomes the schema's table name. function is the public ZendeskApi method that
        /// GetcTable invokes. type is the full name of the item type looked up in the loaded
        /// assembly. All three are set from the XML that ZenDeskTables deserializes.
        /// </summary>
        public string name { get; set; }
        public string function { get; set; }
        public string type { get; set; }
        public bool needDatabaseParams = false;
        /// <summary>
        /// When true, the schema gets a TableType property of VIEW.
        /// </summary>
        public bool isView = false;
        /// <summary>
        /// Builds the schema first, then invokes the method named by function with paging as its
        /// only argument, and turns each item of the returned ICollection into one row. At most max
        /// items are read. A result that is not an ICollection yields a table with columns and no
        /// rows. A reflection failure, a failed call or a null result all surface as an Exception
        /// with the message Error connecting to network.
        /// </summary>
        public Table GetcTable(ZendeskApi_v2.ZendeskApi zendeskConnector, string viewId, System.Globalization.CultureInfo originalCulture, List<FieldValue> _FieldValue, IEnumerable<System.Data.DataColumn> columns = null, int max = int.MaxValue, bool paging = false)
        {
            TableSchema tableSchema;
            Table cTable;
            // Requested columns keyed by name, first column kept on duplicates; each value's
            // target DataType is read from here.
            Dictionary<string, System.Data.DataColumn> dic = new Dictionary<string, System.Data.DataColumn>();
            tableSchema = GetTableSchema(_FieldValue, columns);
            cTable = new Table(tableSchema);
            try
            {
                if (columns != null)
                {
                    foreach (System.Data.DataColumn col in columns)
                    {
                        if (!dic.ContainsKey(col.ColumnName))
                        {
                            dic.Add(col.ColumnName, col);
                        }
                    }
                }

                // The item type lives in a separate assembly, loaded from the executing assembly's
                // folder with the path joined by a backslash.
                Assembly dataAssembly = Assembly.LoadFile(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + "ZendeskApi_v2_Net35.dll");

                // An unknown name gives null here, so GetProperties below throws and the call ends
                // in the network error message.
                Type objectType = dataAssembly.GetType(type);
                Type zendeskType = zendeskConnector.GetType();
                // function must name a single public method that accepts one bool, because it is
                // invoked with the paging flag alone.
                MethodInfo theMethod = zendeskType.GetMethod(function);

                object[] parameters = null;
                parameters = new object[1] { paging };

                object result = theMethod.Invoke(zendeskConnector, parameters);
                if (result == null)
                    throw new Exception("Error conneting to network");
                // Slot positions come from walking the same properties in the same order as
                // GetTableSchema, skipping the same List properties and unrequested columns.
                PropertyInfo[] properties = objectType.GetProperties();

                if (result is System.Collections.ICollection)
                {
                    // Compared only after incrementing, so a max of 0 or less never matches and
                    // every item is read.
                    int limit = 0;
                    foreach (var item in (result as System.Collections.ICollection))
                    {
                        // Sized from the schema; slots that receive no value, such as those of
                        // IList properties, stay null.
                        object[] newRow = new object[cTable.DataColumns.Count];
                        int index = 0;

                        foreach (PropertyInfo prop in properties)
                        {

                            try
                            {
                                SqlDbType sqlType;
                                // Only the returned name is used here and the SQL type is
                                // discarded. The name depends only on prop.Name and _FieldValue,
                                // so it matches the schema's column name.
                                var name = getColumnName(prop.Name, prop.GetType(), out sqlType,_FieldValue);

                                // List properties take no column in the schema and take no slot
                                // here; IList properties still advance the slot index.
                                if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                                    continue;
                                if ((prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(IList<>)))
                                {
                                    index++;
                                    continue;
                                }
                                else
                                    if (columns == null || dic.ContainsKey(name))
                                {

                                    object value = prop.GetValue(item, null);
                                    value = parseCulumnValue(prop.Name, value, _FieldValue);
                                    // Raw values are stored as read; requested columns are
                                    // converted to their DataType, and unconvertible values become
                                    // null.
                                    if (columns == null)
                                        newRow[index] = value;
                                    else
                                        newRow[index] = ResolveValue(value, dic[name].DataType, originalCulture);
                                    index++;
                                }
                            }
                            catch
                            {
                                // A failure on one property, such as a conversion that throws,
                                // leaves that slot null but still advances the index, so later
                                // values stay in their columns.
                                newRow[index++] = null;
                            }

                        }
                        cTable.DataRows.Add(newRow);
                        limit++;
                        if (limit == max) { break; }
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("Error connecting to network");
            }

            return cTable;
        }

        /// <summary>
        /// Null and DBNull give null. A value whose type equals the target, or is assignable from
        /// it, is returned unchanged, so the typed helpers below never receive a value already of
        /// the target type. Unsupported targets give null, except Object and Object[], which throw.
        /// </summary>
        private object ResolveValue(object originalValue, Type targetType, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue == null || originalValue == DBNull.Value)
                return null;
            if (originalValue.GetType() == targetType)
                return originalValue;
            if (originalValue.GetType().IsAssignableFrom(targetType))
                return originalValue;

            // Checked before the general string case so DateTime values get this pattern rather
            // than ToString.
            if (targetType == typeof(String) && originalValue.GetType() == typeof(DateTime))
                return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", originalValue);

            if (targetType == typeof(String))
            {
                // Byte arrays are decoded as UTF-8 text instead of becoming the array's type name.
                if (originalValue is byte[])
                    return Encoding.UTF8.GetString((byte[])originalValue);
                return originalValue.ToString();
            }

            if (targetType == typeof(DateTime))
                return ResolveDateTime(originalValue, originalCulture);

            if (targetType == typeof(decimal))
                return ResolveDecimal(originalValue, originalCulture);

            if (targetType == typeof(Double))
                return ResolveDouble(originalValue, originalCulture);

            if (targetType == typeof(Single))
                return ResolveFloat(originalValue, originalCulture);

            if (targetType == typeof(Int64))
                return ResolveLong(originalValue, originalCulture);

            if (targetType == typeof(Int32))
                return ResolveInt(originalValue, originalCulture);

            if (targetType == typeof(Int16))
                return ResolveShort(originalValue, originalCulture);

            if (targetType == typeof(Byte))
                return ResolveByte(originalValue, originalCulture);

            if (targetType == typeof(Boolean))
                return ResolveBool(originalValue, originalCulture);

            // These throw instead of returning null; inside GetcTable the throw is caught and the
            // slot is left null.
            if (targetType == typeof(Object))
                throw new NotImplementedException("System.Object is currently unsupported dataType");


            if (targetType == typeof(Object[]))
                throw new NotImplementedException("System.Object[] is currently unsupported dataType");


            return null;
        }

        /// <summary>
        /// Strings are parsed with originalCulture and give null on failure. Doubles are read as
        /// OLE Automation dates, where the whole part counts days and the fraction is the time of
        /// day; values outside that range give null. Other types give null.
        /// </summary>
        private object ResolveDateTime(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                DateTime dt;
                if (!DateTime.TryParse((string)originalValue, originalCulture, System.Globalization.DateTimeStyles.None, out dt))
                    return null;
                return dt;
            }

            if (originalValue is Double)
            {
                try
                {
                    return DateTime.FromOADate((double)originalValue);
                }
                catch { }
            }
            return null;

        }
        /// <summary>
        /// Widens numeric types to double. Strings are parsed with NumberStyles.Any, so the
        /// culture's thousands separators and currency symbols are accepted: "1.234,5" under a
        /// German culture gives 1234.5. Booleans, dates and other types give null.
        /// </summary>
        private object ResolveDouble(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                double d;
                if (!Double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                return d;
            }
            if (originalValue is Single)
                return (double)((float)originalValue);
            if (originalValue is Int32)
                return (double)((int)originalValue);
            if (originalValue is Int64)
            {
                long l = (long)originalValue;
                if (l > Double.MaxValue) return Double.MaxValue;
                if (l < Double.MinValue) return Double.MinValue;
                return (double)l;
            }
            if (originalValue is Int16)
                return (double)((short)originalValue);
            if (originalValue is Byte)
                return (double)((byte)originalValue);
            if (originalValue is decimal)
                return decimal.ToDouble((decimal)originalValue);



            return null;
        }

        /// <summary>
        /// Strings are parsed as in ResolveDouble. A double or float outside the decimal range,
        /// such as 1e30, or a NaN, makes Convert.ToDecimal throw, and the result is null. Integer
        /// types convert exactly.
        /// </summary>
        private object ResolveDecimal(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                decimal d;
                if (!decimal.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                return d;
            }
            if (originalValue is Double)
            {
                try
                {
                    return Convert.ToDecimal((double)originalValue);
                }
                catch
                {
                    return null;
                }
            }
            if (originalValue is Single)
            {
                try
                {
                    return Convert.ToDecimal((float)originalValue);
                }
                catch
                {
                    return null;
                }
            }
            if (originalValue is Int32)
                return Convert.ToDecimal((int)originalValue);
            if (originalValue is Int64)
                return Convert.ToDecimal((long)originalValue);
            if (originalValue is Int16)
                return Convert.ToDecimal((short)originalValue);
            if (originalValue is Byte)
                return Convert.ToDecimal((byte)originalValue);

            return null;
        }

        /// <summary>
        /// Narrows to float, clamping doubles, longs and decimals to the float range, so 1e40
        /// becomes Single.MaxValue instead of infinity.
        /// </summary>
        private object ResolveFloat(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                float f;
                if (!Single.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out f))
                    return null;
                return f;
            }
            if (originalValue is Double)
            {

                double d = (double)originalValue;
                if (d > Single.MaxValue) return Single.MaxValue;
                if (d < Single.MinValue) return Single.MinValue;
                return (float)d;
            }
            if (originalValue is Int32)
                return (float)((int)originalValue);
            if (originalValue is Int64)
            {
                long l = (long)originalValue;
                if (l > Single.MaxValue) return Single.MaxValue;
                if (l < Single.MinValue) return Single.MinValue;
                return (float)l;
            }
            if (originalValue is Int16)
                return (float)((short)originalValue);
            if (originalValue is Byte)
                return (float)((byte)originalValue);
            if (originalValue is decimal)
            {
                double d = decimal.ToDouble((decimal)originalValue);
                if (d > Single.MaxValue) return Single.MaxValue;
                if (d < Single.MinValue) return Single.MinValue;
                return (float)d;
            }

            return null;
        }
        /// <summary>
        /// Strings are parsed as double first and then take the Double path, so "12.7" under an
        /// English culture gives 13. Doubles are clamped to the long range, then rounded half to
        /// even by Convert.ToInt64: 2.5 gives 2 and 3.5 gives 4. Floats and decimals truncate
        /// toward zero instead, and decimal.ToInt64 throws outside the range.
        /// </summary>
        private object ResolveLong(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                double d;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                originalValue = d;
            }
            if (originalValue is Double)
            {
                double d = (double)originalValue;
                if (d >= Int64.MaxValue) return Int64.MaxValue;
                if (d <= Int64.MinValue) return Int64.MinValue;
                return Convert.ToInt64(d);
            }
            if (originalValue is Int32)
                return (long)((int)originalValue);
            if (originalValue is Single)
                return (long)((float)originalValue);
            if (originalValue is Int16)
                return (long)((short)originalValue);
            if (originalValue is Byte)
                return (long)((byte)originalValue);
            if (originalValue is decimal)
                return decimal.ToInt64((decimal)originalValue);

            return null;
        }
        /// <summary>
        /// Same pattern as ResolveLong for the int range. Parsed strings and doubles are clamped at
        /// the Int32 limits, then rounded half to even, so 2.5 gives 2. Decimals truncate and throw
        /// outside the range.
        /// </summary>
        private object ResolveInt(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                double d;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                originalValue = d;
            }
            if (originalValue is Double)
            {
                double d = (double)originalValue;
                if (d >= Int32.MaxValue) return Int32.MaxValue;
                if (d <= Int32.MinValue) return Int32.MinValue;
                return Convert.ToInt32(d);
            }
            if (originalValue is Single)
            {
                double d = (double)((float)originalValue);
                if (d > Int32.MaxValue) return Int32.MaxValue;
                if (d < Int32.MinValue) return -Int32.MaxValue;
                return Convert.ToInt32(d);
            }
            if (originalValue is Int64)
            {
                long l = (long)originalValue;
                if (l > Int32.MaxValue) return Int32.MaxValue;
                if (l < Int32.MinValue) return -Int32.MaxValue;
                return Convert.ToInt32(l);
            }
            if (originalValue is Int16)
                return (int)((short)originalValue);
            if (originalValue is Byte)
                return (int)((byte)originalValue);
            if (originalValue is decimal)
                return decimal.ToInt32((decimal)originalValue);

            return null;
        }
        /// <summary>
        /// Each numeric input is clamped to 0..255 before converting, so 300 gives 255 and -5 gives
        /// 0. Doubles and floats round half to even. Decimals are not clamped: decimal.ToByte
        /// throws outside the range, and GetcTable turns that into a null slot.
        /// </summary>
        private object ResolveByte(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                double d;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                originalValue = d;
            }
            if (originalValue is Double)
            {
                double d = (double)originalValue;
                if (d > Byte.MaxValue) return Byte.MaxValue;
                if (d < Byte.MinValue) return Byte.MinValue;
                return Convert.ToByte(d);
            }
            if (originalValue is Single)
            {
                float d = (float)originalValue;
                if (d > Byte.MaxValue) return Byte.MaxValue;
                if (d < Byte.MinValue) return Byte.MinValue;
                return Convert.ToByte(d);
            }
            if (originalValue is Int32)
            {
                int d = (int)originalValue;
                if (d > Byte.MaxValue) return Byte.MaxValue;
                if (d < Byte.MinValue) return Byte.MinValue;
                return Convert.ToByte(d);
            }
            if (originalValue is Int16)
            {
                short d = (short)originalValue;
                if (d > Byte.MaxValue) return Byte.MaxValue;
                if (d < Byte.MinValue) return Byte.MinValue;
                return Convert.ToByte(d);
            }
            if (originalValue is Int64)
            {
                long d = (long)originalValue;
                if (d > Byte.MaxValue) return Byte.MaxValue;
                if (d < Byte.MinValue) return Byte.MinValue;
                return Convert.ToByte(d);
            }
            if (originalValue is decimal)
                return decimal.ToByte((decimal)originalValue);

            return null;
        }
        /// <summary>
        /// Same pattern for short: inputs are clamped to -32768..32767, so 40000 gives 32767, and
        /// fractional values round half to even. Decimals truncate and throw outside the range.
        /// </summary>
        private object ResolveShort(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                double d;
                if (!double.TryParse((string)originalValue, System.Globalization.NumberStyles.Any, originalCulture, out d))
                    return null;
                originalValue = d;
            }
            if (originalValue is Double)
            {
                double d = (double)originalValue;
                if (d >= Int16.MaxValue) return Int16.MaxValue;
                if (d <= Int16.MinValue) return Int16.MinValue;
                return Convert.ToInt16(d);
            }
            if (originalValue is Int32)
            {
                int d = (int)originalValue;
                if (d > Int16.MaxValue) return Int16.MaxValue;
                if (d < Int16.MinValue) return Int16.MinValue;
                return Convert.ToInt16(d);
            }
            if (originalValue is Single)
            {
                float d = (float)originalValue;
                if (d > Int16.MaxValue) return Int16.MaxValue;
                if (d < Int16.MinValue) return Int16.MinValue;
                return Convert.ToInt16(d);
            }
            if (originalValue is Int64)
            {
                long d = (long)originalValue;
                if (d > Int16.MaxValue) return Int16.MaxValue;
                if (d < Int16.MinValue) return Int16.MinValue;
                return Convert.ToInt16(d);
            }
            if (originalValue is Byte)
                return (short)((Byte)originalValue);
            if (originalValue is decimal)
                return decimal.ToInt16((decimal)originalValue);

            return null;
        }
        /// <summary>
        /// Only strings convert, through bool.TryParse, which accepts true or false in any letter
        /// case. Numbers such as 1 or 0, and unparseable strings, give null.
        /// </summary>
        private object ResolveBool(object originalValue, System.Globalization.CultureInfo originalCulture)
        {
            if (originalValue is String)
            {
                bool d;
                if (!bool.TryParse((string)originalValue, out d))
                    return null;
                return d;
            }
            return null;
        }

        /// <summary>
        /// Builds columns from the item type's public properties in GetProperties order. Nullable
        /// properties use their underlying type, List properties are skipped, and IList properties
        /// keep a column. A column list, when given, filters by the final column name, so requested
        /// names must already use the FieldValue renaming.
        /// </summary>
        public TableSchema GetTableSchema(List<FieldValue> _FieldValue, IEnumerable<System.Data.DataColumn> columns = null)
        {
            Dictionary<string, System.Data.DataColumn> dic = new Dictionary<string, System.Data.DataColumn>();
            if (columns != null)
            {
                foreach (System.Data.DataColumn col in columns)
                {
                    if (!dic.ContainsKey(col.ColumnName))
                    {
                        dic.Add(col.ColumnName, col);
                    }
                }
            }
            Type propertyType;
            SqlDbType sqlType;
            TableSchema tableSchema = new TableSchema(ProviderName, ProviderName, name, DateTime.MinValue, DateTime.MinValue, name, string.Empty);
            if (isView) tableSchema.Properties.Add("TableType", "VIEW");
            string colName;
            int size;
            DataColumn column;
            Assembly dataAssembly = Assembly.LoadFile(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + "ZendeskApi_v2_Net35.dll");

            Type objectType = dataAssembly.GetType(type);
            PropertyInfo[] properties = objectType.GetProperties();

            foreach (PropertyInfo prop in properties)
            {
                propertyType = prop.PropertyType;
                if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    propertyType = Nullable.GetUnderlyingType(prop.PropertyType);
                if (prop.PropertyType.IsGenericType && (prop.PropertyType.GetGenericTypeDefinition() == typeof(List<>)))
                    continue;

                // Overwritten on the next line by getColumnName, which starts from the same
                // normalized value.
                sqlType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(propertyType);

                colName = getColumnName(prop.Name, propertyType, out sqlType ,_FieldValue);

                if (columns == null || dic.ContainsKey(colName))
                {
                    size = FieldDefSize;
                    // Compared after renaming, so a mapped field renamed to Description also gets
                    // the larger size.
                    if (string.Equals(colName, "Description", StringComparison.OrdinalIgnoreCase))
                        size = DescriptionFieldDefSize;
                    column = new DataColumn(colName, colName, sqlType, size);
                    tableSchema.DataColumns.Add(column);
                }
            }
            return tableSchema;
        }
        /// <summary>
        /// Starts from the property name and its normalized SQL type. Each FieldValue whose
        /// FieldName matches the property name, ignoring case, replaces the name with its Name and
        /// the type with NVarChar, since mapped values become strings. The loop never stops early,
        /// so the last match wins. Example: property status with FieldName Status and Name
        /// StatusName yields column StatusName typed NVarChar.
        /// </summary>
        private string getColumnName(string propertyName, Type propertyType, out SqlDbType dataType,List<FieldValue> _FieldValue)
        {
            var name = propertyName;
            dataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(propertyType);
            foreach (var item in _FieldValue)
	        {
			 if (string.Equals(propertyName, item.FieldName, StringComparison.OrdinalIgnoreCase))
                {
                    dataType = SqlDbType.NVarChar;
                    name = item.Name;
                }
	        }
            

            return name;
        }
        /// <summary>
        /// For a mapped property, the value is unboxed as an int and looked up in that FieldValue's
        /// codes. With codes 1 and 2 named Open and Pending, 2 becomes Pending and an unknown 7
        /// becomes the string 7. A value that is not a boxed int, including null, throws here, and
        /// GetcTable stores null. Unmapped properties pass through unchanged.
        /// </summary>
        private object parseCulumnValue(string propertyName, object value, List<FieldValue> _FieldValue)
        {
            object newVal= value;
            foreach (var item in _FieldValue)
            {
                if (string.Equals(propertyName, item.FieldName, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.ValuesDics().ContainsKey((int)value))
                    {
                        newVal = item.ValuesDics()[(int)value];
                       
                    }
                    else
                    {
                        newVal = newVal.ToString();
                    }
                }
            }
            return newVal;

        }

    }
}
