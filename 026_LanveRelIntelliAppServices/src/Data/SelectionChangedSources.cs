namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// The values are not consecutive: ui is 0 and environment is 2.
    /// </summary>
    public enum SelectionChangedSources
    {
        ui = 0,
        environment = 2
    }
}
