/*
 * Carries one DimensionSettings object for a dimension view through a plain get/set property that
 * stores any value, null included, unchecked.
 */
using LanveRel.InformationSourceManager.Dimensions;

namespace LanveRel.InformationSourceManager.Controls.DimensionView
{
    public class DimensionViewArgs
    {
        private DimensionSettings _dimensionSettings;

        public DimensionSettings DimensionSettings
        {
            get
            {
                return _dimensionSettings;
            }
            set
            {
                _dimensionSettings = value;
            }
        }

    }

}
