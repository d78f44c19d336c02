/*
 * Translates an abstract SqlTable/column model into SQL Server element trees by overriding
 * selected steps of the SqlScripter base pipeline. Elements come from the shared
 * SqlServerElementFactory singleton, and several overrides post-process what the base produces.
 * String constants are wrapped in a sql_variant cast, and the divisor of a division is wrapped in
 * a NullIffZero element. Decimal casts get a "precision, scale" argument list, and AVG aggregates
 * are built over a decimal cast. TranslateSqlTable is the entry point and creates a fresh
 * generator for every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
  public class SqlServerScriptGenerator : SqlScripter
  {
    public SqlServerScriptGenerator()
    {
      this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
      this.sqlType = Databases.Translation.Common.SqlType.SqlServer;
      // Default decimal cast of precision 20 and scale 6. ColumnAggregationTranslator reads these
      // numbers when it builds AVG casts.
      this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(Databases.Translation.BaseColumnCast.Decimal, 20, 6);
    }

    #region Column Operation Translations

    protected override IElement ColumnConstantTranslator(object constantValue)
    {

      // Only a non-null constant whose base translation is a static string is wrapped in the
      // CastToSqlVariant element. Null and non-string constants fall through to the plain base
      // translation.
      if (constantValue != null)
      {
        IElement element = base.ColumnConstantTranslator(constantValue);
        if (element is IStaticStringElement)
        {
          IStaticStringElement strEl = (IStaticStringElement)element;
          IElement cast = ElementFactory.CreateElement("CastToSqlVariant");
          cast.Parameters[0].Value = strEl;
          return cast;
        }
      }

      return base.ColumnConstantTranslator(constantValue);
    }

    protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
    {
      IElement element = base.BinaryNumericTranslator(binaryNumeric, info);

      // Applies only to division results that are not static strings. Parameter 1 is taken as the
      // divisor and replaced by a NullIffZero element wrapping it, so "a / b" becomes a division
      // by NullIffZero(b).
      if (!(element is IStaticStringElement) && binaryNumeric.Operator == NumericOperator.Divide && element != null)
      {
        IElement rightHand = element.Parameters[1].Value;
        IElement nullIffZeroDivide = ElementFactory.CreateElement("NullIffZero");
        nullIffZeroDivide.Parameters[0].Value = rightHand;
        
        element.Parameters[1].Value = nullIffZeroDivide;
      }

      return element;
    }

    #endregion


    #region SqlTable translation
    protected override IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
    {
      // A table with no source table and no columns is a direct reference, so it becomes a Table
      // element and not a nested SELECT.
      if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
      {
        IElement tableElement = this.ElementFactory.CreateElement("Table");
        // With a schema, parameter 0 holds the schema name as an unquoted string, and tag 1 holds
        // the rendered text of a second Table element that carries only the table name.
        if (sqlTable.SchemaName != null && sqlTable.SchemaName != "")
        {
          IStaticStringElement tableNameElement = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
          tableNameElement.UseQuat = false;
          tableNameElement.Value = sqlTable.SchemaName;
          tableElement.Parameters[0].Value = tableNameElement;

          tableElement.Tags[0].Value = GetElementName(sqlTable.Name);

          IElement tElement=this.ElementFactory.CreateElement("Table");
          tElement.Tags[0].Value = GetElementName(sqlTable.Name);
          tableElement.Tags[1].Value = tElement.StringValue();
        }
        else
        {
          tableElement.Tags[0].Value = GetElementName(sqlTable.Name);
        }
        return tableElement;
      }

      ISelect selectElement = (ISelect)this.ElementFactory.CreateElement("Select");

      // RestrictRows of zero or less means no row limit.
      if (sqlTable.RestrictRows > 0)
      {
        selectElement.UseTop = true;
        selectElement.Top = sqlTable.RestrictRows;
      }

      selectElement.Distinct = sqlTable.IsDistinct;
      // Output columns are translated with aliases, while GROUP BY columns are translated without
      // them.
      selectElement.Columns = ColumnCollectionTranslator(sqlTable.Columns, true, new TranslationInfo(sqlTable));
      selectElement.GroupBy = ColumnCollectionTranslator(sqlTable.GroupBy, false, new TranslationInfo(sqlTable));
      OrderByUpdate(sqlTable.OrderBy, selectElement);
      selectElement.WhereClause = ExpressionTranslator(sqlTable.WhereClause, new TranslationInfo());

      if (!sqlTable.NoFromClause)
      {
        selectElement.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);
      }

      // Paging overrides any RestrictRows limit. For example, RestrictRows 100 with RowCount 20
      // and RowOffset 40 gives Top 20 and Offset 40. A RowOffset of 0 is accepted, but a RowCount
      // of 0 disables paging.
      if (sqlTable.PagingInfo != null && sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
      {
        selectElement.UseTop = true;
        selectElement.Top = sqlTable.PagingInfo.RowCount;

        selectElement.UseOffset = true;
        selectElement.Offset = sqlTable.PagingInfo.RowOffset;
      }

      // The finished select is handed to the union step, and whatever that returns becomes the
      // table's element.
      IElement unionWith = UnionWithTranslator(sqlTable, selectElement);

      return unionWith;
    }
    #endregion

    #region SqlColumn translation
    protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
    {
      // Only decimal casts are post-processed. Parameter 1 of the base cast is replaced with a ",
      // "-delimited precision/scale pair, so precision 20 and scale 6 render as "20, 6". Every
      // other cast type is returned unchanged from the base.
      if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
      {
        IElement decimalElement = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
        precision.Value = baseColumnCastInfo.Precision;
        IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
        scale.Value = baseColumnCastInfo.Scale;
        SqlElementsCollection decimalElementsCollection = new SqlElementsCollection();
        decimalElementsCollection.Delimiter = ", ";
        decimalElementsCollection.Add(precision);
        decimalElementsCollection.Add(scale);

        decimalElement.Parameters[1].Value = decimalElementsCollection;
        
        return decimalElement;
      }
      return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
    }  

    protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
    {
      IElement column = null;
      //Check if column is one of the fixed columns, if so, use its value.
      if (info.DataColumnsToValues != null)
      {
        foreach (KeyValuePair<IDataColumn, object> element in info.DataColumnsToValues)
        {
          IDataColumn dc = element.Key;
          object value = element.Value;
          if (sqlColumn.Name.Equals(dc.Name))
          {
            return this.ColumnConstantTranslator(value);
          }
        }
      }
      
      if (sqlColumn.NumericExpression != null)
      {
        //handle a numeric expression column
        IElement numericExpression = ExpressionTranslator(sqlColumn.NumericExpression, info);
        // The numeric expression is wrapped in this order: member modifiers, then time functions,
        // then aggregation, with each step's output feeding the next.
        IElement member = ColumnMemberFunctionModifiersTranslator(sqlColumn, numericExpression);
        IElement time = ColumnTimeFunctionsTranslator(sqlColumn, member);
        column = ColumnAggregationTranslator(sqlColumn, time);
      }
      else if (sqlColumn.IsConstant)
      {
        //handle a constant column
        IElement constant = ColumnConstantTranslator(sqlColumn.ConstantValue);
        // Constants are forced to the cast in the translation info before any aggregation is
        // applied.
        constant = ElementForcedCast(constant, info.BaseElementCastInfo);
        column = ColumnAggregationTranslator(sqlColumn, constant);
      }
      else
      {
        //handle a regular column
        column = ColumnBasicTranslator(sqlColumn, info);
      }

      // The alias is applied only when the caller asked for aliases, by wrapping the translated
      // column in a CalculatedColumn whose name is the alias.
      if (sqlColumn.Alias != null && sqlColumn.Alias != null && useAlias)
      {
        //handle the alias
        ICalculatedColumn calcColumn = (ICalculatedColumn)ElementFactory.CreateElement("CalculatedColumn");
        calcColumn.Value = column;
        calcColumn.Name = GetElementName(sqlColumn.Alias);
        return calcColumn;
      }
      else
        return column;
    }
    #endregion



    #region Inner SqlTable Translation

    protected override IElement InnerSqlTableTranslator(ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
    {
      IElement element = base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);        

      // This condition mirrors the plain-table branch of CreateSqlTableScriptElements. Inside a
      // numeric expression, the schema-name parameter that branch sets is cleared from the base
      // result.
      if (sqlTable != null && sqlTable.FromTable == null && sqlTable.Columns.Count == 0 && sqlTable.SchemaName != null && sqlTable.SchemaName != "" && this.inNumericExpression)
      {
        element.Parameters[0].Value = null;
      }
      return element;
    }

    #endregion
    protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
    {
      if (sqlColumn.Aggregation == ColumnAggregation.Avg)
      {
        // used decimal Cast for avg to avoid: 'Divide by zero error encountered'
        IElement decimalElement = ElementFactory.CreateElement("CastToDecimal");
        decimalElement.Parameters[0].Value = column;
        IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
        precision.Value = this.defualtBaseColumnCastInfo.Precision;
        IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
        scale.Value = this.defualtBaseColumnCastInfo.Scale;
        SqlElementsCollection decimalElementsCollection = new SqlElementsCollection();
        decimalElementsCollection.Delimiter = ", ";
        decimalElementsCollection.Add(precision);
        decimalElementsCollection.Add(scale);

        decimalElement.Parameters[1].Value = decimalElementsCollection;

        IElement aggElement = ElementFactory.CreateElement("Average");
        aggElement.Parameters[0].Value = decimalElement;

        return aggElement;
      }

      return base.ColumnAggregationTranslator(sqlColumn, column);
    }

    public static string TranslateSqlTable(ISqlTable sqlTable)
    {
      // A fresh generator is created for each call, but they all share the singleton element
      // factory and its cache.
      SqlServerScriptGenerator translator = new SqlServerScriptGenerator();

      return translator.GenerateScript(sqlTable);
    }
  }
}
