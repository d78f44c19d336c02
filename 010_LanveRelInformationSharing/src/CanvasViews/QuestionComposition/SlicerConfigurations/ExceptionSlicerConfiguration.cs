/*
 * Derives from DefaultSlicerConfiguration without overriding anything, so each flag, the input
 * type and all three outlines are exactly the default's; only the runtime type differs.
 */
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations
{
    #region Class: ExceptionSlicerConfiguration

    public class ExceptionSlicerConfiguration : DefaultSlicerConfiguration
    {
        public ExceptionSlicerConfiguration() { }
    }

    #endregion
}
