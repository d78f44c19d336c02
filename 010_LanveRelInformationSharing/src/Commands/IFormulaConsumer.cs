/*
 * Receiver that takes an updated calculated member and returns a boolean.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSharing.Commands
{
    public interface IFormulaConsumer
    {
        bool UpdateFormula(CalculatedMember member);
    }
}
