namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// Describes possible datasource compatibility results.
    /// </summary>
    public enum DatasourceCompatibilityResults : byte
    {
        /// <summary>
        /// IntelliApp and Datasource are compatible without adjustments.
        /// </summary>
        Compatible = 0x00000000,
        /// <summary>
        /// IntelliApp and Datasource are compatible after IntelliApp mappings re-creation.
        /// </summary>
        NoMatchingLink,
        /// <summary>
        /// IntelliApp and Datasource are not compatible.
        /// </summary>
        MigrationError
    }
}
