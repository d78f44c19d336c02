using System;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases {
  public abstract partial class AnalyticDatabase {
    // A provider may override how it converts a raw source value to the column type of the universal table
    // (GetUniversalTable); the result tells whether it worked or lost precision.
    protected virtual DataTypeCastResult CastToBigInt(object value, out long newValue) {
      newValue = 0;
      try { newValue = Convert.ToInt64(value, CultureInfo.InvariantCulture); return DataTypeCastResult.Success; }
      catch (Exception) { return DataTypeCastResult.Failure; }
    }

    protected virtual DataTypeCastResult CastToInt(object value, out object newValue) {
      newValue = null;
      try { newValue = Convert.ToInt32(value, CultureInfo.InvariantCulture); return DataTypeCastResult.Success; }
      catch (Exception) { return DataTypeCastResult.Failure; }
    }

    protected virtual DataTypeCastResult CastToSmallInt(object value, out object newValue) {
      newValue = null;
      try { newValue = Convert.ToInt16(value, CultureInfo.InvariantCulture); return DataTypeCastResult.Success; }
      catch (Exception) { return DataTypeCastResult.Failure; }
    }

    protected virtual DataTypeCastResult CastToDecimal(object value, out decimal newValue) {
      newValue = 0m;
      try { newValue = Convert.ToDecimal(value, CultureInfo.InvariantCulture); return DataTypeCastResult.Success; }
      catch (Exception) { return DataTypeCastResult.Failure; }
    }

    protected virtual DataTypeCastResult CastToNChar(object value, out string newValue) {
      newValue = Convert.ToString(value, CultureInfo.InvariantCulture);
      return DataTypeCastResult.Success;
    }

    protected virtual DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue) {
      newValue = DateTime.MinValue;
      try { newValue = Convert.ToDateTime(value, culture ?? CultureInfo.InvariantCulture); return DataTypeCastResult.Success; }
      catch (Exception) { return DataTypeCastResult.Failure; }
    }

    /// <summary>
    /// Reads the table through restrictions joined by operators. <see cref="DbRestriction"/> has no
    /// public constructor, so only an empty list can be given: the whole table is read.
    /// </summary>
    public IDbReader ExecuteTableReader(ITableSchema tableSchema, DbRestriction[] restrictions, BooleanOperator[] operators) {
      if (restrictions != null && Array.Exists(restrictions, r => r != null))
        throw new NotSupportedException("Table restrictions are not supported.");
      return ExecuteTableReader(tableSchema, false);
    }
  }
}
