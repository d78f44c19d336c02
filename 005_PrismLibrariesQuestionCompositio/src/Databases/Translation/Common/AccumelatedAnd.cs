using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// this class allow you to accomlate many elements to be operated on by an And operator ,ex:
    /// 
    /// new AccumelatedAnd(sqlType);
    ///     .Add(Element1);
    ///     .Add(Element2);
    ///     .Add(Element3);
    ///     
    /// it will then return 
    /// 
    /// "Element1 And Element2 And Element3"
    /// </summary>
    public class AccumelatedAnd : AccumelatedBinaryOperator
    {
        /// <summary>
        /// The text of the And operator comes from the element factory for the given SQL type.
        /// </summary>
        public AccumelatedAnd(SqlType sqlType)
            : base(sqlType)
        {
            ISqlElementFactory sqlFactory = SqlSpecificElementFactory.getElementFactory(sqlType);
            
            BinaryOperator = sqlFactory.CreateElement("And");
        }
    }
}
