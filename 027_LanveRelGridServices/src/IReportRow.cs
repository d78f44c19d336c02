/*
 * Exposes a report row only as two read-only counts, the total Count and CountVisibleFields, so
 * nothing can change a row through this interface.
 */
#region Using directives

#region .NET Framework 4


#endregion

#region Prism Enterprise Libraries

using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

#endregion

#region Prism Enterprise Common Runtime Libraries

using LanveRel.GridServices.Appearance;
using LanveRel.InformationSourceManager.DataFormatting;

#endregion

#endregion

namespace LanveRel.GridServices
{
    public interface IReportRow
    
    {
	    int Count {get;}
	    int CountVisibleFields {get;}
    }
}
