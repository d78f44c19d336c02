/*
 * Declares a forward reader over tabular results: Read advances to the next row. Each field can be
 * reached by index or by name through typed getters, attribute lookups and null checks. The reader
 * also exposes its table schema and the underlying ADO.NET reader or DataTable.
 */
using System;
using System.Data;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDbReader {
        bool Read();
        void Close();
        ITableSchema TableSchema { get; set; }
        int FieldCount { get; }
        int RowCount { get; }
        bool HasRows { get; }
        /// <summary>
        /// GetFieldName and GetFieldOrdinal convert between a field's position and its name, which
        /// matches the index and name forms of every getter below.
        /// </summary>
        string GetFieldName(int index);
        int GetFieldOrdinal(string name);

        object GetValue(int index);
        object GetValue(string name);
        /// <summary>
        /// GetAttribute reads a named attribute of a field rather than the field's value.
        /// </summary>
        object GetAttribute(string attrName, int index);
        object GetAttribute(string attrName, string name);

        string GetString(int index);
        string GetString(string name);
        Int16 GetInt16(int index);
        Int16 GetInt16(string name);
        int GetInt32(int index);
        int GetInt32(string name);
        long GetInt64(int index);
        long GetInt64(string name);
        DateTime GetDateTime(int index);
        /// <summary>
        /// These overloads take an explicit CultureInfo for the date conversion instead of relying
        /// on a default.
        /// </summary>
        DateTime GetDateTime(int index, CultureInfo culture);
        DateTime GetDateTime(string name);
        DateTime GetDateTime(string name, CultureInfo culture);
        bool GetBool(int index);
        bool GetBool(string name);
        double GetDouble(int index);
        double GetDouble(string name);
        decimal GetDecimal(int index);
        decimal GetDecimal(string name);
        bool IsNull(int index);
        bool IsNull(string name);

        IDataReader DataReader { get; }
        DataTable DataTable { get; }
    }
}
