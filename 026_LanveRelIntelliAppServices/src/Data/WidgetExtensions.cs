using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Lookups of panel items on a widget; a null widget or empty key returns null, and the first
    /// match wins when several items qualify.
    /// </summary>
    public static class WidgetExtensions
    {
        /// <summary>
        ///     Returns first <see cref="DataPanelItem" /> item with the specified dimensionality id.
        /// </summary>
        /// <param name="w"> </param>
        /// <param name="dimid"> </param>
        /// <returns> </returns>
        public static DataPanelItem GetDataItemByDimensionality(this IWidgetV2 w, string dimid)
        {
            if (w == null) return null;
            if (string.IsNullOrEmpty(dimid)) return null;

            return w.Data.Panels.EnumerateAll().FirstOrDefault(dpi => dpi.Dimensionality != null && dpi.Dimensionality.UniqueID == dimid);
        }

        /// <summary>
        ///     Returns first <see cref="DataPanelItem" /> item with the specified data metadata.
        /// </summary>
        /// <param name="w"> </param>
        /// <param name="metadata"> </param>
        /// <returns> </returns>
        public static DataPanelItem GetDataItem(this IWidgetV2 w, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable metadata)
        {
            if (w == null) return null;
            if (metadata == null) return null;


            // Matches by unique id, so a different instance with the same id is found;
            // GetDataItemByRef requires the same instance.
            return w.Data.Panels.EnumerateAll().FirstOrDefault(dpi => dpi.Assignable.UniqueID == metadata.UniqueID);
        }

        /// <summary>
        ///     Returns first <see cref="DataPanelItem" /> item with the specified key.
        /// </summary>
        /// <param name="w"> </param>
        /// <param name="key"> </param>
        /// <returns> </returns>
        public static DataPanelItem GetDataItem(this IWidgetV2 w, string key)
        {
            if (w == null) return null;
            if (string.IsNullOrEmpty(key)) return null;
            
                
            return w.Data.Panels.EnumerateAll().FirstOrDefault(dpi=>dpi.Key == key);
        }
        /// <summary>
        /// Gets the data item by ref.
        /// </summary>
        /// <param name="w">The w.</param>
        /// <param name="metadata">The metadata.</param>
        /// <returns></returns>
        public static DataPanelItem GetDataItemByRef(this IWidgetV2 w, Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable metadata)
        {
            if (w == null) return null;
            if (metadata == null) return null;


            return w.Data.Panels.EnumerateAll().FirstOrDefault(dpi => ReferenceEquals(dpi.Assignable, metadata));
        }
    }
}
