/*
 * Extends ICell with formatting: a data-bound style, a plain style and the point where its text is
 * shown, all settable, so a cell can be restyled or its text moved.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;

#endregion


#region Prism Enterprise Libraries

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

#endregion


#region Prism Enterprise Common Runtime Libraries

using LanveRel.InformationSourceManager.DataFormatting;

#endregion

#endregion

namespace LanveRel.GridServices.Matrix
{
    public interface IFormattedCell : ICell
    {
        DataBoundStyle DataBoundStyle {get;set;}
        Style Style { get; set; }
        Point DisplayedTextPosition { get; set; }
    }
}
