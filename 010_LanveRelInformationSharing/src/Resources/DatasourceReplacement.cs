namespace LanveRel.InformationSharing.Resources
{
    /// <summary>
    /// Captions and descriptions of the data source compatibility levels shown by
    /// Views.DatasourceReplacement.CompatibilityView (levels set by TargetDatasourceViewModel from the
    /// share of dimensions whose unique name and type agree).
    /// </summary>
    internal static class DatasourceReplacement
    {
        internal static string Compatibility_Match_Caption { get { return "Match"; } }
        internal static string Compatibility_Match_Desc { get { return "All dimensions used by the document are found in this data source."; } }
        internal static string Compatibility_AlmostMatch_Caption { get { return "Almost match"; } }
        internal static string Compatibility_AlmostMatch_Desc { get { return "Most dimensions used by the document are found in this data source."; } }
        internal static string Compatibility_SomeMatch_Caption { get { return "Partial match"; } }
        internal static string Compatibility_SomeMatch_Desc { get { return "Some dimensions used by the document are found in this data source."; } }
        internal static string Compatibility_NoMatch_Caption { get { return "No match"; } }
        internal static string Compatibility_NoMatch_Desc { get { return "None of the dimensions used by the document are found in this data source."; } }
        internal static string Compatibility_NoTarget_Caption { get { return "No target"; } }
        internal static string Compatibility_NoTarget_Desc { get { return "No target data source is selected."; } }
    }
}
