/*
 * Builds a calculated total range attached to a SlicerRange, taking its level from the slicer's
 * first level and its layout direction from that slicer, and keeps a formula string that callers
 * can read or replace.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
    public class CalculationRange : MemberRange
    {

        protected string formula;
        /// <summary>
        /// The base call reads element zero of GetLevels(), so a slicer without levels fails here.
        /// </summary>
        public CalculationRange(string caption, string formula, SlicerRange slicerRange)
            : base(caption, "calc" + Guid.NewGuid().ToString(), null, (slicerRange.DimensionRange.Children[((Prism.Libraries.QuestionComposition.Data.IMetadataElement)slicerRange.Slicer.GetLevels()[0]).UniqueName] as LanveRel.GridServices.LevelRange), slicerRange)
        {
            this.key = "calc " + Guid.NewGuid().ToString();
            this.levelRange = levelRange;
            this.slicerRange = slicerRange;
            this.formula = formula;
            width = 1;
            height = 1;
            direction = slicerRange.Direction;
            currentStyle = new Style("currentStyle");

        }
        public string Formula
        {
            get { return formula; }
            set
            {
                formula = value;
            }
        }
    }
}
