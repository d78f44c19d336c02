/*
 * A named report element whose Parent is of the same interface type, so elements can link into a
 * tree walked upward from any node.
 */
#region Using directives

#region .NET Framework 4


#endregion


#region Prism Enterprise Libraries

using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

#endregion


#region Prism Enterprise Reporting Data Libraries

using LanveRel;
using LanveRel.InformationSourceManager.DataFormatting;

#endregion

#endregion

namespace LanveRel.GridServices
{
    public interface IReportElement
    {
        string Name { get; set; }
        IReportElement Parent { get; set; }	
    }
}
