/*
 * Scales sizes given at an integer resolution by 72 divided by that resolution, and stores page
 * margins already scaled this way. PDFMasterData supplies the ratio, the percentage and the scaled
 * dimension. Margins applies the same ratio to each margin once, in its constructor.
 */
using System;

namespace LanveRel.InformationSharing.Tools.PDF
{
    internal class PDFMasterData
    {
        public const float SYSTEM_RESOLUTION_FACTOR = 72f;

        #region Enum
        public enum RESULT
        {
            FAIL, SUCCESS
        }
        #endregion

        #region Public Methods
        // Semantics for normalizing. Currently being used on PDF rendering.
        public static float GetUnitTransformationRatio(int resolution)
        {
            // A zero resolution returns 1, which leaves dimensions unscaled instead of dividing by
            // zero.
            if (resolution == 0)
            {
                return 1;
            }

            // For example, resolution 96 gives 0.75 and resolution 144 gives 0.5.
            return SYSTEM_RESOLUTION_FACTOR/resolution;
        }

        /// <summary>
        /// For example, resolution 96 gives 75.
        /// </summary>
        public static float GetTransformationPercentage(int resolution)
        {
            return GetUnitTransformationRatio(resolution)*100;
        }

        /// <summary>
        /// For example, 960 at resolution 96 becomes 720.
        /// </summary>
        public static float GetNormalizedDimension(float dimension, int resolution)
        {
            return dimension*GetUnitTransformationRatio(resolution);
        }

        #endregion
    }

    internal class Margins
    {
        private float _leftMargin;
        private float _rightMargin;
        private float _topMargin;
        private float _bottomMargin;

        /// <summary>
        /// Each margin is scaled once here, so the getters return converted values; a left margin
        /// of 48 at resolution 96 is stored as 36.
        /// </summary>
        public Margins(float leftMargin, float rightMargin, float topMargin, float bottomMargin, int resolution)
        {
            float transformationRatio = PDFMasterData.GetUnitTransformationRatio(resolution);
            _leftMargin = leftMargin*transformationRatio;
            _rightMargin = rightMargin*transformationRatio;
            _topMargin = topMargin*transformationRatio;
            _bottomMargin = bottomMargin*transformationRatio;
        }

        public float LeftMargin
        {
            get { return _leftMargin; }
        }

        public float RightMargin
        {
            get { return _rightMargin; }
        }

        public float TopMargin
        {
            get { return _topMargin; }
        }

        public float BottomMargin
        {
            get { return _bottomMargin; }
        }

        /// <summary>
        /// Sum of the stored top and bottom margins, which are already scaled.
        /// </summary>
        public float VerticalMargins
        {
            get { return _topMargin + _bottomMargin; }
        }

        public float HorizontalMargins
        {
            get { return _leftMargin + _rightMargin; }
        }
    }
}
