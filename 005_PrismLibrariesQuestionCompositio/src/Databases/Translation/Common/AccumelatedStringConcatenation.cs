using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// this class allow you to accomlate many elements to be operated on by a string concatenation operator ,ex:
    /// 
    /// new AccumelatedStringConcatenation(sqlType);
    ///     .Add(Element1);
    ///     .Add(Element2);
    ///     .Add(Element3);
    ///     
    /// it will then return 
    /// 
    /// "Element1 + Element2 + Element3"
    /// </summary>
    public class AccumelatedStringConcatenation : AccumelatedBinaryOperator
    {
        /// <summary>
        /// Whatever the factory defines as "StringConcatenation" for this SQL type is used as the
        /// separator.
        /// </summary>
        public AccumelatedStringConcatenation(SqlType sqlType)
            : base(sqlType)
        {
           ISqlElementFactory sqlFactory = SqlSpecificElementFactory.getElementFactory(sqlType);


           BinaryOperator = sqlFactory.CreateElement("StringConcatenation");
        }
    }
}
