using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// this class allow you to accomlate many elements to be operated on by an Or operator ,ex:
    /// 
    /// new AccumelatedOr(sqlType);
    ///     .Add(Element1);
    ///     .Add(Element2);
    ///     .Add(Element3);
    ///     
    /// it will then return 
    /// 
    /// "Element1 Or Element2 Or Element3"
    /// </summary>
    public class AccumelatedOr : AccumelatedBinaryOperator
    {
        /// <summary>
        /// The text of the Or operator comes from the element factory for the given SQL type.
        /// </summary>
        public AccumelatedOr(SqlType sqlType)
            : base(sqlType)
        {
            ISqlElementFactory sqlFactory = SqlSpecificElementFactory.getElementFactory(sqlType);
            BinaryOperator = sqlFactory.CreateElement("Or");
        }

    }
}
