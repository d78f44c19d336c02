/*
 * Defines two holders used while slicers are translated into SQL tables. TableTranslation ties a
 * translated element to its SqlTable and to the columns private to it, and adds a set of active
 * columns that starts empty plus a null-separation flag. SlicerTranslationInfo carries a result
 * table with flags that mark it as a simple or an expression table.
 */
using System;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Graphs;

using Prism.Libraries.QuestionComposition.Databases.Translation;


using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    class TableTranslation
    {
        SqlTable table;
        SqlColumnCollection privateColumns;
        SqlColumnCollection activeColumns;
        IAssignable slicer;
        bool isNullSeparated;
        

        /// <summary>
        /// Table and private columns are required and throw ArgumentNullException when null, while
        /// the translated element may be null. Active columns start as a new empty collection owned
        /// by this object, and IsNullSeparated starts false.
        /// </summary>
        public TableTranslation(IAssignable translatedElement, SqlTable table, SqlColumnCollection privateColumns)
		{
            if (table == null)
			{
                throw new ArgumentNullException("table");
            }
            if (privateColumns == null)
			{
                throw new ArgumentNullException("privateColumns");
            }
			
            this.slicer = translatedElement;
            this.table = table;
            this.privateColumns = privateColumns;
            this.activeColumns = new SqlColumnCollection();
            this.isNullSeparated = false;			
        }
        
        /// <summary>
        /// Table, PrivateColumns and ActiveColumns have no setters, so after construction only the
        /// contents of the column collections can change.
        /// </summary>
        public SqlTable Table
        {
            get { return table; }
        }

        public SqlColumnCollection PrivateColumns
        {
            get { return privateColumns; }
        }

        public SqlColumnCollection ActiveColumns
        {
            get { return activeColumns; }
        }

        public IAssignable TranslatedElement
        {
            get { return slicer; }
        }


        public bool IsNullSeparated
        {
            get { return isNullSeparated; }
            set { isNullSeparated = value; }
        }        
    }


    public class SlicerTranslationInfo
    {
        SqlTable resultTable;
        bool isSimpleTable;
        bool isExpressionTable;

        /// <summary>
        /// Both flags start false, and the result table is stored as given, even when null.
        /// </summary>
        public SlicerTranslationInfo(SqlTable resultTable)
        {
            this.resultTable = resultTable;            
            this.isSimpleTable = false;
            this.IsExpressionTable = false;
        }

        public SqlTable ResultTable
        {
            get { return resultTable; }
            // Only code in this assembly can replace the result table.
            internal set { resultTable = value; }
        }

        public bool IsSimpleTable
        {
            get { return isSimpleTable; }
            set { isSimpleTable = value; }
        }

        public bool IsExpressionTable
        {
            get { return isExpressionTable; }
            set { isExpressionTable = value; }
        }
    }
}
