/*
 * Keeps the default outlines and most flags but allows vertical scaling, which no other
 * configuration class here does. It also hides the expand/collapse button and answers
 * SlicerInputType.None for the input kind.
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
    #region Class: MemberSlicerConfiguration

    public class MemberSlicerConfiguration : DefaultSlicerConfiguration
    {
        public MemberSlicerConfiguration() { }

        #region ISlicerConfiguration Members

        /// <summary>
        /// The default answers false; together with the inherited horizontal flag, both axes can
        /// scale.
        /// </summary>
        public override Boolean AllowVerticalScale
        {
            get
            {
                return true;
            }
        }

        public override Boolean ShowExpandCollapseButton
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
                return SlicerInputType.None;
            }
        }

        #endregion
    }

    #endregion
}
