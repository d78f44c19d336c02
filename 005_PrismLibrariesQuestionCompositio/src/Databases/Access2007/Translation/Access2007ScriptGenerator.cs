/*
 * Translates a code-model table into a tree of script elements and renders it as SQL text,
 * building on SqlScripter with a few engine-specific overrides. CreateSqlTableScriptElements fills
 * a Select element from the table's columns, grouping, ordering, filter, FROM source, distinct
 * flag and paging, then passes it to UnionWithTranslator. The column translation it starts can
 * reach ColumnAggregationTranslator, which sets the useDistinctFroBaseSelect field that the same
 * method reads a few steps later. Divisions, decimal casts and string constants are rewritten into
 * extra wrapper elements on the way through. StaticNumericElement and StaticStringElement are leaf
 * elements that render a literal and copy themselves, either fully or while recording referenced
 * clones.
 */
using System;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation;


namespace Prism.Libraries.QuestionComposition.Databases.Access2007.Translation
{
    public class Access2007ScriptGenerator : SqlScripter
    {
        #region Init

        /// <summary>
        /// Sets the element factory, SQL dialect and default base-column cast (decimal, precision
        /// 20, scale 6) that the inherited translation methods read. The distinct flag starts false
        /// and only a DistinctCount aggregation raises it.
        /// </summary>
        public Access2007ScriptGenerator()
        {
            this.elementFactory = Access2007ElementFactory.getSqlServerElementFactory(); 

            this.sqlType = Prism.Libraries.QuestionComposition.Databases.Translation.Common.SqlType.SqlServer;

            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);

            this.useDistinctFroBaseSelect = false;

        
        }

        #endregion

        #region Properties

        #region Private Fields

        /// <summary>
        /// ColumnAggregationTranslator sets this to true when it meets a DistinctCount column, and
        /// nothing here resets it, so it stays on for every later table this instance translates.
        /// TranslateSqlTable avoids carry-over by creating a new instance for each call.
        /// </summary>
        private bool useDistinctFroBaseSelect;

        #endregion

        #endregion

        #region Methods

        #region Protected methods

        /// <summary>
        /// Create script elements for the given code model table
        /// </summary>
        /// <param name="sqlTable"></param>
        /// <param name="nestedLevel"></param>
        /// <returns></returns>
        protected override IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
        {

            // Different db engines might return different element structure (for optimization or functionality)
            // According to the DataManager Type the code model object should be translated into the relevant elements structure
            ISelect selectElement = (ISelect)this.ElementFactory.CreateElement("Select");

            // Columns
            selectElement.Columns = this.ColumnCollectionTranslator(sqlTable.Columns, true, new TranslationInfo(sqlTable));

            // GroupBy 
            selectElement.GroupBy = this.ColumnCollectionTranslator(sqlTable.GroupBy, false, new TranslationInfo(sqlTable));
     
            // OrderBy
            this.OrderByUpdate(sqlTable.OrderBy, selectElement);

            // the where clause
            selectElement.WhereClause = this.ExpressionTranslator(sqlTable.WhereClause, new TranslationInfo());

            // Condition state how to draw the table selection in the FROM statement
            selectElement.SructedTableName = this.SelectFromTableTranslator(sqlTable, nestedLevel);

            // Result distinction
            if (sqlTable.IsDistinct || (this.useDistinctFroBaseSelect && sqlTable.FromTable.FromTable == null && sqlTable.FromTable.Columns.Count == 0))
            {
                // Distinct is forced either by the table itself or when a DistinctCount column was
                // translated and the source is a base table, meaning its FromTable has no
                // FromTable of its own and no columns. The flag test depends on the Columns step
                // above running first in this method, because that step is where
                // ColumnAggregationTranslator raises the flag. Moving the column translation below
                // this test could drop the DISTINCT for the current table.
                selectElement.Distinct = true;
            }


            // Paging
            if (sqlTable.PagingInfo != null && sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
            {
                // Paging applies only with a positive row count and a non-negative offset.
                // RowCount 10 with RowOffset 0 gives Top 10 and Offset 0, while RowCount 0 or
                // RowOffset -1 leaves the select unpaged.
                selectElement.UseTop = true;
                selectElement.Top = sqlTable.PagingInfo.RowCount;
                selectElement.UseOffset = true;
                selectElement.Offset = sqlTable.PagingInfo.RowOffset;
            }

            // The finished select goes through UnionWithTranslator and its result is returned, so
            // callers may receive an element that wraps the select rather than the select itself.
            IElement returnValue = this.UnionWithTranslator(sqlTable, selectElement);

            return returnValue;
        }

        /// <summary>
        /// When the base translator renders a constant as a static string element, that element
        /// becomes the first parameter of a new CastToSqlVariant element. Null constants and
        /// non-string results fall through to a fresh call of the base translator.
        /// </summary>
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            if (constantValue != null)
            {
                IElement constElement = base.ColumnConstantTranslator(constantValue);
                if (constElement is IStaticStringElement)
                {
                    IStaticStringElement element = (IStaticStringElement)constElement;

                    IElement castElement = this.ElementFactory.CreateElement("CastToSqlVariant");

                    castElement.Parameters[0].Value = (IElement)element;

                    return castElement;
                }
            }

            return base.ColumnConstantTranslator(constantValue);
        }

        /// <summary>
        /// For division, the element at parameter index 1 of the translated expression is wrapped
        /// in a NullIffZero element and put back in the same slot, so a / b becomes a /
        /// NullIffZero(b) in the element tree. Static-string results, other operators and a null
        /// result are returned untouched.
        /// </summary>
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement element = base.BinaryNumericTranslator(binaryNumeric, info);
            if (!(element is IStaticStringElement))
            {
                if (binaryNumeric.Operator == NumericOperator.Divide)
                {
                    if (element != null)
                    {
                        IElement firstParamenter = element.Parameters[1].Value;
                        IElement nullIfZeroElement = this.ElementFactory.CreateElement("NullIffZero");
                        nullIfZeroElement.Parameters[0].Value = firstParamenter;
                        element.Parameters[1].Value = nullIfZeroElement;
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Decimal casts reuse the base cast element but replace its parameter at index 1 with a
        /// comma-separated precision and scale pair. With the default cast info this renders as
        /// "20, 6". Other cast kinds are left to the base class.
        /// </summary>
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement castElement = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                IStaticNumericElement precisionElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionElement.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement scaleElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleElement.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection columnTypeCollection = new SqlElementsCollection();
                columnTypeCollection.Delimiter = ", ";
                columnTypeCollection.Add(precisionElement);
                columnTypeCollection.Add(scaleElement);

                castElement.Parameters[1].Value =  columnTypeCollection;
                return castElement;
            }
            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }

        /// <summary>
        /// A DistinctCount column becomes a plain Count over the column. The distinctness moves to
        /// the select by raising useDistinctFroBaseSelect, which CreateSqlTableScriptElements
        /// checks after its column translation. Every other aggregation goes to the base class.
        /// </summary>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn,IElement column)
        {
            if (sqlColumn.Aggregation == ColumnAggregation.DistinctCount)
            {
                this.useDistinctFroBaseSelect = true;
                IElement countElement = this.ElementFactory.CreateElement("Count");
                countElement.Parameters[0].Value = column;
                return countElement;
            }

            return base.ColumnAggregationTranslator(sqlColumn, column);
        }
       
        /// <summary>
        /// Entry point that creates a new generator for each call, so the distinct flag starts
        /// false and no state carries over between tables.
        /// </summary>
        public static String TranslateSqlTable(ISqlTable sqlTable)
        {
            Access2007ScriptGenerator engine = new Access2007ScriptGenerator();
            return engine.GenerateScript(sqlTable);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Leaf element holding a numeric literal as an untyped object, rendered through
    /// Helpers.FormatStaticNumber.
    /// </summary>
    public sealed class StaticNumericElement : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement
    {
        #region Init
        internal StaticNumericElement(System.Object val, System.String name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }

        #endregion

        #region Properties
        public object Value
        {
            get
            {
                return this.val;
            }
            set
            {
                this.val = value;
            }
        }

        private Object val;
        #endregion

        #region Methods
        #region Public methods

        public override System.String StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(this.Value);
        }

        /// <summary>
        /// Builds a deep copy. Each parameter is recreated with the same name, type, optional and
        /// structure settings, and its value is cloned through ICloneable. Tags are recreated with
        /// their values assigned, not cloned. Element properties are copied last, after the
        /// constructor has set Type, so the source's Type wins.
        /// </summary>
        public override System.Object Clone()
        {
            StaticNumericElement clone = new StaticNumericElement(this.val, this.Name);

            //Parameters and tags
            for (int i = 0; i < base.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(base.Parameters[i].Name, base.Parameters[i].Type);
                parameter.Optional = base.Parameters[i].Optional;
                parameter.Structure = base.Parameters[i].Structure;
                if (base.Parameters[i].Value != null)
                    parameter.Value = (IElement)((ICloneable)base.Parameters[i].Value).Clone();
                clone.Parameters.Add(parameter);
            }

            for (int i = 0; i < base.Tags.Count; i++)
            {
                Tag tag = new Tag(base.Tags[i].Name);
                tag.Value = base.Tags[i].Value;
                clone.Tags.Add(tag);
            }

            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;
            clone.TypesExplorer = TypesExplorer;

            return clone;
        }



        /// <summary>
        /// Makes the same copy as Clone, but child values are copied through ReferencesClone with
        /// the same list and index, so the whole subtree takes part. If this original is a key in
        /// index, its clone is appended to referencesList, which lets the caller collect the copies
        /// of the elements it marked.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticNumericElement clone = new StaticNumericElement(this.val, this.Name);


            //Parameters and tags
            for (int i = 0; i < base.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(base.Parameters[i].Name, base.Parameters[i].Type);
                parameter.Optional = base.Parameters[i].Optional;
                parameter.Structure = base.Parameters[i].Structure;
                if (base.Parameters[i].Value != null)
                    parameter.Value = (IElement)base.Parameters[i].Value.ReferencesClone(referencesList, index);
                clone.Parameters.Add(parameter);
            }

            for (int i = 0; i < base.Tags.Count; i++)
            {
                Tag tag = new Tag(base.Tags[i].Name);
                tag.Value = base.Tags[i].Value;
                clone.Tags.Add(tag);
            }

            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;
            clone.TypesExplorer = TypesExplorer;

            //Handle reference
            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }

            return clone;
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Leaf element holding a string literal. Quoting is on by default and can be turned off
    /// through UseQuat or the public useQuote field, which share the same storage.
    /// </summary>
    public sealed class StaticStringElement : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement
    {
        #region Init
        internal StaticStringElement(String val, String name)
        {
            this.val = val;
            this.Type = "StaticStringElement";
            this.Name = name;
            this.useQuote = true;
        }

        #endregion

        #region Properties

        public String Value
        {
            get
            {
                return this.val;
            }
            set
            {
                this.val = value;
            }
        }
        public bool UseQuat
        {
            get
            {
                return this.useQuote;
            }
            set
            {
                this.useQuote = value;
            }
        }

        private String val;
        public bool useQuote;
        #endregion

        #region Methods
        #region Public methods

        /// <summary>
        /// With quoting on, each single quote is doubled and the result is wrapped in single
        /// quotes, so it's becomes 'it''s'. A null value becomes an empty builder and renders as
        /// ''. With quoting off the value is returned as is.
        /// </summary>
        public override System.String StringValue()
        {
            StringBuilder returnValue = new StringBuilder(this.Value);
            if (useQuote)
            {
                returnValue.Replace("'", "''");
                return "'" + returnValue.ToString() + "'";
            }
            return returnValue.ToString();
        }

        public override System.Object Clone()
        {
            StaticStringElement clone = new StaticStringElement(this.val, this.Name);

            //Parameters and tags
            for (int i = 0; i < base.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(base.Parameters[i].Name, base.Parameters[i].Type);
                parameter.Optional = base.Parameters[i].Optional;
                parameter.Structure = base.Parameters[i].Structure;
                if (base.Parameters[i].Value != null)
                    parameter.Value = (IElement)((ICloneable)base.Parameters[i].Value).Clone();
                clone.Parameters.Add(parameter);
            }

            for (int i = 0; i < base.Tags.Count; i++)
            {
                Tag tag = new Tag(base.Tags[i].Name);
                tag.Value = base.Tags[i].Value;
                clone.Tags.Add(tag);
            }

            // The constructor always turns quoting on, so the source's setting must be copied
            // here, or an unquoted element would clone into a quoted one.
            clone.useQuote = useQuote;

            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;
            clone.TypesExplorer = TypesExplorer;

            return clone;
        }

        
        /// <summary>
        /// Mirrors the numeric element's ReferencesClone and also carries over the quoting setting.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticStringElement clone = new StaticStringElement(this.val, this.Name);


            //Parameters and tags
            for (int i = 0; i < base.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(base.Parameters[i].Name, base.Parameters[i].Type);
                parameter.Optional = base.Parameters[i].Optional;
                parameter.Structure = base.Parameters[i].Structure;
                if (base.Parameters[i].Value != null)
                    parameter.Value = (IElement)base.Parameters[i].Value.ReferencesClone(referencesList, index);
                clone.Parameters.Add(parameter);
            }

            for (int i = 0; i < base.Tags.Count; i++)
            {
                Tag tag = new Tag(base.Tags[i].Name);
                tag.Value = base.Tags[i].Value;
                clone.Tags.Add(tag);
            }

            clone.useQuote = useQuote;

            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;
            clone.TypesExplorer = TypesExplorer;

            //Handle reference
            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }

            return clone;
        }

        #endregion


        #endregion
    }
}
