/*
 * For each dimension base column, keeps the time data column that came with the dimension having
 * the most levels, so that each base column yields one calculated time column.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    /// <summary>
    /// A uility class that has a dictionary for the calculated time columns of each question.
    /// </summary>
    public class CalculatedTimeColumns
    {
        /// <summary>
        /// Base column name mapped to the highest Levels.Count - 1 seen so far, used to decide
        /// whether a later column replaces the stored one.
        /// </summary>
        Dictionary<string, int> timeCalcColsLevelsCount = new Dictionary<string, int>();
        /// <summary>
        /// Base column name mapped to the data column kept for it; its keys always match those of
        /// timeCalcColsLevelsCount.
        /// </summary>
        Dictionary<string, Prism.Libraries.QuestionComposition.Databases.DataColumn> timeCalcColsNameToDC = new Dictionary<string, Prism.Libraries.QuestionComposition.Databases.DataColumn>();

        public CalculatedTimeColumns()
        {
            timeCalcColsNameToDC = new Dictionary<string, Prism.Libraries.QuestionComposition.Databases.DataColumn>();
            timeCalcColsLevelsCount = new Dictionary<string, int>();
        }

        public void AddCalculatedTimeColumn(Prism.Libraries.QuestionComposition.Databases.DataColumn dateTimeCreatorDataColumn, IDimension slicerDimension)
        {
            int currLevelCount = -1;
            // The first call for a base column stores its column. For example, three levels stores
            // 2; a later dimension with five levels stores 4 and replaces the column; one with
            // four levels is ignored.
            if (!timeCalcColsLevelsCount.TryGetValue(slicerDimension.BaseColumn, out currLevelCount))
            {
                currLevelCount = slicerDimension.Levels.Count - 1;
                timeCalcColsLevelsCount.Add(slicerDimension.BaseColumn, currLevelCount);
                timeCalcColsNameToDC.Add(slicerDimension.BaseColumn, dateTimeCreatorDataColumn);
            }
            else
            {
                // The test is strict, so on a tie the column stored first is kept.
                if (currLevelCount < slicerDimension.Levels.Count - 1)
                {
                    timeCalcColsLevelsCount[slicerDimension.BaseColumn] = slicerDimension.Levels.Count - 1;
                    timeCalcColsNameToDC[slicerDimension.BaseColumn] = dateTimeCreatorDataColumn;
                }
            }
        }

        /// <summary>
        /// Builds a new list holding one column per base column, so changing the list leaves the
        /// dictionaries untouched.
        /// </summary>
        public List<IDataColumn> GetCalculatedTimeColumns()
        {
            List<IDataColumn> timeCalculatedColumns = new List<IDataColumn>();
            foreach (KeyValuePair<string, Prism.Libraries.QuestionComposition.Databases.DataColumn> item in this.timeCalcColsNameToDC)
            {
                Prism.Libraries.QuestionComposition.Databases.DataColumn dc = item.Value;
                timeCalculatedColumns.Add(dc);
            }
            return timeCalculatedColumns;
        }
    }
}
