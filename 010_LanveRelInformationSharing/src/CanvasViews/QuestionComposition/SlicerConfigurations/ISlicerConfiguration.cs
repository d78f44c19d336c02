/*
 * Describes how a slicer element is drawn and laid out: which header, footer, caption and buttons
 * appear, what input it takes, whether it may scale horizontally or vertically, and the outline
 * paths built for a given owner element.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations
{
    public interface ISlicerConfiguration
    {
        bool DrawFooter { get; }
        bool DrawHeader { get; }
        
        bool ShowCaption { get; }
        bool ShowControlBox { get; }
        bool ShowCloseButton { get; }
        bool ShowSaveButton { get; }
        bool ShowExpandCollapseButton { get; }

        SlicerInputType InputType { get; }

        bool AllowHorizontalScale { get; }
        bool AllowVerticalScale { get; }

        GraphicsPath CreateInnerPath(SlicerElementBase owner);
        GraphicsPath CreateGraphicsPath(SlicerElementBase owner);
        GraphicsPath CreateHeaderPath(SlicerElementBase owner);
    }
}
