/*
 * Declares a translator class and a private nested class, each with only an empty constructor and
 * no fields or methods.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;


namespace Prism.Libraries.QuestionComposition.Databases.Translation {
    class NumericExpressionTranslator {
        public NumericExpressionTranslator() { }


        private class MeasuredValueTranslationInfo {
            public MeasuredValueTranslationInfo() { }
        }
        
    }
}
