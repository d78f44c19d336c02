/*
 * Adds placement to a report element: a location and offset, own and total width and height, and a
 * layout direction. Its anchor is itself a layout element, so anchors can form chains, and
 * RestartLayout is the one call declared.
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
    public interface IReportLayoutElement : IReportElement
    
    {
	    //properties
	    ReportPoint Location {get;}
	    ReportPoint Offset {get;}

	    int Width {get;}
	    int Height {get;}
	    int TotalWidth {get;}
	    int TotalHeight {get;}

        // behavior
        LayoutDirection Direction {get;set;}
        IReportLayoutElement Anchor {get;set;}

	    void RestartLayout();
    }
}
