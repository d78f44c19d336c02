/*
 * Holder of a current selection, an assignable dictionary, that can be read or replaced.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    public interface IMemberSelector
    {
        AssignableDictionary CurrentSelection { get; set; }
    }
}
