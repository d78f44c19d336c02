/*
 * Holds the result of translating a member function: the SqlTable it yields, a flag marking that
 * table as simple, and a map from string keys to SqlColumn objects. The flag starts false and only
 * changes when a caller sets it, and the map starts empty.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.Writers;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public class MemberFunctionTranslationInfo
    {
        private SqlTable result;
        private Boolean isSimple;
        private Dictionary<String, SqlColumn> expressionColumns;

        public MemberFunctionTranslationInfo(SqlTable result)
        {
            this.result = result;
            this.isSimple = false;
            this.expressionColumns = new Dictionary<String, SqlColumn>();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers fill and read it directly; adding a
        /// key that is already present throws.
        /// </summary>
        public Dictionary<String, SqlColumn> ExpressionColumns
        {
            get
            {
                return this.expressionColumns;
            }
        }

        public SqlTable Result
        {
            get
            {
                return this.result;
            }
        }



        public Boolean IsSimpleTable
        {
            get
            {
                return this.isSimple;
            }

            set
            {
                this.isSimple = value;
            }
        }
    }
}
