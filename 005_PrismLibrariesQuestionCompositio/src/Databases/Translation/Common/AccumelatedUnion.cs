using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// this class allow you to accomlate many elements to be operated on by an Union operator ,ex:
    /// 
    /// new AccumelatedUnion(sqlType);
    ///     .Add(Element1);
    ///     .Add(Element2);
    ///     .Add(Element3);
    ///     
    /// it will then return 
    /// 
    /// "Element1 Union All Element2 Union All Element3"
    /// </summary>
    public class AccumelatedUnion : AccumelatedBinaryOperator
    {
        /// <summary>
        /// Defaults to true, so the one-argument constructor always creates the UnionAll element.
        /// </summary>
        private bool useAll = true;

        public AccumelatedUnion(SqlType sqlType)
            : base(sqlType)
        {
            ISqlElementFactory sqlFactory = SqlSpecificElementFactory.getElementFactory(sqlType);
            if (useAll)
            {
                BinaryOperator = sqlFactory.CreateElement("UnionAll");
            }
            else
            {
                BinaryOperator = sqlFactory.CreateElement("Union");
            }
        }


        /// <summary>
        /// Passing false creates the plain Union element, which is rendered as the separator
        /// between the parts.
        /// </summary>
        public AccumelatedUnion(bool useAll, SqlType sqlType)
            : base(sqlType)
        {
            ISqlElementFactory sqlFactory = SqlSpecificElementFactory.getElementFactory(sqlType);

            if (useAll)
            {
                BinaryOperator = sqlFactory.CreateElement("UnionAll");
            }
            else
            {
                BinaryOperator = sqlFactory.CreateElement("Union");
            }

            this.useAll = useAll;
        }
    }
}
