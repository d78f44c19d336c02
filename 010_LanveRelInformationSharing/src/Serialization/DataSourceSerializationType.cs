namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// How much of the data source is written when saving: nothing, collected data, or everything.
    /// </summary>
    public enum DataSourceSerializationType
    {
        None,
        CollectData,
        Full,
        // The service (023) writes a dashboard with its data sources kept as settings only; the
        // writer then writes no data source elements, as for None.
        Settings,
    }
}
