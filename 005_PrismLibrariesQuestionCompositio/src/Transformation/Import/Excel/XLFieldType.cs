/*
 * Value types for spreadsheet import columns: whole numbers, decimals, text or date-time.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Transformation.Import.Excel
{
    public enum XLFieldType { WholeNumbers, DecimalNumbers, Text, DateTime };
}
