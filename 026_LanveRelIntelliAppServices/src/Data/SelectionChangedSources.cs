namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// The values are not consecutive: ui is 0 and environment is 2.
    /// </summary>
    public enum SelectionChangedSources
    {
        ui = 0,
        environment = 2,
        // A programmatic change that is neither the user's nor the environment's (016 automation API).
        None = 1,
        // Names other parts use for the values above.
        User = ui, UserAction = ui, Selection = ui,
        Host = environment, INTERNAL = environment, Creation = environment,
        Undefined = None,
        // 001 migration: a selection copied from the desktop selector (as its user set it) or set while the widget initializes.
        Selector = ui, Initialization = environment, InitialConnections = environment
    }
}
