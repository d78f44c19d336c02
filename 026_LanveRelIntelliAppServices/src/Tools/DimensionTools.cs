using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices.Tools
{
    /// <summary>
    /// Dimension helpers for scope handling.
    /// </summary>
    public static class DimensionTools
    {
        /// <summary>
        /// The Abacus table a dimension comes from: Abacus names a dimension "Table.Column"
        /// (MetadataNames.GetValidDimensionName), so the table is the part before the first dot.
        /// A name without a table prefix gives null.
        /// </summary>
        public static string GetAbacusTableName(this IDimension dimension)
        {
            if (dimension == null || string.IsNullOrEmpty(dimension.Name))
                return null;
            int dot = dimension.Name.IndexOf('.');
            return dot > 0 ? dimension.Name.Substring(0, dot) : null;
        }
    }
}
