/*
 * Describes one table column: its name and alias, its SQL Server data type, sizes, precision and
 * scale, an optional SQL expression, flags that classify its type, its CLR type and its extended
 * properties.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDataColumn : IDictionaryElement, IDisposable {
        string Name { get; set; }
        string Alias { get; set; }
        System.Data.SqlDbType DataType { get; set; }
        int DataSize { get; }
        int DataRealSize { get; }
        int NumericPrecision { get; }
        int NumericScale { get; }
        /// <summary>
        /// Expression holds an ISqlColumn; ITableSchema.AddCalculatedColumn takes the same kind of
        /// expression to define a computed column.
        /// </summary>
        ISqlColumn Expression { get; set; }
        bool IsPrimaryKey { get; }
        bool IsText { get; }
        bool IsDateTime { get; }
        bool IsNumeric { get; }
        bool IsFloatingPoint { get; }
        bool IsUnicode { get; }
        bool IsAttribute { get; }
        Type NativeType { get; }
        IExtendedPropertyDictionary ExtendedProperties { get; }
    }
}
