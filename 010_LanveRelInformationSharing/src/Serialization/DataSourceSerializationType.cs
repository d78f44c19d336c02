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
    }
}
