/*
 * Declares a public enumeration with three values, functionToken, operatorToken and
 * identifierToken, which name three kinds of token: function, operator and identifier.
 */
#region Using directives

using ActiproSoftware.SyntaxEditor;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;

#endregion Using directives

namespace LanveRel.UALFormulaEditor
{
    #region UALSemanticParser

    public enum UALSemanticParserFunctions { functionToken, operatorToken, identifierToken }

    #endregion UALSemanticParser
}
