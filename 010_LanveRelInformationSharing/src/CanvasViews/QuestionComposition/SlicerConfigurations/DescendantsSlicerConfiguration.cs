/*
 * Turns off both scaling flags and answers SlicerInputType.None for the input kind. Every other
 * flag and all three outlines are inherited unchanged from DefaultSlicerConfiguration.
 */
using System;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations;
using LanveRel.InformationSharing.Documents;


namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations
{
    #region Class: DescendantsSlicerConfiguration

    public class DescendantsSlicerConfiguration : DefaultSlicerConfiguration
    {
        public DescendantsSlicerConfiguration() { }

        /// <summary>
        /// Overrides the default's true, so neither axis can be scaled.
        /// </summary>
        public override Boolean AllowHorizontalScale
        {
            get
            {
                return false;
            }
        }

        public override Boolean AllowVerticalScale
        {
            get
            {
                return false;
            }
        }

        public override SlicerInputType InputType
        {
            get
            {
                // Replaces the default's SingleInput.
                return SlicerInputType.None;
            }
        }

    }

    #endregion
}
