/*
 * Rebuilds a SqlColumn from the attributes SqlColumnWriter writes, reading them by the writer's
 * own name constants. Enums are parsed from integer text, and a constant is converted back from
 * its string form using the type name stored beside it.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization
{
    public class SqlColumnReader : GenericReader
    {

        protected override object ReadContent(System.Collections.Specialized.NameValueCollection startElementAttributes)
        {
            String name = startElementAttributes[SqlColumnWriter.A_NAME];
            String alias = startElementAttributes[SqlColumnWriter.A_ALIAS];
            String tableName = startElementAttributes[SqlColumnWriter.A_TABLENAME];

            // Aggregation, Type and IsConst must be present: a missing attribute reads as null and
            // the Parse call throws. A stored "2" becomes the enum member whose value is 2.
            ColumnAggregation aggregation = (ColumnAggregation)int.Parse(startElementAttributes[SqlColumnWriter.A_AGGREGATION]);
            ColumnType type = (ColumnType)int.Parse(startElementAttributes[SqlColumnWriter.A_TYPE]);
            Boolean isConstant = Boolean.Parse(startElementAttributes[SqlColumnWriter.A_ISCONSTANT]);

            Object constantValue = null;
            if (isConstant)
            {
                String constValueType = startElementAttributes[SqlColumnWriter.A_CONSTANTVALUETYPE];
                if (constValueType != SqlColumnWriter.NULL)
                {
                    // The writer stores Type.FullName without an assembly name, which Type.GetType
                    // resolves only in the calling assembly or the core library; otherwise every
                    // loaded assembly is searched.
                    Type type2 = Type.GetType(constValueType);
                    if (type2 == null)
                        type2 = FindLoadedType(constValueType);
                    try
                    {
                        // Prevents FormatException
                        constantValue = Convert.ChangeType(startElementAttributes[SqlColumnWriter.A_CONSTANTVALUE], type2);
                    }
                    catch (Exception)
                    {
                        // Reached when Convert.ChangeType fails, e.g. for Guid, which lacks
                        // IConvertible; the type's TypeConverter then parses the text. If that
                        // also fails, ConstantValue stays null.
                        try
                        {
                            constantValue = TypeDescriptor.GetConverter(type2).ConvertFromString(startElementAttributes[SqlColumnWriter.A_CONSTANTVALUE]);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            return new SqlColumn(name, null, null)
            {
                Alias = alias,
                Aggregation = aggregation,
                IsConstant = isConstant,
                ConstantValue = constantValue,
                Type = type,
                TableName = tableName
            };
        }

        /// <summary>
        /// Returns the first match in GetAssemblies order, or null when no loaded assembly defines
        /// the name.
        /// </summary>
        private static Type FindLoadedType(String fullName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type found = assembly.GetType(fullName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
