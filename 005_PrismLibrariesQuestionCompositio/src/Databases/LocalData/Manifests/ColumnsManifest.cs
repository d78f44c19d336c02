/*
 * Declares a columns manifest whose DataColumns and Name getters both throw. Alongside it is a
 * sealed holder of string constants that name the columns of such a manifest: table, column,
 * dimension and level identifiers, other identifiers, measure, filter and timestamp flags, and
 * time-shift fields.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData.Manifests
{
    internal class ColumnsManifest : DBManifest
    {
        public ColumnsManifest()
            : base()
        {}

        public override QuestionComposition.Databases.DataColumnDictionary DataColumns
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override string Name
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }
    }

    internal sealed class ColumnsManifestColumns
    {
        /// <summary>
        /// The values are the stored column names, written with underscores.
        /// </summary>
        public const string TableID = "Table_ID",
            ColumnID = "Column_ID",
            DimensionID = "Dimension_ID",
            LevelID = "Level_ID",
            UalID = "Ual_ID",
            SqlID = "Sql_ID",
            IsMeasure = "IsMeasure",
            IsFiltered = "IsFiltered",
            IsTimeStamp = "IsTimeStamp",
            TimeShift = "Time_Shift",
            TimeShiftInterval = "Time_Shift_Interval";
    }
}
