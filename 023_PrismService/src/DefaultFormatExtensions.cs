/*
 * Gives time-dimension panel items a default date-time mask when they lack one. The item overload
 * stops for null items, non-time dimensions, or a first DateTimeMaskFormat that already has a
 * mask. Otherwise it builds a default mask from the last level's type. The sequence overload
 * applies this to each item and ignores a null sequence.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Dimensions; 

namespace Prism.Service
{
    internal static class DefaultFormatExtensions
    {
        internal static void TryApplyDefaultDateTimeMask(this IEnumerable<DataPanelItem> items)
        {
            if (items == null) return;

            foreach (var dataPanelItem in items)
            {
                dataPanelItem.TryApplyDefaultDateTimeMask();
            }
        }

        internal static void TryApplyDefaultDateTimeMask(this DataPanelItem item)
        {
            if (item == null || !item.Dimensionality.IsTimeDimension()) return;

            DateTimeMaskFormat format = null;

            if (item.HasFormats)
            {
                format = item.Formats.OfType<DateTimeMaskFormat>().FirstOrDefault();
                if (format != null && format.Mask != null) return;
            }

            // An existing mask-less format is filled in place, so only a newly created format is
            // added to Formats.
            bool isNewFormat = format == null;
            if (isNewFormat) format = new DateTimeMaskFormat();
            format.Mask = DateTimeMask.CreateDefault(item.Dimensionality.LastLevel.LevelType);
            if (isNewFormat) item.Formats.Add(format);
        }
    }
}
